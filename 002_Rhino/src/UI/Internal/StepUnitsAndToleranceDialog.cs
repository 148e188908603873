/*
 * Shows a modal dialog listing the Units string and the Tolerance number read from Args, with
 * close and help buttons. The dialog result is written back as an integer under success.
 */
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
  class StepUnitsAndToleranceDialog : CommandDialog
  {
    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      var dlg = new StepUnitsAndToleranceDialog(args);
      args.Set("success", (int)dlg.ShowModal(RhinoEtoApp.MainWindow));
    }

    StepUnitsAndToleranceDialog(NamedParametersEventArgs args)
    {
      args.TryGetString("Units", out string units);
      args.TryGetDouble("Tolerance", out double tolerance);

      Content = new Eto.Forms.TableLayout
      {
          Rows =
          {
            new Eto.Forms.TableRow(new Eto.Forms.Label{Text=Localization.LocalizeString("Units: ", 754)}, new Eto.Forms.Label{Text=units}),
            new Eto.Forms.TableRow(new Eto.Forms.Label{Text=Localization.LocalizeString("Tolerance: ", 755)}, new Eto.Forms.Label{Text=tolerance.ToString()})
          }
      };
      Title = Localization.LocalizeString("Step file units and tolerance", 756);
      Buttons = ShowButtons.CloseHelp;
      this.SetPositionType(GetType());
    }
  }
}
