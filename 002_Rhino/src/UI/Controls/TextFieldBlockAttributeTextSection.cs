/*
 * Builds the editor for a block attribute text field, working on a TextFieldViewModel data
 * context. Three text boxes are bound to the view model's key, prompt and default value. A link
 * below them sets the view model to the user text field type. The controls are created first and
 * then placed in a three-row key, prompt and default table. That table goes into an outer table
 * with a blank spacer row and the link row, and the outer table is this layout's last item.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
  internal class TextFieldBlockAttributeTextSection : StackLayout
  {
    public TextFieldBlockAttributeTextSection()
    {
      Spacing = 5;
      HorizontalContentAlignment = HorizontalAlignment.Stretch;

      Items.Add(new StackLayout
      {
        Orientation = Orientation.Horizontal,
        Spacing = 5
      });

      Label prompt_label = new Label
      {
        Text = Localization.LocalizeString("Prompt:", 397),
        VerticalAlignment = VerticalAlignment.Center,
        TextAlignment = TextAlignment.Left
      };

      TextBox prompt_text_box = new TextBox();
      prompt_text_box.BindDataContext(c => c.Text, (TextFieldViewModel m) => m.BlockAttributeTextPrompt);

      Label key_label = new Label
      {
        Text = Localization.LocalizeString("Key:", 398),
        VerticalAlignment = VerticalAlignment.Center,
        TextAlignment = TextAlignment.Left
      };

      TextBox key_text_box = new TextBox();
      key_text_box.BindDataContext(c => c.Text, (TextFieldViewModel m) => m.BlockAttributeTextKey);

      Label default_label = new Label
      {
        Text = Localization.LocalizeString("Default Value:", 399),
        VerticalAlignment = VerticalAlignment.Center,
        TextAlignment = TextAlignment.Left
      };

      TextBox default_text_box = new TextBox();
      default_text_box.BindDataContext(c => c.Text, (TextFieldViewModel m) => m.BlockAttributeTextDefaultValue);

      Label read_exp_label = new Label
      {
        Text = Localization.LocalizeString("To read User Text from a block instance: ", 834)
      };

      LinkButton read_exp_link = new LinkButton
      {
        Text = Localization.LocalizeString("See AttributeUserText", 835)
      };

      // The handler reads DataContext when the link is clicked, not when the section is built. If
      // the context is not a TextFieldViewModel, the click does nothing; otherwise only the
      // selected field type changes.
      read_exp_link.Click += (object sender, EventArgs args) =>
      {
        if (!(DataContext is TextFieldViewModel vm))
        {
          return;
        }

        vm.SelectedFieldType = TextFieldType.UserText;
      };


      TableLayout user_text_table = new TableLayout
      {
        Spacing = new Size(8, 8)
      };

      // Rows are added in key, prompt, default order, so the key appears first even though the
      // prompt controls are created earlier.
      user_text_table.Rows.Add(new TableRow(new TableCell(key_label), new TableCell(key_text_box)));
      user_text_table.Rows.Add(new TableRow(new TableCell(prompt_label), new TableCell(prompt_text_box)));
      user_text_table.Rows.Add(new TableRow(new TableCell(default_label), new TableCell(default_text_box)));

      TableLayout block_read_expression_table = new TableLayout();
      block_read_expression_table.Rows.Add(new TableRow(new TableCell(read_exp_label), new TableCell(read_exp_link)));

      TableLayout total_table = new TableLayout
      {
        Spacing = new Size(8, 8)
      };

      total_table.Rows.Add(new TableRow(new TableCell(user_text_table)));
      // An empty label makes a blank row that separates the attribute fields from the explanation
      // link.
      total_table.Rows.Add(new TableRow(new TableCell(new Label())));
      total_table.Rows.Add(new TableRow(new TableCell(block_read_expression_table)));

      Items.Add(total_table);
    }
  }
}
