/*
 * Builds a vertical stack of two checkboxes, bound to the view model's full-path and
 * file-extension flags, followed by a TextFieldEvaluatedResult control. The bindings resolve
 * against a TextFieldViewModel supplied as the data context.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
    class TextFieldFileNameSection : StackLayout
    {
        public TextFieldFileNameSection()
        {
            var chkIncludeFile = new CheckBox { Text = Localization.LocalizeString("Include full path", 446) };
            chkIncludeFile.CheckedBinding.BindDataContext((TextFieldViewModel m) => m.IncludeFullPath);
            var chkIncludeExtension = new CheckBox { Text = Localization.LocalizeString("Include file extension", 447) };
            chkIncludeExtension.CheckedBinding.BindDataContext((TextFieldViewModel m) => m.IncludeFileExtension);
            Spacing = 5;
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            Items.Add(chkIncludeFile);
            Items.Add(chkIncludeExtension);
            Items.Add(new TextFieldEvaluatedResult());
        }
    }
}
