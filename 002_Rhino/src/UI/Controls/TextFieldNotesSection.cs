/*
 * Shows the view model's FormatString in a read-only text area that fills the panel.
 */
using Eto.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
    class TextFieldNotesSection : Panel
    {
        public TextFieldNotesSection()
        {
            var lbl_result = new TextArea { ReadOnly = true };
            lbl_result.TextBinding.BindDataContext((TextFieldViewModel m) => m.FormatString, DualBindingMode.TwoWay);
            Content = lbl_result;
        }
    }
}
