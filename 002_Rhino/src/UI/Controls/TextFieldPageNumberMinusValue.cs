/*
 * Stacks a heading, a whole-number stepper bound to PageNumberOffset, an empty label used as a
 * spacer and a TextFieldEvaluatedResult, with 15 pixels between items.
 */
using Eto.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
    class TextFieldPageNumberMinusValue : StackLayout
    {
        public TextFieldPageNumberMinusValue()
        {
            Spacing = 15;

            var numOffset = new NumericStepper { DecimalPlaces = 0 };
            numOffset.BindDataContext(c => c.Value, (TextFieldViewModel m) => m.PageNumberOffset);

            var lblHeading = new Label { Text = Localization.LocalizeString("Optional page number offset:", 408), TextAlignment = TextAlignment.Left };
            Items.Add(lblHeading);
            Items.Add(numOffset);
            Items.Add(new Label());
            Items.Add(new TextFieldEvaluatedResult());
        }
    }
}
