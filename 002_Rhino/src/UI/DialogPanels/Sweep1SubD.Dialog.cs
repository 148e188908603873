/*
 * Shows a semi-modal Eto dialog for the one-rail SubD sweep command, using the same hook as the
 * loft dialog. The hook resolves the document from the serial number in the named-parameter bag
 * and binds an ArgsSweep1SubD built on that bag as DataContext. It writes the shown result back as
 * an int. The controls are frame radio buttons, a "Set axis" button, option checkboxes with enable
 * bindings, natural segment counts and adjustable segment editors, all bound to the model's
 * properties. The update callback also runs once when the dialog is shown.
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
  sealed class Sweep1SubDCommandDialog : Forms.CommandDialog
  {
    /// <summary>
    /// Shape-segment editor, kept as a field while every other control stays a local.
    /// </summary>
    public NumericUpDownWithUnitParsing? edit_shapesegs; 
    public static void ShowCommandDialogHook(object? sender, NamedParametersEventArgs args)
    {
      // The Try result is ignored, so a missing key leaves the serial number at 0 and the null
      // check below decides whether the dialog opens.
      args.TryGetUnsignedInt("docSerialNumber", out uint docSerialNumber);
      var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
      // Stays Failure when no document matches the serial number.
      var result = Commands.Result.Failure;
      if (doc is not null)
      {
        var parameters = new ArgsSweep1SubD(args);
        result = new Sweep1SubDCommandDialog(doc, parameters){ Owner = RhinoEtoApp.MainWindow }.ShowSemiModal(doc, RhinoEtoApp.MainWindow); ;
      }
      // The caller reads the outcome from the same bag as an int under "result".
      args.Set("result", (int)result);
    }


    ArgsSweep1SubD Args{get;}

    Sweep1SubDCommandDialog(RhinoDoc doc, ArgsSweep1SubD args)
    {
      Args = args;
      // All bindings below resolve against this model.
      DataContext=Args;
      EtoExtensions.SetPositionType(this, GetType());
      Title = Localization.LocalizeString("Sweep 1 Rail SubD", 1445);

      // Runs the update callback once the dialog is visible, so the command sees the starting
      // values.
      Shown+= (sender, dlgargs)=>
      {
        Args.CallUpdateCommand();
      };

      var radioF = new RadioButton{
        Text = Localization.LocalizeString("Freeform", 713),
      };
      radioF
      .BindDataContext((RadioButton c) => c.Checked, (ArgsSweep1SubD m) => m.Sweep1FrameIsFreeform);

      // Passing radioF puts both buttons in one group, so checking one unchecks the other.
      var radioR = new RadioButton(radioF){
        Text = Localization.LocalizeString("Roadlike", 714),
      };
      radioR
      .BindDataContext((RadioButton c) => c.Checked, (ArgsSweep1SubD m) => m.Sweep1FrameIsRoadlike);

      var btnAxis = new Button{
        Text = Localization.LocalizeString("Set axis", 715),
      };
      // The button's label comes from FrameAxisString instead of its fixed text.
      btnAxis
      .BindDataContext((Button c) => c.Text, (ArgsSweep1SubD m) => m.FrameAxisString);

      // After GetAxisDir the label is also set directly from FrameAxisString on the clicked
      // button.
      btnAxis.Click += (sender, btnargs)=>
      {
        Args.GetAxisDir();
        ((Button)sender).Text=Args.FrameAxisString;
      };

      // Clickable only while EnableAxisButton is true.
      btnAxis.BindDataContext((Button c) => c.Enabled, (ArgsSweep1SubD m) => m.EnableAxisButton);

      var chkCorners = new CheckBox{
        Text = Localization.LocalizeString("Corners", 705),
      };
      chkCorners.BindDataContext((CheckBox c) => c.Checked, (ArgsSweep1SubD m) => m.SubDCorners);

      var chkClosed = new CheckBox{
        Text = Localization.LocalizeString("Closed", 706),
      };
      chkClosed.BindDataContext((CheckBox c) => c.Checked, (ArgsSweep1SubD m) => m.ClosedSweep);

      // Closed can be toggled only while CanChangeClosed is true.
      chkClosed.BindDataContext((CheckBox c) => c.Enabled, (ArgsSweep1SubD m) => m.CanChangeClosed);

      var chkCrease = new CheckBox{
        Text = Localization.LocalizeString("Creases at kinks", 750),
      };
      chkCrease.BindDataContext((CheckBox c) => c.Checked, (ArgsSweep1SubD m) => m.SweepCreases);

      // Creases can be toggled only while AllowCreases is true.
      chkCrease.BindDataContext((CheckBox c) => c.Enabled, (ArgsSweep1SubD m) => m.AllowCreases);
      // One localized string serves as the starting text for both natural-count labels until their
      // bindings supply values.
      var dummyvariestext = Localization.LocalizeString("(varies)", 708);
      var lblNatural = new Label { 
        Text= Localization.LocalizeString("Natural shape segments: ", 707),
      };
      var lblNaturalCount = new Label { 
        Text = dummyvariestext,
      };
      lblNaturalCount.BindDataContext((Label c) => c.Text, (ArgsSweep1SubD m) => m.ShapeNaturalCountString);

      var lblRail = new Label { 
        Text= Localization.LocalizeString("Natural rail segments: ", 709),
      };
      var lblRailCount = new Label { 
        Text = dummyvariestext,
      };
      // Rail count shows the model's RailNaturalCountString once bound.
      lblRailCount.BindDataContext((Label c) => c.Text, (ArgsSweep1SubD m) => m.RailNaturalCountString);

      var lblSegs = new Label { 
        Text= Localization.LocalizeString("Adjusted shape segments: ", 710),
      };

      edit_shapesegs = new NumericUpDownWithUnitParsing(true)
      {
        Increment = 1.0,
        Width = 30,
        DecimalPlaces = 0,
        MinValue = 0.0,
      };
      edit_shapesegs
      .ValueBinding
      .BindDataContext((ArgsSweep1SubD m) => m.ShapeSegments);

      // Editable only while SegmentsSettable is true.
      edit_shapesegs.BindDataContext((NumericUpDownWithUnitParsing c) => c.Enabled, (ArgsSweep1SubD m) => m.SegmentsSettable);

      var lblRailSegs = new Label { 
        Text= Localization.LocalizeString("Adjusted rail segments: ", 712),
      };

      // Unlike the shape editor, this one has no enable binding, so it stays enabled.
      var edit_railsegs = new NumericUpDownWithUnitParsing(true)
      {
        Increment = 1.0,
        Width = 30,
        DecimalPlaces = 0,
        MinValue = 0.0,
      };
      edit_railsegs
      .ValueBinding
      .BindDataContext((ArgsSweep1SubD m) => m.RailSegments);



      // The Roadlike button shares a row with the axis button. Trailing null cells take the spare
      // width, and the final null row takes the spare height.
      Content = new RhinoDialogTableLayout(false)
      {
        Rows =
        {
          radioF,
          new TableRow{ Cells = {radioR, btnAxis, null}},
          chkCorners,
          chkClosed,
          chkCrease,
          new TableRow{ Cells = {lblNatural, lblNaturalCount, null}},
          new TableRow{ Cells = {lblRail, lblRailCount, null}},
          new TableRow{ Cells = {lblSegs, edit_shapesegs, null}},
          new TableRow{ Cells = {lblRailSegs, edit_railsegs, null}},
          null
        }
      };

    }


  }
}
