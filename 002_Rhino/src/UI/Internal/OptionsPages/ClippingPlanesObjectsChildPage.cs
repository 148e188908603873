/*
 * Builds the options panel for how clipping planes draw in one display mode: section-style use,
 * fill and edge colors and thickness, shading and transparency of the selected plane, and
 * selection-highlight clipping. Each control is two-way bound to a
 * DisplayAttributesOptionsViewModel set as DataContext, so edits land in the view model directly.
 * The page itself lays rows out, sets their visibility and enabled state, and marks rows whose
 * values differ from the view model's CopyDisplayModeDescription. The view model asks for a
 * refresh by raising PropertyChanged with the name "EnableDisableControls". Apply pushes the
 * current view model through ModifyViewportProperties, Cancel pushes a clone taken at
 * construction, and Defaults copies the stored description's values back before pushing.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.ObjectProperties;
using System.ComponentModel;
using Color = System.Drawing.Color;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Registered by NewHost under the Objects page type, and implements both options-page interfaces
  /// so the host can drive show, hide, apply, cancel and defaults.
  /// </summary>
  class ClippingPlanesObjectsChildPage : Panel, IOptionsPage, IInternalOptionsPage
  {
    /// <summary>
    /// The live view model that every control binds to; it is also the source for the modified
    /// checks and the target of Apply and Defaults.
    /// </summary>
    private DisplayAttributesOptionsViewModel m_viewModel;
    private CheckBox use_section_styles_chk;
    private SettingsRow use_section_styles_row;
    private CheckBox show_edges_chk;
    private SettingsRow show_edges_row;
    private CheckBox show_fills_chk;
    private SettingsRow show_fills_row;
    private DropDown fill_color_usage_dd;
    private SettingsRow fill_color_usage_row;
    private ColorDrawable fill_color;
    private SettingsRow fill_color_row;
    private DropDown edge_color_usage_dd;
    private SettingsRow edge_color_usage_row;
    private ColorDrawable edge_color;
    private SettingsRow edge_color_row;
    private NumericUpDownWithUnitParsing edge_thickness_stepper;
    private SettingsRow edge_tchikness_row;
    private CheckBox shade_selected_plane_chk;
    private SettingsRow shade_selected_plane_row;
    private CheckBox clip_selection_highlight_chk;
    private SettingsRow clip_selection_highlight_row;
    private DropDown plane_color_usage_dd;
    private SettingsRow plane_color_usage_row;
    private ColorDrawable plane_color;
    private SettingsRow plane_color_row;
    private NumericUpDownWithUnitParsing plane_transparency_stepper; 
    private SettingsRow plane_transparency_row;

    /// <summary>
    /// Snapshot cloned from the view model when the page is built; OnCancel pushes it back to
    /// restore the values the page opened with.
    /// </summary>
    private DisplayAttributesOptionsViewModel RestoreViewModel;

    readonly DisplayModeDescription m_dmd;
    private DisplayModeListItem m_list_item;
    /// <summary>
    /// Copied from the display mode's SupportsShading at construction; when false, the three fill
    /// rows are hidden.
    /// </summary>
    private bool Shaded = false;

    /// <summary>
    /// Read through the view model's description rather than m_dmd, so it follows whatever
    /// description the view model holds.
    /// </summary>
    public Guid DisplayModeId => ViewModel.DisplayModeDescription.Id;

    public string Name { get; set; }

    public DisplayAttributesOptionsViewModel ViewModel => m_viewModel;

    /// <summary>
    /// The host gets a factory lambda, so the page is constructed only when the host invokes it; no
    /// list item is passed, so m_list_item stays null for pages made this way.
    /// </summary>
    public static OptionsPageHost NewHost(uint doc_sn, DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
    {
      return new OptionsPageHost
      (
        OptionsDialogPage.PageType.Objects,
        Localization.LocalizeString("Clipping Planes", 4007),
        "Clipping Planes",
        Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg,
        true,
        false,
        (host) => new ClippingPlanesObjectsChildPage(host, vm, dmd),
        null
      );
    }

    /// <summary>
    /// Order matters: controls must exist before InitializeLayout places them into rows, and rows
    /// must exist before EnableDisableControls, which InitializeLayout calls, sets their state.
    /// </summary>
    public ClippingPlanesObjectsChildPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, DisplayModeDescription dmd, DisplayModeListItem item = null)
    {
      Host = host;
      // Controls placed in this panel's content read this DataContext through their
      // BindDataContext bindings.
      DataContext = vm;

      m_dmd = dmd;
      Shaded = m_dmd.SupportsShading;

      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      // The clone is taken before any control is created or bound, so it holds the values as they
      // were when the page opened.
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();

      Name = "Clipping Planes";

      m_list_item = item;
      m_viewModel = vm;

      InitializeControls();
      InitializeLayout();
      RegisterControls();
      PopulateControls();
    }

    /// <summary>
    /// Every editable value except the colors is bound two-way, so user edits write straight into
    /// the view model with no handler on this page; the color swatches are created with a view
    /// model property name instead of a binding expression.
    /// </summary>
    private void InitializeControls()
    {
      use_section_styles_chk = new CheckBox();
      use_section_styles_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.UseSectionStyles, DualBindingMode.TwoWay);

      show_fills_chk = new CheckBox();
      show_fills_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShowClippingFills, DualBindingMode.TwoWay);

      fill_color_usage_dd = new DropDown();
      // Both the item list and the selected index are bound, so the index stored in the view model
      // is a position within that description list.
      fill_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.ClippingFillColorUsageDescriptions, DualBindingMode.TwoWay);
      fill_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.ClippingFillColorUsageIndex, DualBindingMode.TwoWay);

      show_edges_chk = new CheckBox();
      show_edges_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShowClippingEdges, DualBindingMode.TwoWay);

      fill_color = new ColorDrawable("ClippingFillColorEto", -1, -1)
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      fill_color.DrawOutline = true;
      fill_color.FullWidth = true;

      edge_color_usage_dd = new DropDown();
      edge_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.ClippingEdgeColorUsageDescriptions, DualBindingMode.TwoWay);
      edge_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.ClippingEdgeColorUsageIndex, DualBindingMode.TwoWay);

      edge_color = new ColorDrawable("ClippingEdgeColorEto", -1, -1)
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      edge_color.DrawOutline = true;
      edge_color.FullWidth = true;

      // The thickness accepts only whole numbers from 1 to 100, because DecimalPlaces is 0.
      edge_thickness_stepper = new NumericUpDownWithUnitParsing(true);
      edge_thickness_stepper.MinValue = 1;
      edge_thickness_stepper.MaxValue = 100;
      edge_thickness_stepper.DecimalPlaces = 0;
      edge_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel c) => c.ClippingEdgeThickness, DualBindingMode.TwoWay);

      plane_color_usage_dd = new DropDown();
      plane_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.PlaneColorUsageDescriptions, DualBindingMode.TwoWay);
      plane_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.PlaneColorColorUsageIndex, DualBindingMode.TwoWay);

      plane_color = new ColorDrawable("PlaneColorEto", -1, -1)
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      plane_color.DrawOutline = true;
      plane_color.FullWidth = true;

      // Transparency is limited to whole values from 1 through 100, so 0 cannot be entered from
      // this stepper.
      plane_transparency_stepper = new NumericUpDownWithUnitParsing(true);
      plane_transparency_stepper.MinValue = 1;
      plane_transparency_stepper.MaxValue = 100;
      plane_transparency_stepper.DecimalPlaces = 0;
      plane_transparency_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel c) => c.PlanesTransparency, DualBindingMode.TwoWay);

      shade_selected_plane_chk = new CheckBox();
      shade_selected_plane_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShadeSelectedPlane, DualBindingMode.TwoWay);

      clip_selection_highlight_chk = new CheckBox();
      clip_selection_highlight_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ClipSelectionHighlight, DualBindingMode.TwoWay);
    }

    /// <summary>
    /// Rows appear in the order they are added here; each returned SettingsRow is kept so
    /// EnableDisableControls can later change its Visible, Enabled and Modified state.
    /// </summary>
    private void InitializeLayout()
    {
      var settings_list = DisplayAttributesOptionsPage.NewSectionList();
      settings_list.AddHeader(Localization.LocalizeString("Use sections styles", 4021));
      use_section_styles_row = settings_list.AddCheckBox(Localization.LocalizeString("Use section styles", 4008), use_section_styles_chk);
      show_fills_row = settings_list.AddCheckBox(Localization.LocalizeString("Show fills", 4009), show_fills_chk);
      fill_color_usage_row = settings_list.AddRow(Localization.LocalizeString("Color usage", 4010), fill_color_usage_dd);
      fill_color_row = settings_list.AddRow(Localization.LocalizeString("Fill color", 4011), fill_color);
      show_edges_row = settings_list.AddCheckBox(Localization.LocalizeString("Show edges", 4012), show_edges_chk);
      edge_color_usage_row = settings_list.AddRow(Localization.LocalizeString("Color usage", 4013), edge_color_usage_dd);
      edge_color_row = settings_list.AddRow(Localization.LocalizeString("Edge color", 4014), edge_color);
      edge_tchikness_row = settings_list.AddRow(Localization.LocalizeString("Edge thickness scale", 4015), edge_thickness_stepper);
      shade_selected_plane_row = settings_list.AddCheckBox(Localization.LocalizeString("Shade selected plane", 4016), shade_selected_plane_chk);
      plane_color_usage_row = settings_list.AddRow(Localization.LocalizeString("Color usage", 4018), plane_color_usage_dd);
      plane_color_row = settings_list.AddRow(Localization.LocalizeString("Plane color", 4019), plane_color);
      plane_transparency_row = settings_list.AddRow(Localization.LocalizeString("Transparency %", 4020), plane_transparency_stepper);
      clip_selection_highlight_row = settings_list.AddCheckBox(Localization.LocalizeString("Clip selection highlight", 4017), clip_selection_highlight_chk);

      settings_list.Width = 1;
      var scrollable = new Scrollable { Content = settings_list };
      Content = scrollable;

      // Subscribing before the first EnableDisableControls call means row state is set once now
      // and again whenever the view model asks.
      m_viewModel.PropertyChanged += ViewModelChanged;
      EnableDisableControls();

    }

    /// <summary>
    /// Every property name except EnableDisableControls is ignored, so ordinary property changes do
    /// not refresh row state; the view model must raise that exact name to trigger a refresh.
    /// </summary>
    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("EnableDisableControls"))
      {
        EnableDisableControls();
      }
    }

    /// <summary>
    /// Compares thirteen view model values with CopyDisplayModeDescription and returns true if any
    /// of them differ; for a mode that is not built in, it returns false without comparing. For
    /// example, on a built-in mode, changing only PlanesTransparency from 50 to 60 makes the last
    /// test true.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_viewModel.BuiltIn)
        return false;

      bool modified = false;
      if (m_viewModel.CopyDisplayModeDescription.UseSectionStyles != m_viewModel.UseSectionStyles
          || m_viewModel.CopyDisplayModeDescription.ShowClippingFills != m_viewModel.ShowClippingFills
          || m_viewModel.CopyDisplayModeDescription.ShowClippingEdges != m_viewModel.ShowClippingEdges
          || m_viewModel.CopyDisplayModeDescription.ClippingFillColorUsageIndex != m_viewModel.ClippingFillColorUsageIndex
          || m_viewModel.CopyDisplayModeDescription.ClippingFillColorEto != m_viewModel.ClippingFillColorEto
          || m_viewModel.CopyDisplayModeDescription.ClippingEdgeColorUsageIndex != m_viewModel.ClippingEdgeColorUsageIndex
          || m_viewModel.CopyDisplayModeDescription.ClippingEdgeColorEto != m_viewModel.ClippingEdgeColorEto
          || m_viewModel.CopyDisplayModeDescription.ClippingEdgeThickness != m_viewModel.ClippingEdgeThickness
          || m_viewModel.CopyDisplayModeDescription.ShadeSelectedPlane != m_viewModel.ShadeSelectedPlane
          || m_viewModel.CopyDisplayModeDescription.ClipSelectionHighlight != m_viewModel.ClipSelectionHighlight
          || m_viewModel.CopyDisplayModeDescription.PlaneColorColorUsageIndex != m_viewModel.PlaneColorColorUsageIndex
          || m_viewModel.CopyDisplayModeDescription.PlaneColorEto != m_viewModel.PlaneColorEto
          || m_viewModel.CopyDisplayModeDescription.PlanesTransparency != m_viewModel.PlanesTransparency)
      {
        modified = true;
      }

      return modified;
    }

    /// <summary>
    /// Recomputes all row state from the view model in this order: Modified flags (built-in modes
    /// only), then visibility, then enabled state, then the navigation styling of the host and the
    /// list item.
    /// </summary>
    private void EnableDisableControls()
    {
      if (m_viewModel.BuiltIn)
      {
        // Each row is marked when its value differs from the stored description; for modes that
        // are not built in, these flags are left as they were.
        use_section_styles_row.Modified = !(m_viewModel.CopyDisplayModeDescription.UseSectionStyles == m_viewModel.UseSectionStyles);
        show_fills_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ShowClippingFills == m_viewModel.ShowClippingFills);
        show_edges_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ShowClippingEdges == m_viewModel.ShowClippingEdges);
        fill_color_usage_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ClippingFillColorUsageIndex == m_viewModel.ClippingFillColorUsageIndex);
        fill_color_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ClippingFillColorEto == m_viewModel.ClippingFillColorEto);
        edge_color_usage_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ClippingEdgeColorUsageIndex == m_viewModel.ClippingEdgeColorUsageIndex);
        edge_color_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ClippingEdgeColorEto == m_viewModel.ClippingEdgeColorEto);
        edge_tchikness_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ClippingEdgeThickness == m_viewModel.ClippingEdgeThickness);
        shade_selected_plane_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ShadeSelectedPlane == m_viewModel.ShadeSelectedPlane);
        clip_selection_highlight_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ClipSelectionHighlight == m_viewModel.ClipSelectionHighlight);
        plane_color_usage_row.Modified = !(m_viewModel.CopyDisplayModeDescription.PlaneColorColorUsageIndex == m_viewModel.PlaneColorColorUsageIndex);
        plane_color_row.Modified = !(m_viewModel.CopyDisplayModeDescription.PlaneColorEto == m_viewModel.PlaneColorEto);
        plane_transparency_row.Modified = !(m_viewModel.CopyDisplayModeDescription.PlanesTransparency == m_viewModel.PlanesTransparency);
      }

      // Fill row visibility depends only on whether the display mode supports shading, which is
      // fixed at construction, and not on any view model value.
      show_fills_row.Visible = Shaded;
      fill_color_usage_row.Visible = Shaded;
      fill_color_row.Visible = Shaded;
      // The edge color row shows only when the edge color usage index is 1; any other index hides
      // it.
      edge_color_row.Visible = m_viewModel.ClippingEdgeColorUsageIndex == 1;

      // With ShadeSelectedPlane on, index 0 shows only the transparency row, index 2 shows both
      // the color and transparency rows, and any other index shows neither; with it off, all three
      // plane rows are hidden. For example, index 1 leaves just the usage drop-down visible.
      plane_transparency_row.Visible = m_viewModel.ShadeSelectedPlane && (m_viewModel.PlaneColorColorUsageIndex == 0 || m_viewModel.PlaneColorColorUsageIndex == 2);
      plane_color_row.Visible = m_viewModel.ShadeSelectedPlane && m_viewModel.PlaneColorColorUsageIndex == 2;
      plane_color_usage_row.Visible = m_viewModel.ShadeSelectedPlane;

      // Turning on section styles disables the fill and edge rows but leaves the thickness and
      // plane rows enabled.
      show_fills_row.Enabled = !m_viewModel.UseSectionStyles;
      show_edges_row.Enabled = !m_viewModel.UseSectionStyles;
      fill_color_usage_row.Enabled = !m_viewModel.UseSectionStyles;
      fill_color_row.Enabled = !m_viewModel.UseSectionStyles;
      edge_color_usage_row.Enabled = !m_viewModel.UseSectionStyles;
      edge_color_row.Enabled = !m_viewModel.UseSectionStyles;

      // The overall modified flag comes from ModifiedValues over the page content and is forced
      // false for modes that are not built in, matching CheckModified.
      var modified_values = DisplayAttributesOptionsPage.ModifiedValues(Content);
      if (!m_viewModel.BuiltIn) modified_values = false;
      if (Host != null)
      {
        if (modified_values)
        {
          // Modified pages get bold navigation text in blue, a lighter blue in dark mode;
          // Color.Empty with no bold restores the default look.
          Host.NavigationTextColor = Rhino.Runtime.HostUtils.RunningInDarkMode ? Color.FromArgb(72, 137, 255) : Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          Host.NavigationTextColor = Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }
      // m_list_item is null unless the constructor was given one, so the list item is updated only
      // when present.
      if (m_list_item != null)
        m_list_item.Modified = modified_values;

    }

    #region * Controls Event Handling *

    bool m_control_hook;

    void RegisterControls()
    {
      if (m_control_hook) return;
      m_control_hook = true;
    }

    void UnRegisterControls()
    {
      if (m_control_hook == false) return;
      m_control_hook = false;
    }

    #endregion // Controls Event Handling

    #region * Populate Controls *

    /// <summary>
    /// Delegates to the view model's DisplayData; it runs at construction and again every time the
    /// page is shown.
    /// </summary>
    private void PopulateControls()
    {
      ViewModel.DisplayData();
    }

    #endregion // Populate Controls

    #region  IOptionsPage implementation

    OptionsPageHost Host { get; }

    public string HelpUrl => "DocumentProperties/Display.htm";

    // Called when this page is shown
    public bool OnShowPage()
    {
      // Data is refreshed on each show, and showing is never refused.
      PopulateControls();
      return true;
    }

    // Called when this page is hidden
    public bool OnHidePage()
    {
      // Hiding is never blocked.
      return true;
    }

    // Called when the 'Apply' or 'OK' button is clicked
    public bool OnApply()
    {
      // do_not_write_data is cleared only for the duration of the ModifyViewportProperties call
      // and set back to true afterward; the second argument is false here, unlike Cancel and
      // Defaults.
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, false);
      m_viewModel.do_not_write_data = true;

      return true;
    }

    // Called when the Cancel button is clicked
    public void OnCancel()
    {
      // The snapshot is pushed back only when running on Windows; on other platforms Cancel does
      // nothing.
      if (HostUtilsRunningOn.Windows)
      {
        RestoreViewModel.do_not_write_data = false;
        RestoreViewModel.ModifyViewportProperties(null, true);
        RestoreViewModel.do_not_write_data = true;
      }
    }

    // Called when the Defaults button is clicked
    public void OnDefaults()
    {
      // Does nothing unless the view model reports BuiltInDefaults.
      if (!m_viewModel.BuiltInDefaults)
        return;

      // The flag is set while the thirteen values are copied back and cleared before the single
      // ModifyViewportProperties call; unlike OnApply, it is left false afterward.
      m_viewModel.do_not_write_data = true;

      m_viewModel.UseSectionStyles = m_viewModel.CopyDisplayModeDescription.UseSectionStyles;
      m_viewModel.ShowClippingFills = m_viewModel.CopyDisplayModeDescription.ShowClippingFills;
      m_viewModel.ShowClippingEdges = m_viewModel.CopyDisplayModeDescription.ShowClippingEdges;
      m_viewModel.ClippingFillColorUsageIndex = m_viewModel.CopyDisplayModeDescription.ClippingFillColorUsageIndex;
      m_viewModel.ClippingFillColorEto = m_viewModel.CopyDisplayModeDescription.ClippingFillColorEto;
      m_viewModel.ClippingEdgeColorUsageIndex = m_viewModel.CopyDisplayModeDescription.ClippingEdgeColorUsageIndex;
      m_viewModel.ClippingEdgeColorEto = m_viewModel.CopyDisplayModeDescription.ClippingEdgeColorEto;
      m_viewModel.ClippingEdgeThickness = m_viewModel.CopyDisplayModeDescription.ClippingEdgeThickness;
      m_viewModel.ShadeSelectedPlane = m_viewModel.CopyDisplayModeDescription.ShadeSelectedPlane;
      m_viewModel.ClipSelectionHighlight = m_viewModel.CopyDisplayModeDescription.ClipSelectionHighlight;
      m_viewModel.PlaneColorColorUsageIndex = m_viewModel.CopyDisplayModeDescription.PlaneColorColorUsageIndex;
      m_viewModel.PlaneColorEto = m_viewModel.CopyDisplayModeDescription.PlaneColorEto;
      m_viewModel.PlanesTransparency = m_viewModel.CopyDisplayModeDescription.PlanesTransparency;
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, true);
    }

    // Called when the Help button is clicked
    public void OnHelp()
    {
      // Opens a help topic separate from the one HelpUrl returns.
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }

    // Called when running this page as a script
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      // Running this page as a script does nothing and reports success.
      return Result.Success;
    }
    #endregion
  }
}
