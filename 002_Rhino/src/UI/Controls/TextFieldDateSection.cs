/*
 * Builds a vertical panel for editing a date field: a format text box, a list of preset formats
 * and a region drop-down, each bound to a TextFieldViewModel taken from the data context. The text
 * box binds two-way to the format string. The list and drop-down take their items from view-model
 * lists and bind their selected index back to it.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
    class TextFieldDateSection : StackLayout
    {
        public TextFieldDateSection()
        {
            var txtFormat = new TextBox();
            txtFormat.TextBinding.BindDataContext((TextFieldViewModel m) => m.DateFormatString, DualBindingMode.TwoWay);
            var lstFormats = new ListBox();
            lstFormats.BindDataContext(c => c.DataStore, (TextFieldViewModel m) => m.DateFormatList);
            lstFormats.SelectedIndexBinding.BindDataContext((TextFieldViewModel m) => m.SelectedDateFormat);
            var ddCultures = new DropDown();
            ddCultures.BindDataContext(c => c.DataStore, (TextFieldViewModel m) => m.CultureInfoList);
            ddCultures.SelectedIndexBinding.BindDataContext((TextFieldViewModel m) => m.SelectedDateCultureInfoIndex);
            Spacing = 5;
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            Items.Add(new Label { Text = Localization.LocalizeString("Date format:", 443), TextAlignment = TextAlignment.Left });
            Items.Add(txtFormat);
            // Only the format list is marked to expand, so it takes the height left over.
            Items.Add(new StackLayoutItem(lstFormats, true));
            Items.Add(new Label { Text = Localization.LocalizeString("Region:", 407), TextAlignment = TextAlignment.Left });
            Items.Add(ddCultures);
            // Only the bottom edge gets padding, 10 pixels.
            Padding = new Padding(0, 0, 0, 10);
        }
    }
}
