using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
#if MAC
using Eto.Mac;
using Eto.Mac.Forms;
using Eto.Mac.Forms.Controls;
#endif
using Label = Eto.Forms.Label;
#pragma warning disable 1591

namespace Rhino.UI.DialogPanels
{
  internal sealed class Sweep2SubDCommandDialog : CommandDialog
  {
    public NumericUpDownWithUnitParsing edit_shapesegs;
    private const int NumericFieldWidth = 140;

    public static void ShowCommandDialogHook(object sender, NamedParametersEventArgs args)
    {
      args.TryGetUnsignedInt("docSerialNumber", out uint docSerialNumber);
      RhinoDoc doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
      Result result = Result.Failure;
      if (null != doc)
      {
#pragma warning disable CS0618
        var vm = new ArgsSweep2SubD(args);
        result = new Sweep2SubDCommandDialog(doc, vm) { Owner = RhinoEtoApp.MainWindow }.ShowSemiModal(doc, RhinoEtoApp.MainWindow);
#pragma warning restore CS0618
      }
      args.Set("result", (int)result);
    }

    Sweep2SubDCommandDialog(RhinoDoc doc, ArgsSweep2SubD args)
    {
      Args = args;
      DataContext = Args;
      Title = Localization.LocalizeString("Sweep 2 Rail SubD", 1446);
      this.SetPositionType(GetType());
      // Lets the command push its current state into the UI once the dialog is shown.
      Shown += (sender, dlgargs) => Args.CallUpdateCommand();



      var chkCorners = new Eto.Forms.CheckBox { Text = Localization.LocalizeString("Corners", 705) };
      chkCorners.BindDataContext(c => c.Checked, (ArgsSweep2SubD m) => m.SubDCorners);

      var chkClosed = new Eto.Forms.CheckBox { Text = Localization.LocalizeString("Closed", 706) };
      chkClosed.BindDataContext(c => c.Checked, (ArgsSweep2SubD m) => m.ClosedSweep);
      chkClosed.BindDataContext(c => c.Enabled, (ArgsSweep2SubD m) => m.CanChangeClosed);

      var chkCrease = new Eto.Forms.CheckBox { Text = Localization.LocalizeString("Creases at kinks", 751) };
      chkCrease.BindDataContext(c => c.Checked, (ArgsSweep2SubD m) => m.SweepCreases);
      chkCrease.BindDataContext(c => c.Enabled, (ArgsSweep2SubD m) => m.AllowCreases);

      string naturalValue = Localization.LocalizeString("(varies)", 708);
      var lbl5 = new Label { Text = Localization.LocalizeString("Natural shape segments: ", 707) };
      var naturalSegs = new Label { Text = naturalValue };
      naturalSegs.BindDataContext(c => c.Text, (ArgsSweep2SubD m) => m.ShapeNaturalCountString);

      var lbl6 = new Label { Text = Localization.LocalizeString("Natural rail segments: ", 709) };
      var naturalRail = new Label { Text = naturalValue };
      naturalRail.BindDataContext(c => c.Text, (ArgsSweep2SubD m) => m.RailNaturalCountString);

      var lbl4 = new Label { Text = Localization.LocalizeString("Adjusted shape segments: ", 710) };
      edit_shapesegs = new NumericUpDownWithUnitParsing(true)
      {
        Increment = 1.0,
        Width = NumericFieldWidth,
        DecimalPlaces = 0,
        MinValue = 0.0
      };
      edit_shapesegs.ValueBinding.BindDataContext((ArgsSweep2SubD m) => m.ShapeSegments);
      edit_shapesegs.BindDataContext(c => c.Enabled, (ArgsSweep2SubD m) => m.SegmentsSettable);

      var lbl7 = new Label { Text = Localization.LocalizeString("Adjusted rail segments: ", 712) };
      var edit_rail = new NumericUpDownWithUnitParsing(true)
      {
        Increment = 1.0,
        Width = NumericFieldWidth,
        DecimalPlaces = 0,
        MinValue = 0.0
      };
      edit_rail.ValueBinding.BindDataContext((ArgsSweep2SubD m) => m.RailSegments);

      var boundsLayout = new Rhino.UI.Controls.RhinoDialogTableLayout(false)
      {
        Rows =
          {
            chkCorners,
            chkClosed,
            chkCrease,
            new TableRow { Cells = { lbl5, naturalSegs, null } },
            new TableRow { Cells = { lbl6, naturalRail, null } },
            new TableRow { Cells = { lbl4, edit_shapesegs, null } },
            new TableRow { Cells = { lbl7, edit_rail, null } },
            null
          }
      };

      Content = boundsLayout;
    }

    private ArgsSweep2SubD Args { get; }
  }
}
#pragma warning restore 1591
