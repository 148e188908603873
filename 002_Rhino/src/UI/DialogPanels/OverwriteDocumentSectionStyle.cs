/*
 * Builds a dialog that asks whether a document section style that was modified and applied before
 * saving should be saved back and used, or applied as a custom style. Two grouped radio buttons
 * drive OverwriteStyle, which starts true with the save option checked.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Forms;

namespace Rhino.UI.DialogPanels
{
  class OverwriteDocumentSectionStyle : CommandDialog
  {
    public bool OverwriteStyle = true;

    public OverwriteDocumentSectionStyle(string existingStyleName)
    {
      HelpURL = "popup_moreinformation/sectionstyle.htm";
      Title = Localization.LocalizeString("Overwrite document section style?", 3468);
      var description = new Label() { Text = string.Format(Localization.LocalizeString("{0} has been modified and applied before saving it.", 3469), existingStyleName) };
      var rb_save_style = new RadioButton
      {
        Text = Localization.LocalizeString("Save the document style changes and use the document style.", 3470),
        Checked = true
      };
      // Only the save button needs a handler: picking the custom option unchecks it, so
      // OverwriteStyle becomes false.
      rb_save_style.CheckedChanged += (sender, args) => OverwriteStyle = rb_save_style.Checked;
      // Passing rb_save_style as the controller puts both buttons in one group, so only one can be
      // checked.
      var rb_apply_as_custom = new RadioButton(rb_save_style) { Text = Localization.LocalizeString("Apply as custom style.", 3471) };
      var layout = new TableLayout()
      {
        Spacing = new Eto.Drawing.Size(10, 16),
        Padding = new Padding(16)
      };
      layout.Rows.Add(new TableRow(new TableCell(description)));
      layout.Rows.Add(new TableRow(new TableCell(rb_save_style)));
      layout.Rows.Add(new TableRow(new TableCell(rb_apply_as_custom)));
      Content = layout;
    }
  }
}
