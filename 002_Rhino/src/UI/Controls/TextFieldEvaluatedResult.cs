/*
 * Shows a fixed caption above the view model's FormatString, padded 10 pixels on every side. The
 * point and object-pick panels embed it as their result section.
 */
using Eto.Forms;

namespace Rhino.UI.Controls
{
    class TextFieldEvaluatedResult : StackLayout
    {
        public TextFieldEvaluatedResult()
        {
            var formatStringControl = new Label
            {
                TextAlignment = TextAlignment.Left
            };
            // The label only follows FormatString and cannot edit it.
            formatStringControl.TextBinding.BindDataContext((ViewModels.TextFieldViewModel m) => m.FormatString);

            Spacing = 5;
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            Items.Add(new Label { Text = Localization.LocalizeString("Evaluated result:", 440), TextAlignment = TextAlignment.Left });
            Items.Add(new Panel { Content = formatStringControl, Padding = new Eto.Drawing.Padding(10) });
        }
    }
}
