/*
 * Shows a modal dialog holding a single button labelled with the Key1 string from Args, or Test
 * when that is missing or blank, and stores the dialog result as an integer under success.
 */
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
  class StepTreeDialog : CommandDialog
  {
    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      var dlg = new StepTreeDialog(args);
      args.Set("success", (int)dlg.ShowModal(RhinoEtoApp.MainWindow));
    }

    StepTreeDialog(NamedParametersEventArgs args)
    {
      args.TryGetString("Key1", out string test);

      Content = new Eto.Forms.Button{Text = string.IsNullOrWhiteSpace(test)? "Test" : test};
      this.SetPositionType(GetType());
    }
  }
}
