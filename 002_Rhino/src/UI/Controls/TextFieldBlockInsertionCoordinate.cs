/*
 * Builds the panel for a text field that reports a block instance's insertion point. The panel
 * holds a button that starts picking a block instance, X/Y/Z check boxes that choose which
 * coordinates to include, the picked block's name and the evaluated result. Every value comes from
 * a TextFieldViewModel reached through DataContext, which Eto passes down from the parent, so the
 * bindings only take effect once a view model is set. The button hands the pick over to the view
 * model, and the labels show its properties through their bindings.
 */
using Eto.Forms;

namespace Rhino.UI.Controls
{
    class TextFieldBlockInsertionCoordinate : StackLayout
    {
        public TextFieldBlockInsertionCoordinate()
        {
            var selectObjectButton = new Button { Text = Localization.LocalizeString("Select Block Instance", 996) };
            // The cast runs on every click, so DataContext must be a TextFieldViewModel by then; a
            // null or different context makes the click throw. The control itself is passed as the
            // argument.
            selectObjectButton.Click += (_, _) => ((ViewModels.TextFieldViewModel)DataContext).SelectObjectButtonClicked(this);

            var selectInsertXCheckBox = new CheckBox();
            // Each check box binds Checked in Eto's default two-way mode, so ticking a box sets
            // the matching BlockInsertionCoordinateSelect flag on the view model.
            selectInsertXCheckBox.BindDataContext(
                c => c.Checked,
                (ViewModels.TextFieldViewModel m) => m.BlockInsertionCoordinateSelectX);

            var selectInsertYCheckBox = new CheckBox();
            selectInsertYCheckBox.BindDataContext(
                c => c.Checked,
                (ViewModels.TextFieldViewModel m) => m.BlockInsertionCoordinateSelectY);

            var selectInsertZCheckBox = new CheckBox();
            selectInsertZCheckBox.BindDataContext(
                c => c.Checked,
                (ViewModels.TextFieldViewModel m) => m.BlockInsertionCoordinateSelectZ);

            var tableLayout = new TableLayout
            {
                Spacing = new Eto.Drawing.Size(8, 8)
            };
            // Each row pairs an axis caption with its box, in X, Y, Z order, with 8-pixel gaps
            // between cells and between rows.
            tableLayout.Rows.Add(new TableRow(
                new TableCell(new Label { Text = Localization.LocalizeString("X:", 401), TextAlignment = TextAlignment.Left }),
                new TableCell(selectInsertXCheckBox)
            ));
            tableLayout.Rows.Add(new TableRow(
                new TableCell(new Label { Text = Localization.LocalizeString("Y:", 402), TextAlignment = TextAlignment.Left }),
                new TableCell(selectInsertYCheckBox)
            ));
            tableLayout.Rows.Add(new TableRow(
                new TableCell(new Label { Text = Localization.LocalizeString("Z:", 403), TextAlignment = TextAlignment.Left }),
                new TableCell(selectInsertZCheckBox)
            ));

            var topLabel = new Label
            {
                Text = Localization.LocalizeString("Select a block instance if this text will remain outside a block definition. Leave it unset if the text will be used inside a block definition.", 4440),
                TextAlignment = TextAlignment.Left,
                Wrap = WrapMode.Word,
            };
            var formatLabel = new Label
            {
                Text = Localization.LocalizeString("Selected block:", 4441),
                TextAlignment = TextAlignment.Left,
            };
            var formatValue = new Label { TextAlignment = TextAlignment.Left };
            // The label only displays BlockInsertionCoordinateBlockName and offers no way to edit
            // it.
            formatValue.TextBinding.BindDataContext((ViewModels.TextFieldViewModel m) => m.BlockInsertionCoordinateBlockName);

            var evaluatedLabel = new Label
            {
                Text = Localization.LocalizeString("Evaluated result:", 440),
                TextAlignment = TextAlignment.Left
            };
            var evaluatedValue = new Label { TextAlignment = TextAlignment.Left };
            evaluatedValue.TextBinding.BindDataContext((ViewModels.TextFieldViewModel m) => m.BlockInsertionCoordinateFormattedResult);

            Spacing = 5;
            // Stretch makes every item as wide as the layout, which gives the word-wrapped top
            // label a width at which to break its lines.
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            Items.Add(topLabel);
            Items.Add(new StackLayout {
                Orientation = Orientation.Horizontal,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                Spacing = 10,
            });
            Items.Add(selectObjectButton);
            // The pairs of empty labels act as blank rows that separate the button, the axis table
            // and the two result sections.
            Items.Add(new Label());
            Items.Add(new Label());
            Items.Add(new Label { Text = Localization.LocalizeString("Select axis to include:", 466), TextAlignment = TextAlignment.Left });
            Items.Add(tableLayout);
            Items.Add(new Label());
            Items.Add(new Label());
            Items.Add(formatLabel);
            // The 10-pixel left padding indents each value under its caption.
            Items.Add(new Panel { Content = formatValue, Padding = new Eto.Drawing.Padding(10, 0, 0, 0) });
            Items.Add(new Label());
            Items.Add(evaluatedLabel);
            Items.Add(new Panel { Content = evaluatedValue, Padding = new Eto.Drawing.Padding(10, 0, 0, 0) });
        }
    }
}
