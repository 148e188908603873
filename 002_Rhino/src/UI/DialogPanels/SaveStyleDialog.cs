/*
 * Builds a dialog that lets the user name a document section style, prefilled with the given
 * existing name. Every edit in the text box is written to StyleName, so the property always holds
 * the current entry.
 */
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.DialogPanels
{
  class SaveStyleDialog : CommandDialog
  {
    public SaveStyleDialog(string existingStyleName)
    {
      Title = Localization.LocalizeString("Save Document Section Style", 3472);
      StyleName = existingStyleName;

      var txt_name_label = new Label { Text = Localization.LocalizeString("Name:", 3473) };
      var txt_name = new TextBox { Text = StyleName };
      // Updates flow one way: later writes to StyleName do not change the text box.
      txt_name.TextChanged += (sender, args) => StyleName = txt_name.Text;

      var table = new RhinoTableLayout(RhinoLayout.PaddingType.Indented, RhinoLayout.SpacingType.Dialog);
      table.Rows.Add(new TableRow(new TableCell(txt_name_label), new TableCell(txt_name, true)));

      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog);
      layout.Rows.Add(new TableRow(new TableCell(table)));

      Content = layout;
    }

    public string StyleName { get; set; }
  }
}
