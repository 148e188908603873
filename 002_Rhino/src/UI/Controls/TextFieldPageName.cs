/*
 * Builds the panel for a page-name text field. It places a captioned drop-down of page names above
 * the evaluated FormatString, and both are bound to a TextFieldViewModel supplied through
 * DataContext.
 */
using Eto.Forms;

namespace Rhino.UI.Controls
{
    class TextFieldPageName : StackLayout
    {
        public TextFieldPageName()
        {
            var formatStringControl = new Label
            {
                TextAlignment = TextAlignment.Left
            };
            formatStringControl.TextBinding.BindDataContext((ViewModels.TextFieldViewModel m) => m.FormatString);

            var dropDown = new DropDown();
            // PageNameList fills the list and SelectedPageNameIndex picks an entry within it, so
            // the index only makes sense against the current list.
            dropDown.BindDataContext(
                dropDown => dropDown.DataStore,
                (ViewModels.TextFieldViewModel vm) => vm.PageNameList
            );
            dropDown.BindDataContext(
                dropDown => dropDown.SelectedIndex,
                (ViewModels.TextFieldViewModel vm) => vm.SelectedPageNameIndex
            );

            // The 10-pixel bottom padding separates the page row from the result caption below it.
            var tableLayout = new TableLayout
            {
                Spacing = new Eto.Drawing.Size(8, 8),
                Padding = new Eto.Drawing.Padding(0, 0, 0, 10)
            };
            tableLayout.Rows.Add(new TableRow(
                new TableCell(new Label
                {
                    TextAlignment = TextAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = Localization.LocalizeString("Selected page:", 404)
                }),
                new TableCell(dropDown)
            ));

            Spacing = 5;
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            Items.Add(tableLayout);
            Items.Add(new Label { Text = Localization.LocalizeString("Evaluated result:", 440), TextAlignment = TextAlignment.Left });
            Items.Add(new Panel { Content = formatStringControl, Padding = new Eto.Drawing.Padding(10) });
        }
    }
}
