/*
 * Builds the panel for a text field that reports a point object's coordinates. It holds a button
 * that starts a point pick through the view model, the shared evaluated-result panel and X/Y/Z
 * check boxes that choose which coordinates to include. All state lives in the TextFieldViewModel
 * found through DataContext.
 */
using Eto.Forms;

namespace Rhino.UI.Controls
{
    class TextFieldSelectPoint : StackLayout
    {
        public TextFieldSelectPoint()
        {
            var selectObjectButton = new Button { Text = Localization.LocalizeString("Select point object", 400)};
            // The cast runs on each click, so DataContext must be a TextFieldViewModel by then.
            selectObjectButton.Click += (sender, e) => ((ViewModels.TextFieldViewModel)DataContext).SelectObjectButtonClicked(this);

            var formatStringControl = new TextFieldEvaluatedResult();

            var selectXCheckBox = new CheckBox();
            // Each box is bound two ways to its PointCoordinateSelect flag, so ticking a box
            // updates the view model.
            selectXCheckBox.BindDataContext(
                c => c.Checked,
                (ViewModels.TextFieldViewModel m) => m.PointCoordinateSelectX);

            var selectYCheckBox = new CheckBox();
            selectYCheckBox.BindDataContext(
                c => c.Checked,
                (ViewModels.TextFieldViewModel m) => m.PointCoordinateSelectY);

            var selectZCheckBox = new CheckBox();
            selectZCheckBox.BindDataContext(
                c => c.Checked,
                (ViewModels.TextFieldViewModel m) => m.PointCoordinateSelectZ);

            var tableLayout = new TableLayout
            {
                Spacing = new Eto.Drawing.Size(8, 8),
            };
            tableLayout.Rows.Add(new TableRow(
                new TableCell(new Label { Text = Localization.LocalizeString("X:", 401), TextAlignment = TextAlignment.Left }),
                new TableCell(selectXCheckBox)
            ));
            tableLayout.Rows.Add(new TableRow(
                new TableCell(new Label { Text = Localization.LocalizeString("Y:", 402), TextAlignment = TextAlignment.Left }),
                new TableCell(selectYCheckBox)
            ));
            tableLayout.Rows.Add(new TableRow(
                new TableCell(new Label { Text = Localization.LocalizeString("Z:", 403), TextAlignment = TextAlignment.Left }),
                new TableCell(selectZCheckBox)
            ));

            Spacing = 5;
            Items.Add(selectObjectButton);
            // Expand false keeps the result panel at its natural height, while Stretch gives it
            // the full width under the button.
            Items.Add(new StackLayoutItem { Control = formatStringControl, HorizontalAlignment = HorizontalAlignment.Stretch, Expand = false });
            // The axis choices come after the result here, whereas the block-insertion panel
            // places them before its result.
            Items.Add(new Label { Text = Localization.LocalizeString("Select axis to include:", 466), TextAlignment = TextAlignment.Left });
            Items.Add(tableLayout);
        }
    }
}
