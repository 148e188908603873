/*
 * Builds the panel for a text field that shows a dimension's value. It holds a button that starts
 * a dimension pick, a drop-down of annotation styles and the evaluated result, all bound to a
 * TextFieldViewModel taken from DataContext.
 */
using Eto.Forms;

namespace Rhino.UI.Controls
{
    class TextFieldDimValue : StackLayout
    {
        public TextFieldDimValue()
        {
            var selectObjectButton = new Button { Text = Localization.LocalizeString("Select dimension", 1101) };
            // The cast happens at click time, so DataContext must be a TextFieldViewModel when the
            // button is clicked.
            selectObjectButton.Click += (sender, e) => ((ViewModels.TextFieldViewModel)DataContext).SelectObjectButtonClicked(this);

            var styleDropDown = new DropDown();
            // The items and the selection come from two separate view-model properties, and
            // SelectedIndex points into DimValueStyleNameList, so the two must be kept consistent.
            styleDropDown.BindDataContext(
                dropDown => dropDown.DataStore,
                (ViewModels.TextFieldViewModel vm) => vm.DimValueStyleNameList
            );
            styleDropDown.BindDataContext(
                dropDown => dropDown.SelectedIndex,
                (ViewModels.TextFieldViewModel vm) => vm.DimValueStyleSelectedIndex
            );

            var tableLayout = new TableLayout
            {
                Spacing = new Eto.Drawing.Size(8, 8)
            };
            // Passing false keeps the caption cell at its natural width, while true lets the
            // drop-down take the rest of the row.
            tableLayout.Rows.Add(new TableRow(
                new TableCell(
                    new Label { Text = Localization.LocalizeString("Annotation Style", 3246), VerticalAlignment = VerticalAlignment.Center, TextAlignment = TextAlignment.Left },
                    false
                ),
                new TableCell(styleDropDown, true)
            ));

            var evaluatedLabel = new Label
            {
                Text = Localization.LocalizeString("Evaluated result:", 440),
                TextAlignment = TextAlignment.Left
            };
            var evaluatedValue = new Label { TextAlignment = TextAlignment.Left };
            evaluatedValue.TextBinding.BindDataContext((ViewModels.TextFieldViewModel m) => m.DimValueFormattedResult);

            Spacing = 5;
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            // Setting Expand to false and aligning Left keeps the button at its own size, even
            // though the layout stretches its other items.
            Items.Add(new StackLayoutItem { Control = selectObjectButton, HorizontalAlignment = HorizontalAlignment.Left, Expand = false});
            Items.Add(new Label());
            Items.Add(tableLayout);
            Items.Add(new Label());
            Items.Add(evaluatedLabel);
            Items.Add(new Panel { Content = evaluatedValue, Padding = new Eto.Drawing.Padding(10, 0, 0, 0) });
        }
    }
}
