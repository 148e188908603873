using Eto.Forms;
using Rhino.UI.Controls;
using System.Globalization;

namespace Rhino.UI.Internal.OptionsPages.ModelingAids
{
  class NudgePage : Panel, IOptionsPage, IHelp
  {

    internal static OptionsPageHost NewHost(uint docSn)
    {
      var model = new ModelingAidsViewModel(docSn);
      var host  = new OptionsPageHost(OptionsDialogPage.PageType.Simple, Localization.LocalizeString("Nudge",5294),
        "Nudge",
        Rhino.Resources.ResourceIds.Svg_MeshFromSurfacePolysurfaceSvg,
        true, false, ph => { return new NudgePage(model); }
      );
      return host;
    }

    ModelingAidsViewModel ViewModel;

    public bool OnShowPage()
    {
      ViewModel.ReadSettings(ModelingAidsViewModel.DialogIndex.Nudge);
      UpdateBindings(BindingUpdateMode.Destination);
      return true;
    }
    public bool OnHidePage()
    {
      return true;
    }
    public bool OnApply()
    {
      ViewModel.SaveSettings(ModelingAidsViewModel.DialogIndex.Nudge);
      return true;
    }
    public void OnCancel()
    {
      // no op
    }
    public void OnDefaults()
    {
      ViewModel.RestoreDefaults(ModelingAidsViewModel.DialogIndex.Nudge);
      UpdateBindings(BindingUpdateMode.Destination);
    }
    public void OnHelp()
    {
      Rhino.UI.RhinoHelp.Show(HelpUrl);
    }

    public string HelpUrl { get { return "options/modeling_aids_nudge.htm"; } }

    public Rhino.Commands.Result RunScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      return ViewModel.NudgeRunScript(doc, mode);
    }


    public NudgePage(ModelingAidsViewModel vm)
    {
      DataContext = ViewModel = vm;
      Content     = NudgePanel();
    }

    RhinoPanelTableLayout NudgePanel()
    {
      var outerpnl = new RhinoPanelTableLayout();

      outerpnl.Rows.Add(new TableRow(
       new LabelSeparator(){ Text = Localization.LocalizeString("Nudge keys",5295) }
      ));
      var pnl1 = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      pnl1.Spacing = ModelingAidsViewModel.DialogSpacing;
      var comboBox1 = new RadioButtonList();
      comboBox1.Items.Add(Localization.LocalizeString("Arrow keys (use Alt + arrow keys for view manipulation)", 5296));
      comboBox1.Items.Add(Localization.LocalizeString("Alt + arrow keys",5297));
      comboBox1.Orientation = Orientation.Vertical;
      comboBox1.SelectedIndexBinding.BindDataContext((ModelingAidsViewModel m) => m.AltPlusArrow);

      pnl1.Rows.Add(comboBox1);
      outerpnl.Rows.Add(pnl1);

      outerpnl.Rows.Add(new TableRow(
        new LabelSeparator() { Text = Localization.LocalizeString("Nudge direction",5298)}
      ));
      var pnl2 = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      pnl2.Spacing = ModelingAidsViewModel.DialogSpacing;
      var comboBox2 = new RadioButtonList();
      comboBox2.Items.Add(Localization.LocalizeString("Use world axes",5300));
      comboBox2.Items.Add(Localization.LocalizeString("Use CPlane axes",5299));
      comboBox2.Items.Add(Localization.LocalizeString("Use view axes",5301));
      comboBox2.Items.Add(Localization.LocalizeString("Use UVN",5302));
      comboBox2.Items.Add(Localization.LocalizeString("Use Control Polygon",5303));
      comboBox2.Orientation = Orientation.Vertical;
      comboBox2.SelectedIndexBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.NudgeMode);

      pnl2.Rows.Add(comboBox2);
      outerpnl.Rows.Add(pnl2);

      outerpnl.Rows.Add(new TableRow(
        new LabelSeparator() { Text = Localization.LocalizeString("Nudge steps",5305) }
      ));
      var pnl3 = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      pnl3.Spacing = ModelingAidsViewModel.DialogSpacing;
      var numKeyStep = new NumericStepper()
      {
        Increment = 0.001,
        MaximumDecimalPlaces = 5,
        DecimalPlaces = 0,
        Width = ModelingAidsViewModel.NumberWidth,
        CultureInfo = System.Globalization.CultureInfo.InvariantCulture
      };
      numKeyStep.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.NudgeKeyStep);
      var numCtrlKeyStep = new NumericStepper()
      {
        Increment = 0.001,
        MaximumDecimalPlaces = 5,
        DecimalPlaces = 0,
        Width = ModelingAidsViewModel.NumberWidth,
        CultureInfo = System.Globalization.CultureInfo.InvariantCulture
      };
      numCtrlKeyStep.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.CtrlNudgeKeyStep);
      var numShiftKeyStep = new NumericStepper()
      {
        Increment = 0.001,
        MaximumDecimalPlaces = 5,
        DecimalPlaces = 0,
        Width = ModelingAidsViewModel.NumberWidth,
        CultureInfo = System.Globalization.CultureInfo.InvariantCulture
      };
      numShiftKeyStep.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.ShiftNudgeKeyStep);

      pnl3.Rows.Add(new TableRow(
        new TableLayout()
        {
          Padding = 0, Spacing = new Eto.Drawing.Size(5, 0),
          Rows =
          {
            new TableRow(
              Localization.LocalizeString("Nudge key alone:",5306),
              numKeyStep,
              new Label(){ Text = ViewModel.DocUnits}
            ),
            new TableRow(
              Localization.LocalizeString("Ctrl + Nudge key:",5307),
              numCtrlKeyStep,
              new Label(){ Text = ViewModel.DocUnits}
            ),
            new TableRow(
              Localization.LocalizeString("Shift + Nudge key:",5308),
              numShiftKeyStep,
              new Label(){ Text = ViewModel.DocUnits}
            ),
            null
          }
        }
      ));

      outerpnl.Rows.Add(pnl3);

      return outerpnl;
    }

  }
}
