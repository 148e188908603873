/*
 * Builds the Cursor Tooltips options page, which holds a column of tooltip-pane checkboxes, X/Y
 * offset steppers and, when no theme is active, two color swatches. NewHost creates one
 * ModelingAidsViewModel and a host whose panel factory wraps it, so the page and all its bindings
 * share that model. Controls write into the view model through one-way-to-source bindings. Values
 * flow back to the controls only when OnShowPage or OnDefaults load the Cursor settings and then
 * call UpdateBindings with Destination. OnApply stores the view model's Cursor settings.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.Resources;
using Rhino.UI.Forms;
using Rhino.DocObjects.Tables;

namespace Rhino.UI.Internal.OptionsPages.ModelingAids
{
  class CursorPage : Panel, IOptionsPage, IHelp
  {
    /// <summary>
    /// Same instance as the DataContext, set once in the constructor; every binding and every
    /// IOptionsPage call acts on it.
    /// </summary>
    private ModelingAidsViewModel ViewModel;

    public string HelpUrl => @"options/modeling_aids_cursor_tooltips.htm";

    #region initialization

    /// <summary>
    /// The view model is created outside the factory lambda, so every panel this host builds for
    /// the given document serial number shares it. The host shows a Defaults button but no Apply
    /// button.
    /// </summary>
    internal static OptionsPageHost NewHost(uint docSn)
    {
      var vm = new ModelingAidsViewModel(docSn);

      return new OptionsPageHost(
          pageType: OptionsDialogPage.PageType.General,
          localizedTitle: Localization.LocalizeString("Cursor Tooltips", 5098),
          englishTitle: "Cursor Tooltips",
          imageResourId: ResourceIds.Svg_MeshFromSurfacePolysurfaceSvg,
          showDefaultsButton: true,
          showApplyButton: false,
          newPanelFunc: host => new CursorPage(vm),
          childPages: null);
    }

    #endregion

    #region IOptionsPage

    public bool OnShowPage()
    {
      // Load first, then refresh. The bindings are OneWayToSource, so without the explicit
      // destination update the controls would not show the loaded values.
      ViewModel.ReadSettings(ModelingAidsViewModel.DialogIndex.Cursor);
      UpdateBindings(BindingUpdateMode.Destination);
      return true;
    }

    public bool OnHidePage()
    {
      return true;
    }

    public bool OnApply()
    {
      ViewModel.SaveSettings(ModelingAidsViewModel.DialogIndex.Cursor);
      return true;
    }

    /// <summary>
    /// Nothing is reverted here: only OnApply writes the stored settings, and OnShowPage reads them
    /// again before the page is next shown.
    /// </summary>
    public void OnCancel()
    { }

    public void OnDefaults()
    {
      ViewModel.RestoreDefaults(ModelingAidsViewModel.DialogIndex.Cursor);
      // Same refresh as in OnShowPage, so the controls show the restored values.
      UpdateBindings(BindingUpdateMode.Destination);
    }

    #endregion

    #region IHelp

    public void OnHelp()
    {
      RhinoHelp.Show(HelpUrl);
    }

    #endregion

    /// <summary>
    /// Belongs to neither IOptionsPage nor IHelp; it passes the command's document and run mode to
    /// the view model and returns its result unchanged.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      return ViewModel.CursorToolTipsRunScript(doc, mode);
    }

    #region UI construction

    public CursorPage(ModelingAidsViewModel vm)
    {
      // Setting DataContext here makes this view model the source of every BindDataContext binding
      // created in CursorPanel.
      DataContext = ViewModel = vm;
      Content = CursorPanel();
    }

    private RhinoPanelTableLayout CursorPanel()
    {
      RhinoPanelTableLayout layout = new RhinoPanelTableLayout();

      RhinoIndentedTableLayout table = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      table.Spacing = ModelingAidsViewModel.DialogSpacing;

      CheckBox osnapPane = new CheckBox { Text = Localization.LocalizeString("Osnap", 5099) };
      // OneWayToSource: toggling the box writes CursorTooltipState.OsnapPane, while the box itself
      // is filled only by UpdateBindings(Destination). The checkboxes below follow the same
      // pattern.
      osnapPane.CheckedBinding.BindDataContext<ModelingAidsViewModel>(m => m.CursorTooltipState.OsnapPane, DualBindingMode.OneWayToSource);
      table.Rows.Add(new TableRow(osnapPane));

      CheckBox distancePane = new CheckBox { Text = Localization.LocalizeString("Distance", 5100) };
      distancePane.CheckedBinding.BindDataContext<ModelingAidsViewModel>(m => m.CursorTooltipState.DistancePane, DualBindingMode.OneWayToSource);
      table.Rows.Add(new TableRow(distancePane));

      CheckBox pointPane = new CheckBox { Text = Localization.LocalizeString("Point", 5101) };
      pointPane.CheckedBinding.BindDataContext<ModelingAidsViewModel>(m => m.CursorTooltipState.PointPane, DualBindingMode.OneWayToSource);
      table.Rows.Add(new TableRow(pointPane));

      CheckBox relativePointPane = new CheckBox { Text = Localization.LocalizeString("Relative point and angle", 5102) };
      relativePointPane.CheckedBinding.BindDataContext<ModelingAidsViewModel>(m => m.CursorTooltipState.RelativePointPane, DualBindingMode.OneWayToSource);
      table.Rows.Add(new TableRow(relativePointPane));

      CheckBox commandPromptPane = new CheckBox { Text = Localization.LocalizeString("Command prompt", 5103) };
      commandPromptPane.CheckedBinding.BindDataContext<ModelingAidsViewModel>(m => m.CursorTooltipState.CommandPromptPane, DualBindingMode.OneWayToSource);
      table.Rows.Add(new TableRow(commandPromptPane));

      CheckBox autoSuppressPane = new CheckBox { Text = Localization.LocalizeString("Autosuppress", 5104) };
      autoSuppressPane.CheckedBinding.BindDataContext<ModelingAidsViewModel>(m => m.CursorTooltipState.AutoSuppress, DualBindingMode.OneWayToSource);
      table.Rows.Add(new TableRow(autoSuppressPane));

      CheckBox enableGumballToolTipPane = new CheckBox { Text = Localization.LocalizeString("Gumball", 5105) };
      enableGumballToolTipPane.CheckedBinding.BindDataContext<ModelingAidsViewModel>(m => m.CursorTooltipState.EnableGumballToolTips, DualBindingMode.OneWayToSource);
      table.Rows.Add(new TableRow(enableGumballToolTipPane));

      // Invariant culture keeps number parsing and display independent of the user's locale; each
      // click steps the value by 1.0.
      NumericStepper xOffset = new NumericStepper { Increment = 1.0, Width = ModelingAidsViewModel.NumberWidth, CultureInfo = System.Globalization.CultureInfo.InvariantCulture };
      xOffset.ValueBinding.BindDataContext<ModelingAidsViewModel>(m => m.CursorTooltipState.Offset.X, DualBindingMode.OneWayToSource);
      NumericStepper yOffset = new NumericStepper { Increment = 1.0, Width = ModelingAidsViewModel.NumberWidth, CultureInfo = System.Globalization.CultureInfo.InvariantCulture };
      yOffset.ValueBinding.BindDataContext<ModelingAidsViewModel>(m => m.CursorTooltipState.Offset.Y, DualBindingMode.OneWayToSource);

      // Unlike the other controls, these swatches get no binding in this method.
      ColorDrawable backgroundColor = new ColorDrawable("BackgroundColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);
      ColorDrawable textColor = new ColorDrawable("TextColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);

      TableLayout optionTable = new TableLayout { Padding = Padding.Empty, Spacing = ModelingAidsViewModel.DialogSpacing };
      // The trailing null cell takes the leftover width, so the stepper keeps its NumberWidth.
      optionTable.Rows.Add(new TableRow(Localization.LocalizeString("X offset:", 5106), xOffset, null));
      optionTable.Rows.Add(new TableRow(Localization.LocalizeString("Y offset:", 5107), yOffset, null));
      // With a theme active the color rows are left out, so the swatches built above are never
      // placed in the layout.
      if(!ModelingAidsViewModel.IsThemeActive)
      {
        optionTable.Rows.Add(new TableRow(Localization.LocalizeString("Background color:", 5108), backgroundColor, null));
        optionTable.Rows.Add(new TableRow(Localization.LocalizeString("Text color:", 5109), textColor, null));
      }
      // An empty final row takes up extra height, so the rows above stay packed at the top.
      optionTable.Rows.Add(null);

      table.Rows.Add(optionTable);

      layout.Rows.Add(table);

      return layout;
    }

    #endregion
  }
}
