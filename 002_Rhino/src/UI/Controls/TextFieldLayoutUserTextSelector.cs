/*
 * Builds the default content of the layout user text panel. An explanatory note sits in its own
 * padded table, above a row where a text box edits the view model's layout user text key.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
  internal class TextFieldLayoutUserTextSelector : StackLayout
  {
    public TextFieldLayoutUserTextSelector()
    {
      Spacing = 5;
      TableLayout main_table = new TableLayout
      {
        Spacing = new Size(8, 8)
      };

      Label info_label = new Label
      {
        Text = Localization.LocalizeString("Use this when all layouts contain the same key or select a layout from the list above to get keys from specific layouts.", 390),
        TextAlignment = TextAlignment.Left
      };

      TableLayout info_table = new TableLayout
      {
        Padding = 12
      };

      info_table.Rows.Add(info_label);

      TextBox key_text_box = new TextBox();
      key_text_box.BindDataContext(c => c.Text, (TextFieldViewModel m) => m.LayoutUserTextKey);

      Label key_label = new Label
      {
        Text = Localization.LocalizeString("Key:", 391),
        VerticalAlignment = VerticalAlignment.Center,
        TextAlignment = TextAlignment.Left
      };

      main_table.Rows.Add(new TableRow(new TableCell(info_table, true)));

      TableLayout key_table = new TableLayout
      {
        Spacing = new Size(8, 8)
      };

      // Passing true for the text box cell lets it take the row's spare width, while the key label
      // keeps its natural size.
      key_table.Rows.Add(new TableRow(new TableCell(key_label), new TableCell(key_text_box, true)));

      main_table.Rows.Add(key_table);

      // Stretch alignment makes the table fill the stack's width, and the wide text box cell
      // depends on that.
      Items.Add(new StackLayoutItem(main_table, HorizontalAlignment.Stretch));
    }
  }
}
