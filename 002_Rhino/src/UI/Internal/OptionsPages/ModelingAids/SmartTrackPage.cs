using Eto.Forms;
using Rhino.UI.Controls;
using Slider = Eto.Forms.Slider;
using System.Globalization;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.OptionsPages.ModelingAids
{
  class SmartTrackPage : Panel, IOptionsPage, IHelp
  {

    internal static OptionsPageHost NewHost(uint docSn)
    {
      var model = new ModelingAidsViewModel(docSn);
      var host  = new OptionsPageHost(OptionsDialogPage.PageType.Simple, Localization.LocalizeString("SmartTrack and Guides",5309),
        "SmartTrack and Guides",
        Rhino.Resources.ResourceIds.Svg_SmartTrackingOptionsSvg,
        true, false, ph => { return new SmartTrackPage(model); }
      );
      return host;
    }

    ModelingAidsViewModel ViewModel;

    public bool OnShowPage()
    {
      ViewModel.ReadSettings(ModelingAidsViewModel.DialogIndex.SmartTrack);
      UpdateBindings(BindingUpdateMode.Destination);
      return true;
    }
    public bool OnHidePage()
    {
      return true;
    }
    public bool OnApply()
    {
      ViewModel.SaveSettings(ModelingAidsViewModel.DialogIndex.SmartTrack);
      return true;
    }
    public void OnCancel()
    {
      // no op
    }
    public void OnDefaults()
    {
      ViewModel.RestoreDefaults(ModelingAidsViewModel.DialogIndex.SmartTrack);
      UpdateBindings(BindingUpdateMode.Destination);
    }
    public void OnHelp()
    {
      Rhino.UI.RhinoHelp.Show(HelpUrl);
    }

    public string HelpUrl { get { return "Options/Modeling_Aids_SmartTrack.htm"; } }

    public Rhino.Commands.Result RunScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      return ViewModel.SmartTrackRunScript(doc, mode);
    }

    public SmartTrackPage(ModelingAidsViewModel vm)
    {
      DataContext = ViewModel = vm;
      Content     = SmartTrackPanel();
    }

    RhinoPanelTableLayout SmartTrackPanel()
    {
      var outerpnl = new RhinoPanelTableLayout();

      outerpnl.Rows.Add(new TableRow(
       new LabelSeparator(){ Text = Localization.LocalizeString("General",5039) }
      ));
      var pnl1 = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      pnl1.Spacing = ModelingAidsViewModel.DialogSpacing;

      var cbUseSmartTrack = new CheckBox(){ Text = Localization.LocalizeString("Enable SmartTrack and Guides",5040) };
      cbUseSmartTrack.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.SmartTrackState.UseSmartTrack);
      pnl1.Rows.Add(new TableRow(
        cbUseSmartTrack
      ));
      var numShtTime = new NumericStepper(){ Increment = 1, MinValue = 1, Width = ModelingAidsViewModel.NumberWidth, CultureInfo = CultureInfo.InvariantCulture };
      numShtTime.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.SmartTrackState.ActivationDelayMilliseconds);
      var numShtPts = new NumericStepper(){ Increment = 1, MinValue = 1, Width = ModelingAidsViewModel.NumberWidth, CultureInfo = CultureInfo.InvariantCulture };
      numShtPts.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.SmartTrackState.MaxSmartPoints);
      pnl1.Rows.Add(new TableRow(
        new TableLayout()
        {
          Spacing = ModelingAidsViewModel.DialogSpacing, Rows =
          {
            new TableRow(
              new Label(){ Text = Localization.LocalizeString("Smart point activation delay:",5041)},
              numShtTime,
              new Label(){ Text = Localization.LocalizeString("milliseconds",5042) }
            ),
            new TableRow(
              new Label(){ Text = Localization.LocalizeString("Max number of smart points",5043) },
              numShtPts,
              null
            ),
            null
          }
        }
      ));
      outerpnl.Rows.Add(pnl1);

      outerpnl.Rows.Add(new TableRow(
       new LabelSeparator(){ Text = Localization.LocalizeString("Appearance",5044) }
      ));
      var pnl2 = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      pnl2.Spacing = ModelingAidsViewModel.DialogSpacing;
      var cbDottedLines = new CheckBox(){ Text = Localization.LocalizeString("Dotted lines",5045) };
      cbDottedLines.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.SmartTrackState.UseDottedLines);
      pnl2.Rows.Add(new TableRow(
        cbDottedLines
      ));
      var uclrLine     = new ColorDrawable("LineColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);
      var uclrTanPerp  = new ColorDrawable("TanPerpLineColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);
      var uclrPoint    = new ColorDrawable("PointColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);
      var uclrActPoint = new ColorDrawable("ActivePointColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);
      var uclrGuide    = new ColorDrawable("GuideColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);
      pnl2.Rows.Add(new TableRow(
        new TableLayout()
        {
          Spacing = ModelingAidsViewModel.DialogSpacing, Rows =
          {
            new TableRow(
              new Label(){ Text = Localization.LocalizeString("Line color:",5046) }, uclrLine, null
            ),
            new TableRow(
              new Label(){ Text = Localization.LocalizeString("Tan and perp line color:",5047) }, uclrTanPerp, null
            ),
            new TableRow(
              new Label(){ Text = Localization.LocalizeString("Point color:",5048) }, uclrPoint, null
            ),
            new TableRow(
              new Label(){ Text = Localization.LocalizeString("Active point color:",5049) }, uclrActPoint, null
            ),
            new TableRow(
              new Label(){ Text = Localization.LocalizeString("Guide color:",5050) }, uclrGuide, null
            ),
            null
          }
        }
      ));
      outerpnl.Rows.Add(pnl2);

      outerpnl.Rows.Add(new TableRow(
       new LabelSeparator(){ Text = Localization.LocalizeString("Behavior",5051) }
      ));
      var pnl3 = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      pnl3.Spacing = ModelingAidsViewModel.DialogSpacing;
      var cbSmtBasePt = new CheckBox(){ Text = Localization.LocalizeString("Implied From",5052) };
      cbSmtBasePt.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.SmartTrackState.SmartBasePoint);
      pnl3.Rows.Add(new TableRow(
        cbSmtBasePt
      ));
      var cbSmtOrtho = new CheckBox(){ Text = Localization.LocalizeString("Smart ortho",5053) };
      cbSmtOrtho.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.SmartTrackState.SmartOrtho);
      pnl3.Rows.Add(new TableRow(
        cbSmtOrtho
      ));
      var cbTanPerp = new CheckBox(){ Text = Localization.LocalizeString("Smart tangents and perpendiculars",5054) };
      cbTanPerp.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.SmartTrackState.SmartTangents);
      pnl3.Rows.Add(new TableRow(
        cbTanPerp
      ));
      var cbPara = new CheckBox(){ Text = Localization.LocalizeString("Parallels",5055) };
      cbPara.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.SmartTrackState.Parallels);
      pnl3.Rows.Add(new TableRow(
        cbPara
      ));
      var cbSemiPerm = new CheckBox(){ Text = Localization.LocalizeString("Semi-permanent points",5056) };
      cbSemiPerm.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.SmartTrackState.SemiPermanentPoints);
      pnl3.Rows.Add(new TableRow(
        cbSemiPerm
      ));
      var cbOriginPt = new CheckBox(){ Text = Localization.LocalizeString("Smart point at CPlane origin",5057) };
      cbOriginPt.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.SmartTrackState.SmartPointAtCPlaneOrigin);
      pnl3.Rows.Add(new TableRow(
        cbOriginPt
      ));
      pnl3.Rows.Add(null);
      outerpnl.Rows.Add(pnl3);

      var cbShowCrosshairs = new CheckBox()
      {
        Text = Localization.LocalizeString("Display cursor crosshairs",5058)
      };
      cbShowCrosshairs.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.AppearanceState.ShowCrosshairs);
      var segShowCrosshairs = new TableRow(cbShowCrosshairs);
      outerpnl.Rows.Add(segShowCrosshairs);

      var pnl4          = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      pnl4.Spacing      = ModelingAidsViewModel.DialogSpacing;
      var slider        = new Slider(){ MinValue = 0, MaxValue = 1000, TickFrequency = 100, SnapToTick = true, Width = 300 };
      slider.ValueBinding.BindDataContext((ModelingAidsViewModel  m) => m.CrosshairScreenLength);
      pnl4.Rows.Add(new TableRow(
        new TableLayout()
        {
          Rows =
          {
            new TableRow(
              new TableLayout()
              {
                Rows =
                {
                  new TableRow(
                    new Label(){ Text = Localization.LocalizeString("Crosshair size in pixels",5310)}, null
                  )
                }
              }
            ),
            new TableRow(
              new TableLayout()
              {
                Spacing = new Eto.Drawing.Size(10, 0), Rows =
                {
                  new TableRow(
                    new Label(){Text = Localization.LocalizeString("0",5332)},
                    slider,
                    new Label(){Text = Localization.LocalizeString("1000",5333)},
                    null
                  )
                }
              }
            )
          }
        }
      ));
      outerpnl.Rows.Add(pnl4);

      var cbScreenAlign = new CheckBox(){ Text = Localization.LocalizeString("Crosshair aligned with view",5311) };
      cbScreenAlign.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.AppearanceState.CrosshairsAlignedToScreen);
      pnl4.Rows.Add(new TableRow(
        cbScreenAlign
      ));
      var cbShowCursor = new CheckBox(){ Text = Localization.LocalizeString("Show cursor when crosshairs visible",5334) };
      cbShowCursor.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.AppearanceState.ShowCursorWhenCrosshairsVisible);
      pnl4.Rows.Add(new TableRow(
        cbShowCursor
      ));
      pnl4.Rows.Add(null);

      return outerpnl;
    }

  }
}
