/*
 * Edits a display mode's grid and world-axis settings through a DisplayAttributesOptionsViewModel,
 * which is also the panel's DataContext. The constructor clones the view model for cancel, builds
 * controls bound to view model properties, places them in a collapsible holder next to an advanced
 * grid section, then asks the view model to display its data. EnableDisableControls runs once
 * after layout and again whenever the view model raises a change named "EnableDisableControls". It
 * sets which rows are visible, flags rows that differ from CopyDisplayModeDescription, and updates
 * the host's navigation text and the list item's Modified flag. OnApply, OnCancel and OnDefaults
 * push values to viewports by calling ModifyViewportProperties while do_not_write_data is false.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Render.ChangeQueue;
using Rhino.UI.Internal.TabPanels.Controls;
using Localization=Rhino.UI.Localization;

namespace Rhino.UI.Internal.OptionsPages
{
  internal class GridAttributesOptionsPage : Panel, IOptionsPage
  {
    /// <summary>
    /// Live view model shared with the advanced section; the controls read and write it through
    /// data binding rather than by explicit copies.
    /// </summary>
    DisplayAttributesOptionsViewModel m_viewModel;

    DropDown grid_usage_dd;
    Rhino.UI.Controls.SettingsRow grid_usage_row;

    CheckBox show_grid_chk;
    Rhino.UI.Controls.SettingsRow show_grid_row;

    CheckBox show_grid_axes_chk;
    Rhino.UI.Controls.SettingsRow show_grid_axes_row;

    CheckBox show_world_axic_icon_chk;
    Rhino.UI.Controls.SettingsRow show_world_axis_icon_row;

    Rhino.UI.Controls.SettingsRow world_axes_icon_color_usage_row;
    DropDown world_axes_icon_color_usage_dd;

    Rhino.UI.Controls.SettingsRow world_axis_x_color_row;
    ColorDrawable world_axis_x_color;
    
    Rhino.UI.Controls.SettingsRow world_axis_y_color_row;
    ColorDrawable world_axis_y_color;

    Rhino.UI.Controls.SettingsRow world_axis_z_color_row;
    ColorDrawable world_axis_z_color;

    /// <summary>
    /// Passed both to the main section list and to the advanced section, so the two lists share one
    /// label column group.
    /// </summary>
    private readonly Rhino.UI.Controls.SettingsList.LabelColumnGroup m_column_group = new Rhino.UI.Controls.SettingsList.LabelColumnGroup();

    private Rhino.UI.Controls.EtoCollapsibleSectionHolder m_holder;
    private AdvancedGridSettingsSection m_advanced_grid_settings_section;
    private PageContentSection m_grid_section;

    /// <summary>
    /// Clone taken in the constructor before any edits; OnCancel writes it back to viewports.
    /// </summary>
    private DisplayAttributesOptionsViewModel RestoreViewModel; //For cancel or transparency

    // this is the display mode list item that this options page represents - all options pages are associated with a list item
    // but in the case of built-in modes like when these options are shown from a command with dialog-page type of 'None', it is null.
    private DisplayModeListItem m_list_item;

#region Interface Properties
    public string Name { get; set; }

    public DisplayAttributesOptionsViewModel ViewModel => m_viewModel;

    #endregion

    #region Public Methods

    /// <summary>
    /// The panel is created lazily through newPanelFunc; no list item is passed, so m_list_item
    /// stays null for pages built here.
    /// </summary>
    public static OptionsPageHost NewHost(uint doc_sn, DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
    {
      return new OptionsPageHost(
        OptionsDialogPage.PageType.Primary,
        Localization.LocalizeString("Grid", 3798),
        "Grid",
        Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg,
        showDefaultsButton: true, showApplyButton: false,
        newPanelFunc: host => new GridAttributesOptionsPage(host, vm, dmd),
        childPages: null);
    }

    public GridAttributesOptionsPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, DisplayModeDescription dmd, DisplayModeListItem item = null)
    {
      Host = host;
      DataContext = vm;

      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      // The clone is taken before controls are bound, so it holds the values the page opened with.
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();

      Name = "Grid";
      m_viewModel = vm;
      m_list_item = item;

      // Order matters: InitializeControls reads Host and m_viewModel, which are set above, and
      // InitializeLayout adds the controls it creates to rows.
      InitializeControls();
      InitializeLayout();
      RegisterControls();
      PopulateControls();
    }

    #endregion
    
    private void InitializeControls()
    {
      grid_usage_dd = new DropDown();
      grid_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.GridUsageDescriptions);
      grid_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SelectedGridUsageIndex);

      show_grid_chk = new CheckBox();
      show_grid_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShowGrid);

      show_grid_axes_chk = new CheckBox();
      show_grid_axes_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShowGridAxes);

      show_world_axic_icon_chk = new CheckBox();
      show_world_axic_icon_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShowWorldAxisIcon);

      world_axes_icon_color_usage_dd = new DropDown();
      world_axes_icon_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.WorldAxisIconColorUsageDescriptions);
      world_axes_icon_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SelectedWorldAxisIconColorUsageIndex);
      
      // Padding matches the row padding used by DisplayAttributesOptionsPage, so the color
      // swatches line up with the other rows.
      world_axis_x_color = new ColorDrawable("GridAxis_X_ColorEto")
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };

      world_axis_y_color = new ColorDrawable("GridAxis_Y_ColorEto")
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };

      world_axis_z_color = new ColorDrawable("GridAxis_Z_ColorEto")
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      
      world_axis_x_color.DrawOutline = true;
      world_axis_y_color.DrawOutline = true;
      world_axis_z_color.DrawOutline = true;
      
      world_axis_x_color.FullWidth = true;
      world_axis_y_color.FullWidth = true;
      world_axis_z_color.FullWidth = true;
      
      // The advanced section gets the same host, view model and column group, so its modified
      // state can affect this page's navigation styling.
      m_advanced_grid_settings_section = new AdvancedGridSettingsSection(Host, m_viewModel, m_column_group);
      m_holder = new Rhino.UI.Controls.EtoCollapsibleSectionHolder();
    }

    private void InitializeLayout()
    {
      var grid_section = DisplayAttributesOptionsPage.NewSectionList(m_column_group);

      // Row references are kept so EnableDisableControls can later set their Visible and Modified
      // flags.
      grid_usage_row = grid_section.AddRow(Localization.LocalizeString("Grid usage", 3799), grid_usage_dd);
      show_grid_row = grid_section.AddCheckBox(Localization.LocalizeString("Show grid",3800), show_grid_chk);
      show_grid_axes_row = grid_section.AddCheckBox(Localization.LocalizeString("Show grid axes", 3801), show_grid_axes_chk);
      show_world_axis_icon_row = grid_section.AddCheckBox(Localization.LocalizeString("Show world axis icon", 3802), show_world_axic_icon_chk);

      grid_section.AddHeader(Localization.LocalizeString("World Axes Settings", 3807));
      world_axes_icon_color_usage_row = grid_section.AddRow(Localization.LocalizeString("World axis icon color usage", 3803), world_axes_icon_color_usage_dd);
      world_axis_x_color_row = grid_section.AddRow(Localization.LocalizeString("X-axis color", 3804), world_axis_x_color);
      world_axis_y_color_row = grid_section.AddRow(Localization.LocalizeString("Y-axis color", 3805), world_axis_y_color);
      world_axis_z_color_row = grid_section.AddRow(Localization.LocalizeString("Z-axis color", 3806), world_axis_z_color);

      m_grid_section = new PageContentSection(new LocalizeStringPair("Grid Settings", Localization.LocalizeString("Grid Settings", 5115)), grid_section);
      m_holder.Add(m_grid_section);
      m_holder.Add(m_advanced_grid_settings_section);

      DisplayAttributesOptionsPage.MatchSectionsToPageBackground(m_holder, m_grid_section, m_advanced_grid_settings_section);

      Content = m_holder;

      // Subscribed after layout because the handler touches the rows; the direct call then sets
      // the initial visibility and modified flags.
      m_viewModel.PropertyChanged += ViewModelChanged;
      EnableDisableControls();
    }

    /// <summary>
    /// Only the "EnableDisableControls" property name triggers work here; ordinary value changes
    /// reach the controls through their bindings.
    /// </summary>
    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      // special case for when a user of this options page changes custom data - e.g. via a more prominent control (color button), and also wants to have the control in this this page registered with the CheckModified mechanism.
      if (e.PropertyName.Equals("EnableDisableControls"))
        EnableDisableControls();
    }

    #region Options Page API
    public bool CheckModified()
    {
      // Non built-in modes never report a modification, and the method returns before touching the
      // host's navigation styling.
      if(!m_viewModel.BuiltIn)
        return false;

      bool isModified = false;

      // CopyDisplayModeDescription is the reference copy; any of these five grid fields differing
      // from it counts as a change.
      if (m_viewModel.CopyDisplayModeDescription.SelectedGridUsageIndex != m_viewModel.SelectedGridUsageIndex
        || m_viewModel.CopyDisplayModeDescription.ShowGrid != m_viewModel.ShowGrid
        || m_viewModel.CopyDisplayModeDescription.ShowGridAxes != m_viewModel.ShowGridAxes
        || m_viewModel.CopyDisplayModeDescription.ShowWorldAxisIcon != m_viewModel.ShowWorldAxisIcon
        || m_viewModel.CopyDisplayModeDescription.SelectedWorldAxisIconColorUsageIndex != m_viewModel.SelectedWorldAxisIconColorUsageIndex)
          isModified = true;

      // The advanced section is consulted only when none of the five main fields differ.
      if (!isModified)
        isModified = m_advanced_grid_settings_section.CheckModified();

      if (Host != null)
      {
        // Styling also considers the advanced section's Modified property, but the return value
        // and the list item use only isModified.
        if (isModified || m_advanced_grid_settings_section.Modified)
        {
          // Dark mode uses the lighter RGB (72, 137, 255); otherwise it uses standard Blue.
          Host.NavigationTextColor = Rhino.Runtime.HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255)
            : System.Drawing.Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          // Color.Empty clears the custom navigation color.
          Host.NavigationTextColor = System.Drawing.Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }

      if (m_list_item != null)
        m_list_item.Modified = isModified;

      return isModified;
    }

    private void EnableDisableControls()
    {
      if(m_viewModel.BuiltIn)
      {
        // Per-row flags are set only for built-in modes; for other modes the rows keep whatever
        // flag they already had.
        grid_usage_row.Modified = !(m_viewModel.CopyDisplayModeDescription.SelectedGridUsageIndex == m_viewModel.SelectedGridUsageIndex);
        show_grid_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ShowGrid == m_viewModel.ShowGrid);
        show_grid_axes_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ShowGridAxes == m_viewModel.ShowGridAxes);
        show_world_axis_icon_row.Modified = !(m_viewModel.CopyDisplayModeDescription.ShowWorldAxisIcon == m_viewModel.ShowWorldAxisIcon);
        world_axes_icon_color_usage_row.Modified = !(m_viewModel.CopyDisplayModeDescription.SelectedWorldAxisIconColorUsageIndex == m_viewModel.SelectedWorldAxisIconColorUsageIndex);
      }

      // Controls for grid-usage normal ( == 1 ) only
      show_grid_row.Visible = m_viewModel.SelectedGridUsageIndex == 1;
      // Example: a grid usage index of 0 hides all three of these rows.
      show_grid_axes_row.Visible = m_viewModel.SelectedGridUsageIndex == 1;
      show_world_axis_icon_row.Visible = m_viewModel.SelectedGridUsageIndex == 1;

      // The three axis color rows show only when the color usage index is 2; indices 0 and 1 hide
      // them together.
      world_axis_x_color_row.Visible = m_viewModel.SelectedWorldAxisIconColorUsageIndex == 2;
      world_axis_y_color_row.Visible = m_viewModel.SelectedWorldAxisIconColorUsageIndex == 2;
      world_axis_z_color_row.Visible = m_viewModel.SelectedWorldAxisIconColorUsageIndex == 2;

      // Unlike CheckModified, this scans the flags set on the rows in Content instead of comparing
      // fields directly, then discards the result for non built-in modes.
      bool isModified = DisplayAttributesOptionsPage.ModifiedValues(Content);
      if (!m_viewModel.BuiltIn)
        isModified = false;

      if (Host != null)
      {
        if (isModified || m_advanced_grid_settings_section.Modified)
        {
          Host.NavigationTextColor = Rhino.Runtime.HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255)
            : System.Drawing.Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          Host.NavigationTextColor = System.Drawing.Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }

      if (m_list_item != null)
        m_list_item.Modified = isModified;
    }
    private void RegisterControls()
    {
      // Only sets the m_control_hook flag; the guard makes repeated calls no-ops.
      if (!m_control_hook)
      {
        m_control_hook = true;
      }
    }
    /// <summary>
    /// Mirrors RegisterControls by clearing the m_control_hook flag if it is set.
    /// </summary>
    private void UnRegisterControls()
    {
      if (m_control_hook)
      {
        m_control_hook = false;
      }
    }
    /// <summary>
    /// Runs from the constructor and again on each OnShowPage, so the view model refreshes its data
    /// every time the page is shown.
    /// </summary>
    private void PopulateControls()
    {
      ViewModel.DisplayData();
    }
    /// <summary>
    /// Set only in the constructor and may be null, which is why the styling code checks it before
    /// use.
    /// </summary>
    private OptionsPageHost Host { get; } = null;

    public string HelpUrl => "DocumentProperties/Display.htm";

    /// <summary>
    /// Refreshes both this page and the advanced section before the page is shown.
    /// </summary>
    public bool OnShowPage()
    {
      PopulateControls();
      m_advanced_grid_settings_section.OnShowPage();
      return true;
    }

    public bool OnHidePage()
    {
      return true;
    }

    private bool m_control_hook;
    /// <summary>
    /// do_not_write_data is cleared only for this call and set back to true, so the view model is
    /// left with the flag set after applying.
    /// </summary>
    public bool OnApply()
    {
      m_viewModel.do_not_write_data = false;
      // Passes false as the second argument, whereas OnCancel and OnDefaults pass true.
      m_viewModel.ModifyViewportProperties(null,false);
      m_viewModel.do_not_write_data = true;

      return true;
    }

    public void OnCancel()
    {
      // The snapshot is written back only on Windows; on other platforms OnCancel does nothing
      // here.
      if (ObjectProperties.HostUtilsRunningOn.Windows)
      {
        RestoreViewModel.do_not_write_data = false;
        RestoreViewModel.ModifyViewportProperties(null, true);
        RestoreViewModel.do_not_write_data = true;
      }
    }

    public void OnDefaults()
    {
      // Returns without changes when BuiltInDefaults is false.
      if(!m_viewModel.BuiltInDefaults)
        return;

      // The flag stays true while the five values are copied from CopyDisplayModeDescription and
      // the advanced section resets itself; it is then cleared and ModifyViewportProperties runs
      // once for all of them.
      m_viewModel.do_not_write_data = true;
      m_viewModel.SelectedGridUsageIndex = m_viewModel.CopyDisplayModeDescription.SelectedGridUsageIndex;
      m_viewModel.ShowGrid = m_viewModel.CopyDisplayModeDescription.ShowGrid;
      m_viewModel.ShowGridAxes = m_viewModel.CopyDisplayModeDescription.ShowGridAxes;
      m_viewModel.ShowWorldAxisIcon = m_viewModel.CopyDisplayModeDescription.ShowWorldAxisIcon;
      m_viewModel.SelectedWorldAxisIconColorUsageIndex = m_viewModel.CopyDisplayModeDescription.SelectedWorldAxisIconColorUsageIndex;

      m_advanced_grid_settings_section.OnDefaults();

      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null,true);
    }

    public void OnHelp()
    {
      // Opens a display mode options help topic, a different path from the one returned by
      // HelpUrl.
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }

    /// <summary>
    /// Running the page as a script does nothing and reports Result.Nothing.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      return Result.Nothing;
    }
    #endregion

  }
}
