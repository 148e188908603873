/*
 * Edits a display mode's grid and axis settings in a collapsible options section, binding each
 * control two-way to a DisplayAttributesOptionsViewModel. The constructor builds and binds the
 * controls, lays them out as labelled rows, then listens to the view model's PropertyChanged. When
 * the view model raises "EnableDisableControls", the section recomputes which rows are visible and
 * which rows are marked modified. Modified state comes from comparing the view model's live values
 * with its CopyDisplayModeDescription counterparts. That comparison, and the copying back in
 * OnDefaults, happen only when the view model's BuiltIn or BuiltInDefaults flag is set.
 */
using Eto.Forms;
using Rhino.Display;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using System.Collections.Generic;
namespace Rhino.UI.Internal.OptionsPages
{
  class AdvancedGridSettingsSection : EtoCollapsibleSection, System.ComponentModel.INotifyPropertyChanged
  {
    readonly LocalizeStringPair m_caption;
    /// <summary>
    /// Shared with the data bindings through DataContext, and also read directly by the comparison
    /// and reset methods below.
    /// </summary>
    readonly DisplayAttributesOptionsViewModel m_view_model;
    readonly CheckBox show_Z_axis_chk;
    /// <summary>
    /// Each control keeps its SettingsRow so EnableDisableControls can later toggle the row's
    /// Visible and Modified flags as a unit.
    /// </summary>
    readonly SettingsRow show_Z_axis_row;
    readonly NumericUpDownWithUnitParsing axes_size_stepper;
    readonly SettingsRow axes_size_row;
    readonly DropDown grid_appearance_dd;
    readonly SettingsRow grid_appearance_row;
    readonly DropDown grid_plane_usage_dd;
    readonly SettingsRow grid_plane_usage_row;
    readonly NumericUpDownWithUnitParsing grid_transparency_stepper;
    readonly SettingsRow grid_transparency_row;
    readonly NumericUpDownWithUnitParsing grid_fade_stepper;
    readonly SettingsRow grid_fade_row;
    readonly ColorDrawable grid_plane_color;
    readonly SettingsRow grid_plane_color_row;
    readonly NumericUpDownWithUnitParsing grid_plane_transparency_stepper;
    readonly SettingsRow grid_plane_transparency_row;
    readonly DropDown grid_plane_visibility_dd;
    readonly SettingsRow grid_plane_visibility_row;

    /// <summary>
    /// Backing field for Modified; it changes only through the property so listeners are notified.
    /// </summary>
    bool m_modified;
    public bool Modified
    {
      get { return m_modified; }
      set
      {
        // The guard stops repeat notifications, so setting false when the value is already false
        // raises no PropertyChanged event.
        if (value != m_modified)
        {
          m_modified = value;
          PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Modified"));
        }
      }
    }
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    public override LocalizeStringPair Caption => m_caption;
    public override int SectionHeight => Content.Height;
    public override bool Hidden => false;
    /// <summary>
    /// Passes a null column group on to DisplayAttributesOptionsPage.NewSectionList.
    /// </summary>
    public AdvancedGridSettingsSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm) : this(host, vm,null)
    { }
    public AdvancedGridSettingsSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, SettingsList.LabelColumnGroup columnGroup)
    {
      // DataContext is assigned before any BindDataContext call, so each binding lambda resolves
      // against this view model.
      DataContext = vm;
      m_view_model = vm;

      m_caption = new LocalizeStringPair("Advanced Grid Settings", Localization.LocalizeString("Advanced Grid Settings", 3808));

      show_Z_axis_chk = new CheckBox();
      show_Z_axis_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShowZAxis, DualBindingMode.TwoWay);

      // The percentage steppers accept whole numbers from 0 to 100; the fade stepper below stops
      // at 99 instead.
      axes_size_stepper = new NumericUpDownWithUnitParsing(true);
      axes_size_stepper.DecimalPlaces = 0;
      axes_size_stepper.MinValue = 0;
      axes_size_stepper.MaxValue = 100;
      axes_size_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.AxesSizePercentage, DualBindingMode.TwoWay);

      grid_appearance_dd = new DropDown();
      // Each drop-down binds its item list and its selected index separately, and the index
      // selects into the bound description list.
      grid_appearance_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.GridAppearanceDescriptions, DualBindingMode.TwoWay);
      grid_appearance_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SelectedGridAppearanceIndex, DualBindingMode.TwoWay);


      grid_plane_usage_dd = new DropDown();
      grid_plane_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.GridPlaneUsageDescriptions, DualBindingMode.TwoWay);
      grid_plane_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SelectedGridPlaneUsageIndex, DualBindingMode.TwoWay);

      grid_transparency_stepper = new NumericUpDownWithUnitParsing(true);
      grid_transparency_stepper.DecimalPlaces = 0;
      grid_transparency_stepper.MinValue = 0;
      grid_transparency_stepper.MaxValue = 100;
      grid_transparency_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.GridTransparency, DualBindingMode.TwoWay);

      grid_fade_stepper = new NumericUpDownWithUnitParsing(true);
      grid_fade_stepper.DecimalPlaces = 0;
      grid_fade_stepper.MinValue = 0;
      grid_fade_stepper.MaxValue = 99;
      grid_fade_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.GridFadePercent, DualBindingMode.TwoWay);

      // Unlike the other controls, the colour swatch gets no BindDataContext call here; it
      // receives only the "PlaneColorEto" name string.
      grid_plane_color = new ColorDrawable("PlaneColorEto");
      grid_plane_color.Padding = new Eto.Drawing.Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);
      grid_plane_color.DrawOutline = true;
      grid_plane_color.FullWidth = true;

      grid_plane_transparency_stepper = new NumericUpDownWithUnitParsing(true);
      grid_plane_transparency_stepper.DecimalPlaces = 0;
      grid_plane_transparency_stepper.MinValue = 0;
      grid_plane_transparency_stepper.MaxValue = 100;
      grid_plane_transparency_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.GridPlaneTransparency, DualBindingMode.TwoWay);

      grid_plane_visibility_dd = new DropDown();
      grid_plane_visibility_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.GridplaneVisibilityDescriptions, DualBindingMode.TwoWay);
      grid_plane_visibility_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SelectedGridPlaneVisibilityIndex, DualBindingMode.TwoWay);

      // Rows appear in the order they are added, so the usage drop-down is shown after the
      // transparency and fade rows, not next to its appearance drop-down.
      var section = DisplayAttributesOptionsPage.NewSectionList(columnGroup);

      show_Z_axis_row = section.AddCheckBox(Localization.LocalizeString("Show Z-axis", 3809), show_Z_axis_chk);
      axes_size_row = section.AddRow(Localization.LocalizeString("Axes size (grid extent %)", 3810), axes_size_stepper);
      grid_appearance_row = section.AddRow(Localization.LocalizeString("Grid appearance", 3811), grid_appearance_dd);
      grid_transparency_row = section.AddRow(Localization.LocalizeString("Transparency%", 3813), grid_transparency_stepper);
      grid_fade_row = section.AddRow(Localization.LocalizeString("Fade range (grid extent %)", 5401), grid_fade_stepper);
      grid_plane_usage_row = section.AddRow(Localization.LocalizeString("Grid plane usage", 3812), grid_plane_usage_dd);
      grid_plane_color_row = section.AddRow(Localization.LocalizeString("Plane color", 3814), grid_plane_color);
      grid_plane_transparency_row = section.AddRow(Localization.LocalizeString("Plane transparency %", 3815), grid_plane_transparency_stepper);
      grid_plane_visibility_row = section.AddRow(Localization.LocalizeString("Plane visibility", 3816), grid_plane_visibility_dd);

      // Content must be set before EnableDisableControls runs, because that method reads the rows
      // back out of Content through ModifiedValues.
      Content = section;
      vm.PropertyChanged += ViewModelChanged;
      // The initial call sets row visibility for whatever indices the view model already holds,
      // before any change notification arrives.
      EnableDisableControls();
    }

    private void ViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Only this notification name triggers a refresh, and any other property name is ignored.
      if (e.PropertyName.Equals("EnableDisableControls"))
      {
        EnableDisableControls();
      }
    }

    public bool CheckModified()
    {
      // For a non-built-in mode this returns false and leaves the Modified property untouched.
      if (!m_view_model.BuiltIn)
        return false;

      // Each differing property sets the flag, so a single difference is enough. For example, if
      // only GridFadePercent differs, the result is true.
      bool modified = false;

      if (m_view_model.CopyDisplayModeDescription.ShowZAxis != m_view_model.ShowZAxis)
        modified = true;
      if (m_view_model.CopyDisplayModeDescription.AxesSizePercentage != m_view_model.AxesSizePercentage)
        modified = true;
      if (m_view_model.CopyDisplayModeDescription.SelectedGridAppearanceIndex != m_view_model.SelectedGridAppearanceIndex)
        modified = true;
      if (m_view_model.CopyDisplayModeDescription.SelectedGridPlaneUsageIndex != m_view_model.SelectedGridPlaneUsageIndex)
        modified = true;
      if (m_view_model.CopyDisplayModeDescription.GridTransparency != m_view_model.GridTransparency)
        modified = true;
      if (m_view_model.CopyDisplayModeDescription.GridFadePercent != m_view_model.GridFadePercent)
        modified = true;
      if (m_view_model.CopyDisplayModeDescription.PlaneColorEto != m_view_model.PlaneColorEto)
        modified = true;
      if (m_view_model.CopyDisplayModeDescription.GridPlaneTransparency != m_view_model.GridPlaneTransparency)
        modified = true;
      if (m_view_model.CopyDisplayModeDescription.SelectedGridPlaneVisibilityIndex != m_view_model.SelectedGridPlaneVisibilityIndex)
        modified = true;

      Modified = modified;

      return modified;
    }
    
    private void EnableDisableControls()
    {
      // Per-row modified markers are refreshed only for built-in modes, and each row's marker is
      // set from its own property comparison.
      if( m_view_model.BuiltIn )
      {
        show_Z_axis_row.Modified = m_view_model.CopyDisplayModeDescription.ShowZAxis != m_view_model.ShowZAxis;
        axes_size_row.Modified = m_view_model.CopyDisplayModeDescription.AxesSizePercentage != m_view_model.AxesSizePercentage;

        grid_appearance_row.Modified = m_view_model.CopyDisplayModeDescription.SelectedGridAppearanceIndex != m_view_model.SelectedGridAppearanceIndex;
        grid_plane_usage_row.Modified = m_view_model.CopyDisplayModeDescription.SelectedGridPlaneUsageIndex != m_view_model.SelectedGridPlaneUsageIndex;

        grid_transparency_row.Modified = m_view_model.CopyDisplayModeDescription.GridTransparency != m_view_model.GridTransparency;
        grid_fade_row.Modified = m_view_model.CopyDisplayModeDescription.GridFadePercent != m_view_model.GridFadePercent;

        grid_plane_color_row.Modified = m_view_model.CopyDisplayModeDescription.PlaneColorEto != m_view_model.PlaneColorEto;

        grid_plane_transparency_row.Modified = m_view_model.CopyDisplayModeDescription.GridPlaneTransparency != m_view_model.GridPlaneTransparency;

        grid_plane_visibility_row.Modified = m_view_model.CopyDisplayModeDescription.SelectedGridPlaneVisibilityIndex != m_view_model.SelectedGridPlaneVisibilityIndex;
      }

      // Appearance indices 2 and 3 show the transparency row and index 4 shows the fade row. For
      // example, index 0 hides both rows.
      grid_transparency_row.Visible = (m_view_model.SelectedGridAppearanceIndex == 2 || m_view_model.SelectedGridAppearanceIndex == 3);
      grid_fade_row.Visible = (m_view_model.SelectedGridAppearanceIndex == 4);

      // All three plane rows are shown together only when the plane usage index is 1, and are
      // hidden for any other index.
      grid_plane_color_row.Visible = m_view_model.SelectedGridPlaneUsageIndex == 1;
      grid_plane_transparency_row.Visible = m_view_model.SelectedGridPlaneUsageIndex == 1;
      grid_plane_visibility_row.Visible = m_view_model.SelectedGridPlaneUsageIndex == 1;

      // Non-built-in modes always report unmodified, whatever the individual rows hold.
      if (!m_view_model.BuiltIn)
      {
        Modified = false;
        return;
      }

      // For built-in modes the section's flag is derived from the rows inside Content rather than
      // recomputed property by property.
      Modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
    }

    private void PopulateControls()
    {
      // The view model is asked to display its data, and the bound controls take their values from
      // it.
      m_view_model.DisplayData();
    }

    /// <summary>
    /// This always returns true after the view model has been refreshed.
    /// </summary>
    public bool OnShowPage()
    {
      PopulateControls();
      return true;
    }

    /// <summary>
    /// Resetting happens only when BuiltInDefaults is set, and otherwise this returns without
    /// changes.
    /// </summary>
    public void OnDefaults()
    {
      if (!m_view_model.BuiltInDefaults)
        return;
      // Each live property is overwritten with its CopyDisplayModeDescription value. Provided the
      // setters keep what they are given, a later CheckModified then finds no differences and
      // returns false.
      m_view_model.ShowZAxis = m_view_model.CopyDisplayModeDescription.ShowZAxis;
      m_view_model.AxesSizePercentage = m_view_model.CopyDisplayModeDescription.AxesSizePercentage;
      m_view_model.SelectedGridAppearanceIndex = m_view_model.CopyDisplayModeDescription.SelectedGridAppearanceIndex;
      m_view_model.SelectedGridPlaneUsageIndex = m_view_model.CopyDisplayModeDescription.SelectedGridPlaneUsageIndex;
      m_view_model.GridTransparency = m_view_model.CopyDisplayModeDescription.GridTransparency;
      m_view_model.GridFadePercent = m_view_model.CopyDisplayModeDescription.GridFadePercent;
      m_view_model.PlaneColorEto = m_view_model.CopyDisplayModeDescription.PlaneColorEto;
      m_view_model.GridPlaneTransparency = m_view_model.CopyDisplayModeDescription.GridPlaneTransparency;
      m_view_model.SelectedGridPlaneVisibilityIndex = m_view_model.CopyDisplayModeDescription.SelectedGridPlaneVisibilityIndex;
    }
  }
}
