/*
 * Shows a semi-modal Eto dialog for the Loft SubD command, opened through a static hook that
 * receives a named-parameter bag. The hook finds the document from the serial number in that bag
 * and wraps the same bag in ArgsLoftSubD. It shows the dialog and writes the outcome back into the
 * bag as an integer. The view model is the DataContext, and every control binds to one of its
 * properties. A control edit therefore goes through the model's setters, which write into the
 * shared bag and run the command's update callback.
 */
#nullable enable
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Runtime;
using Rhino.UI.Controls;

namespace Rhino.UI.DialogPanels
{
  sealed class LoftSubDCommandDialog : Forms.CommandDialog
  {
    /// <summary>
    /// Shape-segment editor, kept as a field while every other control stays a local.
    /// </summary>
    public NumericUpDownWithUnitParsing? edit_shapesegs; 
    public static void ShowCommandDialogHook(object? sender, NamedParametersEventArgs args)
    {
      // The Try result is ignored, so a missing key leaves the serial number at 0 and the null
      // check below decides whether the dialog opens at all.
      args.TryGetUnsignedInt("docSerialNumber", out uint docSerialNumber);
      var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
      // Stays Failure when no document matches the serial number.
      var result = Commands.Result.Failure;
      if (doc is not null)
      {
        var parameters = new ArgsLoftSubD(args);
        result = new LoftSubDCommandDialog(doc, parameters){ Owner = RhinoEtoApp.MainWindow }.ShowSemiModal(doc, RhinoEtoApp.MainWindow); ;
      }
      // The caller reads the outcome from the same parameter bag, stored as an int under "result".
      args.Set("result", (int)result);
    }


    ArgsLoftSubD Args{get;}

    LoftSubDCommandDialog(RhinoDoc doc, ArgsLoftSubD args)
    {
      Args = args;
      // Every BindDataContext call below resolves against this model.
      DataContext=Args;
      EtoExtensions.SetPositionType(this, GetType());
      Title = Localization.LocalizeString("Loft SubD", 719);

      // Runs the update callback once the dialog is visible, so the command sees the starting
      // parameter values before any edit.
      Shown+= (sender, dlgargs)=> Args.CallUpdateCommand();

      var chkCorners = new CheckBox{
        Text = Localization.LocalizeString("Corners", 720),
      };
      // Corners and the two checkboxes below write straight into the parameter bag through the
      // model's setters.
      chkCorners.BindDataContext((CheckBox c) => c.Checked, (ArgsLoftSubD m) => m.SubDCorners);


      var chkCrease = new CheckBox{
        Text = Localization.LocalizeString("Creases", 728),
      };
      // Creases and "Adjust shape segments" exclude each other in the model, so checking one
      // clears the other.
      chkCrease.BindDataContext((CheckBox c) => c.Checked, (ArgsLoftSubD m) => m.SubDCreases);


      var chkClosed = new CheckBox{
        Text = Localization.LocalizeString("Closed", 721),
      };
      chkClosed.BindDataContext((CheckBox c) => c.Checked, (ArgsLoftSubD m) => m.ClosedLoft);

      var lblNatural = new Label { 
        Text= Localization.LocalizeString("Natural shape segments: ", 722),
      };
      var lblNaturalCount = new Label { 
        Text = Args.varies_string,
      };
      lblNaturalCount.BindDataContext((Label c) => c.Text, (ArgsLoftSubD m) => m.ShapeNaturalCountString);
      var chkCount = new CheckBox{
        Text = Localization.LocalizeString("Adjust shape segments", 727),
      };
      chkCount.BindDataContext((CheckBox c) => c.Checked, (ArgsLoftSubD m) => m.AdjustPointCount);



      var lblSegs = new Label { 
        Text= Localization.LocalizeString("Adjusted shape segments: ", 723),
      };

      // MinValue 0 lets the adjusted segment count be zero.
      edit_shapesegs = new NumericUpDownWithUnitParsing(true)
      {
        Increment = 1.0,
        Width = 20,
        DecimalPlaces = 0,
        MinValue = 0.0,
        
      };
      edit_shapesegs
      .ValueBinding
      .BindDataContext((ArgsLoftSubD m) => m.ShapeSegments);

      // Editable only while "Adjust shape segments" is checked.
      edit_shapesegs.BindDataContext((NumericUpDownWithUnitParsing c) => c.Enabled, (ArgsLoftSubD m) => m.AdjustPointCount);

      var lblDivisions = new Label { 
        Text= Localization.LocalizeString("Divisions between shapes: ", 729),
      };

      // At least one division between shapes is enforced by MinValue 1.
      var edit_spandivisions = new NumericUpDownWithUnitParsing(true)
      {
        Increment = 1.0,
        Width = 20,
        DecimalPlaces = 0,
        MinValue = 1.0,
      };
      edit_spandivisions
      .ValueBinding
      .BindDataContext((ArgsLoftSubD m) => m.LoftSpanDivisions);

      var chkJoin = new CheckBox{
        Text = Localization.LocalizeString("Join", 724),
      };
      chkJoin
      .BindDataContext((CheckBox c) => c.Checked, (ArgsLoftSubD m) => m.JoinLoft);

      // Each read of EnableJoinLoft calls the command's CanJoinLoft callback, so this enable state
      // is re-queried from the command.
      chkJoin.BindDataContext((CheckBox c) => c.Enabled, (ArgsLoftSubD m) => m.EnableJoinLoft);

      var chkSmooth = new CheckBox{
        Text = Localization.LocalizeString("Smooth", 725),
      };
      chkSmooth
      .BindDataContext((CheckBox c) => c.Checked, (ArgsLoftSubD m) => m.SmoothJoin);
      // Smooth is enabled only when joining is allowed and Join is checked. The JoinLoft setter
      // raises the change that refreshes this.
      chkSmooth.BindDataContext((CheckBox c) => c.Enabled, (ArgsLoftSubD m) => m.EnableSmoothJoin);

      // Trailing null cells take the spare width in each row, and the final null row takes the
      // spare height.
      Content = new RhinoDialogTableLayout(false)
      {
        Rows =
        {
          chkCorners,
          chkCrease,
          chkClosed,
          new TableRow{ Cells = {lblNatural, lblNaturalCount, null}},
          chkCount,
          new TableRow{ Cells = {lblSegs, edit_shapesegs, null}},
          new TableRow{ Cells = {lblDivisions, edit_spandivisions, null}},
          new TableRow{ Cells = {chkJoin, chkSmooth, null}},
          null,
        }
      };

    }


  }
}
