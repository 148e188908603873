/*
 * Shows a resizable semi-modal dialog with one text box, pre-filled with a preset name, and
 * returns the edited text through newname only when the dialog ends in Success. On any other
 * result the caller gets back the name it passed in. The text box takes focus once the dialog is
 * shown, so the user can type at once.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal.MeshingUI;

class MeshingStyleListNamePage : Panel
{
  private TextBox m_tb;

  public static Result Show(RhinoDoc document, Control parent, string name, out string newname)
  {
    newname = name;
    var page = new MeshingStyleListNamePage(name);
    var dialog = new CommandDialog
    {
      Resizable = true,
      Title = Localization.LocalizeString("Save Preset", 1248),
      Content = page
    };
    dialog.Shown += (sender1, args1) =>
    {
      page.m_tb.Focus();
    };
    dialog.HelpButtonClick += (sender1, args1) =>
    {
      RhinoHelp.Show("information/nurbsmeshingpresets.htm");
    };
    // With no parent given, the Rhino main window owns the dialog.
    var result = dialog.ShowSemiModal(document, parent ?? RhinoEtoApp.MainWindow);
    if (result == Result.Success)
      newname = page.Name;
    return result;
  }

  private MeshingStyleListNamePage(string name)
  {
    m_tb = new TextBox {Text = name};
    var layout = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog);
    layout.Rows.Add(new TableRow(new TableCell(m_tb, true)) {ScaleHeight = true});
    this.Content = layout;
  }

  private string Name
  {
    get
    {
      return m_tb.Text;
    }
  }
}
