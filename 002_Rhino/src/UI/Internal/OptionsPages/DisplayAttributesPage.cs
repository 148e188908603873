/*
 * Builds three collapsible sections for the display attributes options page: control points,
 * selection and dynamic display. Each section's controls bind to properties of one shared
 * DisplayAttributesOptionsViewModel through the data context, and each section keeps its
 * SettingsRow objects so it can show, hide or flag them later. Every section subscribes to the
 * view model's PropertyChanged and reacts only to the name "EnableDisableControls". It then
 * recomputes row visibility and, for built-in modes, marks each row whose value differs from
 * CopyDisplayModeDescription. SetDefaults copies values back from CopyDisplayModeDescription, and
 * CheckModified compares the same values to set the section's own Modified flag, which raises
 * PropertyChanged only when it flips.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Render;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.ComponentModel;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Section for control-polygon and control-point display settings, with a nested visibility group
  /// of four check boxes.
  /// </summary>
  class ControlPointsSection : EtoCollapsibleSection, INotifyPropertyChanged
  {
    /// <summary>
    /// Caption pair returned by Caption: an unlocalized English text plus its localized form.
    /// </summary>
    LocalizeStringPair m_caption;
    /// <summary>
    /// Shared view model: it is the binding source for every control, it raises the refresh event,
    /// and it holds the baseline values read through CopyDisplayModeDescription.
    /// </summary>
    DisplayAttributesOptionsViewModel m_view_model;

    public ControlPointsSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm)
      : this(host, vm, null)
    { }

    /// <summary>
    /// The row fields must all be assigned before EnableDisableControls runs at the end, because
    /// that method writes to them. columnGroup is null when the two-argument constructor is used
    /// and is passed unchanged to NewSectionList.
    /// </summary>
    public ControlPointsSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, SettingsList.LabelColumnGroup columnGroup)
    {
      m_view_model = vm;

      m_caption = new LocalizeStringPair("Control Points", Localization.LocalizeString("Control points", 3887));

      control_polygon_usage_dd = new DropDown();
      // The drop-down lists the usage descriptions, and the binding on the next line selects among
      // them by index. Index 1 is the one that shows the line-thickness row in
      // EnableDisableControls.
      control_polygon_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.ControlPolygonUsageDescriptions);
      control_polygon_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SelectedControlPolygonUsageIndex);

      // Thickness is limited to 0–100, and with zero decimal places it is edited as a whole
      // number.
      line_thickness_stepper = new NumericUpDownWithUnitParsing(true) { MinValue = 0.0, MaxValue = 100.0, DecimalPlaces = 0 };
      line_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.ControlPolygonWireThickness);

      control_polygon_color_mode_dd = new DropDown();
      control_polygon_color_mode_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.ControlPolygonColorModeDescriptions);
      control_polygon_color_mode_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.ControlPolygonColorModeIndex);

      // The swatch gets the page's standard top and bottom row padding so its row lines up with
      // the rows that hold drop-downs.
      control_polygon_color = new ColorDrawable("ControlPolygonColorEto", -1, -1);
      control_polygon_color.Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);
      control_polygon_color.DrawOutline = true;
      control_polygon_color.FullWidth = true;

      control_polygon_style_dd = new DropDown();
      control_polygon_style_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.ControlPointStyleDescriptions);
      control_polygon_style_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SelectedControlPointStyleIndex);

      weighted_point_style_dd = new DropDown();
      weighted_point_style_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.WeightedPointStyleDescriptions);
      weighted_point_style_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.WeightedPointStyleIndex);

      // Point size uses a narrower range, 0–10, also shown as whole numbers.
      point_size_stepper = new NumericUpDownWithUnitParsing(true) { MinValue = 0.0, MaxValue = 10.0, DecimalPlaces = 0 };
      point_size_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.ControlPointSize);

      hide_control_points_chk = new CheckBox();
      hide_control_points_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.HideControlPoints);

      hide_objects_chk = new CheckBox();
      hide_objects_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.HideObjects);

      hide_control_polygon_chk = new CheckBox();
      hide_control_polygon_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.HideControlPolygon);

      highlight_control_polygon_chk = new CheckBox();
      highlight_control_polygon_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.HighlightControlPolygon);

      // Each AddRow or AddCheckBox call returns the SettingsRow that EnableDisableControls later
      // flags as modified or hides, so the returned rows are kept in fields.
      var control_points_list = DisplayAttributesOptionsPage.NewSectionList(columnGroup);

      control_polygon_row = control_points_list.AddRow(Localization.LocalizeString("Control polygon usage", 3888), control_polygon_usage_dd);
      line_thickness_row = control_points_list.AddRow(Localization.LocalizeString("Line thickness", 3889), line_thickness_stepper);
      control_polygon_color_mode_row = control_points_list.AddRow(Localization.LocalizeString("Control polygon color", 3890), control_polygon_color_mode_dd);
      control_polygon_color_row = control_points_list.AddRow(Localization.LocalizeString("Polygon color", 3891), control_polygon_color);
      control_polygon_style_row = control_points_list.AddRow(Localization.LocalizeString("Control point style", 3892), control_polygon_style_dd);
      weighted_point_style_row = control_points_list.AddRow(Localization.LocalizeString("Weighted control point style", 5520), weighted_point_style_dd);
      point_size_row = control_points_list.AddRow(Localization.LocalizeString("Control point size", 3893), point_size_stepper);

      // The header separates the four visibility check boxes from the value rows above it. It is
      // added between them, so it appears in that position in the list.
      control_points_list.AddHeader(Localization.LocalizeString("Visibility", 3898));

      hide_control_points_row = control_points_list.AddCheckBox(Localization.LocalizeString("Hide control points", 3894), hide_control_points_chk);
      hide_objects_row = control_points_list.AddCheckBox(Localization.LocalizeString("Hide objects", 3895), hide_objects_chk);
      hide_control_polygon_row = control_points_list.AddCheckBox(Localization.LocalizeString("Hide control polygon", 3896), hide_control_polygon_chk);
      highlight_control_polygon_row = control_points_list.AddCheckBox(Localization.LocalizeString("Highlight control polygon", 3897), highlight_control_polygon_chk);

      Content = control_points_list;

      // From here on, any "EnableDisableControls" notification from the view model refreshes this
      // section.
      vm.PropertyChanged += ViewModelChanged;
      // Sets the initial row flags and visibility once, because nothing is raised at construction
      // time.
      EnableDisableControls();
    }

    /// <summary>
    /// Any other property name is ignored, so editing a bound value refreshes rows only when the
    /// view model also raises "EnableDisableControls".
    /// </summary>
    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("EnableDisableControls"))
        EnableDisableControls();
    }

    /// <summary>
    /// Restores all eleven settings shown in this section by assigning each one from
    /// CopyDisplayModeDescription through the view-model setters. The view model therefore sees
    /// these as ordinary edits, and the bound controls follow.
    /// </summary>
    public void SetDefaults()
    {
      m_view_model.SelectedControlPolygonUsageIndex = m_view_model.CopyDisplayModeDescription.SelectedControlPolygonUsageIndex;
      m_view_model.ControlPolygonWireThickness = m_view_model.CopyDisplayModeDescription.ControlPolygonWireThickness;
      m_view_model.ControlPolygonColorModeIndex = m_view_model.CopyDisplayModeDescription.ControlPolygonColorModeIndex;
      m_view_model.ControlPolygonColorEto = m_view_model.CopyDisplayModeDescription.ControlPolygonColorEto;
      m_view_model.SelectedControlPointStyleIndex = m_view_model.CopyDisplayModeDescription.SelectedControlPointStyleIndex;
      m_view_model.WeightedPointStyleIndex = m_view_model.CopyDisplayModeDescription.WeightedPointStyleIndex;
      m_view_model.ControlPointSize = m_view_model.CopyDisplayModeDescription.ControlPointSize;
      m_view_model.HideControlPoints = m_view_model.CopyDisplayModeDescription.HideControlPoints;
      m_view_model.HideObjects = m_view_model.CopyDisplayModeDescription.HideObjects;
      m_view_model.HideControlPolygon = m_view_model.CopyDisplayModeDescription.HideControlPolygon;
      m_view_model.HighlightControlPolygon = m_view_model.CopyDisplayModeDescription.HighlightControlPolygon;
    }

    /// <summary>
    /// For a mode that is not built in, this returns false right away and leaves Modified
    /// unchanged. Otherwise it reports true if any one of the eleven values differs from the
    /// baseline. For example, a baseline thickness of 1 against a current value of 3 is enough.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_view_model.BuiltIn)
        return false;

      bool modified = false;
      if (m_view_model.CopyDisplayModeDescription.SelectedControlPolygonUsageIndex != m_view_model.SelectedControlPolygonUsageIndex ||
          m_view_model.CopyDisplayModeDescription.ControlPolygonWireThickness != m_view_model.ControlPolygonWireThickness ||
          m_view_model.CopyDisplayModeDescription.ControlPolygonColorModeIndex != m_view_model.ControlPolygonColorModeIndex ||
          m_view_model.CopyDisplayModeDescription.ControlPolygonColorEto != m_view_model.ControlPolygonColorEto ||
          m_view_model.CopyDisplayModeDescription.SelectedControlPointStyleIndex != m_view_model.SelectedControlPointStyleIndex ||
          m_view_model.CopyDisplayModeDescription.WeightedPointStyleIndex != m_view_model.WeightedPointStyleIndex ||
          m_view_model.CopyDisplayModeDescription.ControlPointSize != m_view_model.ControlPointSize ||
          m_view_model.CopyDisplayModeDescription.HideControlPoints != m_view_model.HideControlPoints ||
          m_view_model.CopyDisplayModeDescription.HideObjects != m_view_model.HideObjects ||
          m_view_model.CopyDisplayModeDescription.HideControlPolygon != m_view_model.HideControlPolygon ||
          m_view_model.CopyDisplayModeDescription.HighlightControlPolygon != m_view_model.HighlightControlPolygon)
      {
        modified = true;
      }
      // Setting the property, not the field, lets listeners hear about the change. No event fires
      // when the result matches the previous state.
      Modified = modified;
      return modified;
    }

    bool m_modified = false;
    /// <summary>
    /// The setter compares before storing, so assigning the same value twice raises PropertyChanged
    /// only once.
    /// </summary>
    public bool Modified { get
      {
        return m_modified;
      }
      set
      {
        if (value != m_modified)
        {
          m_modified = value;
          if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs("Modified"));
        }
      }
      }
    /// <summary>
    /// Raised only by the Modified setter, with the name "Modified".
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The per-row modified marks are set only for built-in modes. Visibility is applied for every
    /// mode. For modes that are not built in, the row marks and the section's Modified are left as
    /// they were.
    /// </summary>
    private void EnableDisableControls()
    {
      if(m_view_model.BuiltIn)
      {
        control_polygon_row.Modified = m_view_model.CopyDisplayModeDescription.SelectedControlPolygonUsageIndex != m_view_model.SelectedControlPolygonUsageIndex;
        line_thickness_row.Modified = m_view_model.CopyDisplayModeDescription.ControlPolygonWireThickness != m_view_model.ControlPolygonWireThickness;
        control_polygon_color_mode_row.Modified = m_view_model.CopyDisplayModeDescription.ControlPolygonColorModeIndex != m_view_model.ControlPolygonColorModeIndex;
        control_polygon_color_row.Modified = m_view_model.CopyDisplayModeDescription.ControlPolygonColorEto != m_view_model.ControlPolygonColorEto;
        control_polygon_style_row.Modified = m_view_model.CopyDisplayModeDescription.SelectedControlPointStyleIndex != m_view_model.SelectedControlPointStyleIndex;
        weighted_point_style_row.Modified = m_view_model.CopyDisplayModeDescription.WeightedPointStyleIndex != m_view_model.WeightedPointStyleIndex;
        point_size_row.Modified = m_view_model.CopyDisplayModeDescription.ControlPointSize != m_view_model.ControlPointSize;
        hide_control_points_row.Modified = m_view_model.CopyDisplayModeDescription.HideControlPoints != m_view_model.HideControlPoints;
        hide_objects_row.Modified = m_view_model.CopyDisplayModeDescription.HideObjects != m_view_model.HideObjects;
        hide_control_polygon_row.Modified = m_view_model.CopyDisplayModeDescription.HideControlPolygon != m_view_model.HideControlPolygon;
        highlight_control_polygon_row.Modified = m_view_model.CopyDisplayModeDescription.HighlightControlPolygon != m_view_model.HighlightControlPolygon;
      }

      // Each row is visible only when its controlling drop-down is at index 1. For example, a
      // usage index of 0 or 2 hides the thickness row, and a color-mode index other than 1 hides
      // the polygon-color row.
      line_thickness_row.Visible = m_view_model.SelectedControlPolygonUsageIndex == 1;
      control_polygon_color_row.Visible = m_view_model.ControlPolygonColorModeIndex == 1;

      // Here the section flag comes from the page's ModifiedValues helper applied to Content, not
      // from the field comparison in CheckModified. It runs after the row marks above are updated.
      if (m_view_model.BuiltIn)
        Modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
    }

    public override LocalizeStringPair Caption
    {
      get { return m_caption; }
    }

    /// <summary>
    /// Reports the current height of the settings list, so the value follows its layout.
    /// </summary>
    public override int SectionHeight
    {
      get { return Content.Height; }
    }

    /// <summary>
    /// This section is always shown, whatever the mode or values.
    /// </summary>
    public override bool Hidden
    {
      get { return false; }
    }

    #region Controls

    /// <summary>
    /// Each editable setting is stored as its editor followed by the SettingsRow returned when it
    /// was added. The visibility check boxes and their rows are listed as two groups.
    /// </summary>
    DropDown control_polygon_usage_dd;
    SettingsRow control_polygon_row;
    NumericUpDownWithUnitParsing line_thickness_stepper;
    SettingsRow line_thickness_row;
    DropDown control_polygon_color_mode_dd;
    SettingsRow control_polygon_color_mode_row;
    ColorDrawable control_polygon_color;
    SettingsRow control_polygon_color_row;
    DropDown control_polygon_style_dd;
    SettingsRow control_polygon_style_row;
    DropDown weighted_point_style_dd;
    SettingsRow weighted_point_style_row;
    NumericUpDownWithUnitParsing point_size_stepper;
    SettingsRow point_size_row;
    CheckBox hide_control_points_chk;
    CheckBox hide_objects_chk;
    CheckBox hide_control_polygon_chk;
    CheckBox highlight_control_polygon_chk;
    SettingsRow hide_control_points_row;
    SettingsRow hide_objects_row;
    SettingsRow hide_control_polygon_row;
    SettingsRow highlight_control_polygon_row;

    #endregion Controls
  }

  /// <summary>
  /// Section for the two shade-highlight options applied to selected surfaces and meshes. It
  /// follows the same binding, refresh and modified-tracking pattern as ControlPointsSection.
  /// </summary>
  class SelectionSection : EtoCollapsibleSection, INotifyPropertyChanged
  {
    LocalizeStringPair m_caption;
    DisplayAttributesOptionsViewModel m_view_model;

    public SelectionSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm)
      : this(host, vm, null)
    { }

    /// <summary>
    /// The row fields are filled before the final EnableDisableControls call, which reads them. A
    /// null columnGroup comes from the two-argument overload.
    /// </summary>
    public SelectionSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, SettingsList.LabelColumnGroup columnGroup)
    {
      m_view_model = vm;

      m_caption = new LocalizeStringPair("Selection", Localization.LocalizeString("Selection", 3899));

      highlight_surfaces_chk = new CheckBox();
      highlight_surfaces_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.HighlightSurfaces);

      highlight_meshes_chk = new CheckBox();
      highlight_meshes_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.HighlightMeshes);

      // The optional column group is passed on exactly as for the other sections.
      var list = DisplayAttributesOptionsPage.NewSectionList(columnGroup);

      // The two returned rows are kept so their modified marks can be refreshed.
      highlight_surfaces_row = list.AddCheckBox(Localization.LocalizeString("Shade-highlight selected surfaces and polysurfaces", 3900), highlight_surfaces_chk);
      highlight_meshes_row = list.AddCheckBox(Localization.LocalizeString("Shade-highlight selected meshes", 3901), highlight_meshes_chk);

      Content = list;

      vm.PropertyChanged += ViewModelChanged;
      EnableDisableControls();
    }

    /// <summary>
    /// Only the "EnableDisableControls" notification triggers a refresh. Other property names do
    /// nothing here.
    /// </summary>
    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("EnableDisableControls"))
        EnableDisableControls();
    }

    /// <summary>
    /// Copies both highlight flags back from CopyDisplayModeDescription through the view-model
    /// setters.
    /// </summary>
    public void SetDefaults()
    {
      m_view_model.HighlightSurfaces = m_view_model.CopyDisplayModeDescription.HighlightSurfaces;
      m_view_model.HighlightMeshes = m_view_model.CopyDisplayModeDescription.HighlightMeshes;
    }

    /// <summary>
    /// Returns false without touching Modified for modes that are not built in. Otherwise it is
    /// true when either flag differs from the baseline.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_view_model.BuiltIn)
        return false;

      bool modified = false;
      if (m_view_model.CopyDisplayModeDescription.HighlightSurfaces != m_view_model.HighlightSurfaces ||
          m_view_model.CopyDisplayModeDescription.HighlightMeshes != m_view_model.HighlightMeshes)
      {
        modified = true;
      }
      Modified = modified;
      return modified;
    }

    bool m_modified = false;
    /// <summary>
    /// Raises PropertyChanged("Modified") only when the stored value actually changes.
    /// </summary>
    public bool Modified
    {
      get
      {
        return m_modified;
      }
      set
      {
        if (value != m_modified)
        {
          m_modified = value;
          if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs("Modified"));
        }
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// No row here depends on another setting, so unlike the other two sections there is no
    /// visibility step. Only built-in modes get row marks and a section flag.
    /// </summary>
    private void EnableDisableControls()
    {
      if(m_view_model.BuiltIn)
      {
        highlight_surfaces_row.Modified = m_view_model.CopyDisplayModeDescription.HighlightSurfaces != m_view_model.HighlightSurfaces;
        highlight_meshes_row.Modified = m_view_model.CopyDisplayModeDescription.HighlightMeshes != m_view_model.HighlightMeshes;
      }

      // Derives the section flag from the rows in Content after their marks have been set just
      // above.
      if (m_view_model.BuiltIn)
        Modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
    }

    public override LocalizeStringPair Caption
    {
      get { return m_caption; }
    }

    public override int SectionHeight
    {
      // Follows the current height of the settings list.
      get { return Content.Height; }
    }

    public override bool Hidden
    {
      // The section is never hidden.
      get { return false; }
    }

    #region Controls

    /// <summary>
    /// The check boxes come first, then the rows returned for them, in the same order.
    /// </summary>
    CheckBox highlight_surfaces_chk;
    CheckBox highlight_meshes_chk;
    SettingsRow highlight_surfaces_row;
    SettingsRow highlight_meshes_row;

    #endregion
  }

  /// <summary>
  /// Section for how the display behaves during dynamic redraws: a usage choice, plus an appearance
  /// choice that is shown only for one usage value.
  /// </summary>
  class DynamicDisplaySection : EtoCollapsibleSection, INotifyPropertyChanged
  {
    LocalizeStringPair m_caption;
    DisplayAttributesOptionsViewModel m_view_model;

    public DynamicDisplaySection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm)
      : this(host, vm, null)
    { }

    /// <summary>
    /// Both row fields are assigned before EnableDisableControls runs. columnGroup may be null when
    /// the shorter constructor is used.
    /// </summary>
    public DynamicDisplaySection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, SettingsList.LabelColumnGroup columnGroup)
    {
      m_view_model = vm;

      m_caption = new LocalizeStringPair("Dynamic dislpay", Localization.LocalizeString("Dynamic display", 3902));

      dynamic_display_usage_dd = new DropDown();
      dynamic_display_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.DynamicDisplayUsageDescriptions);
      dynamic_display_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.DynamicDisplayUsageIndex);

      dynamic_appearance_dd = new DropDown();
      dynamic_appearance_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.DynamicAppearanceDescriptions);
      // The appearance index property is spelled DynamicappearanceIndex, and SetDefaults and the
      // comparisons use that same name.
      dynamic_appearance_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.DynamicappearanceIndex);

      // The list is built with the optional column group passed straight through.
      var list = DisplayAttributesOptionsPage.NewSectionList(columnGroup);

      dynamic_display_row = list.AddRow(Localization.LocalizeString("Dynamic display usage", 3903), dynamic_display_usage_dd);
      dynamic_appearance_row = list.AddRow(Localization.LocalizeString("Dynamic appearance", 3904), dynamic_appearance_dd);

      Content = list;

      // Subscribes to the view model's notifications, then computes the initial visibility and
      // marks once.
      vm.PropertyChanged += ViewModelChanged;
      EnableDisableControls();
    }

    /// <summary>
    /// Reacts only to the "EnableDisableControls" notification name.
    /// </summary>
    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("EnableDisableControls"))
        EnableDisableControls();
    }

    /// <summary>
    /// Copies both index values back from CopyDisplayModeDescription through the view-model
    /// setters.
    /// </summary>
    public void SetDefaults()
    {
      m_view_model.DynamicDisplayUsageIndex = m_view_model.CopyDisplayModeDescription.DynamicDisplayUsageIndex;
      m_view_model.DynamicappearanceIndex = m_view_model.CopyDisplayModeDescription.DynamicappearanceIndex;
    }

    /// <summary>
    /// Returns false early for modes that are not built in. Otherwise it is true when either index
    /// differs from its baseline, and the result is stored through Modified.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_view_model.BuiltIn)
        return false;

      bool modified = false;
      if (m_view_model.CopyDisplayModeDescription.DynamicDisplayUsageIndex != m_view_model.DynamicDisplayUsageIndex ||
          m_view_model.CopyDisplayModeDescription.DynamicappearanceIndex != m_view_model.DynamicappearanceIndex)
      {
        modified = true;
      }

      Modified = modified;
      return modified;
    }

    bool m_modified = false;
    /// <summary>
    /// The setter raises PropertyChanged("Modified") only on an actual change of value.
    /// </summary>
    public bool Modified
    {
      get
      {
        return m_modified;
      }
      set
      {
        if (value != m_modified)
        {
          m_modified = value;
          if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs("Modified"));
        }
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Row marks and the section flag apply only to built-in modes, while the appearance row's
    /// visibility is always recomputed.
    /// </summary>
    private void EnableDisableControls()
    {
      if(m_view_model.BuiltIn)
      {
        dynamic_display_row.Modified = m_view_model.CopyDisplayModeDescription.DynamicDisplayUsageIndex != m_view_model.DynamicDisplayUsageIndex;
        dynamic_appearance_row.Modified = m_view_model.CopyDisplayModeDescription.DynamicappearanceIndex != m_view_model.DynamicappearanceIndex;
      }

      // For example, a usage index of 1 shows the appearance row, and 0 or any other index hides
      // it. The stored appearance index is kept either way.
      dynamic_appearance_row.Visible = m_view_model.DynamicDisplayUsageIndex == 1;

      // The section flag is recomputed from Content after the row marks are updated.
      if (m_view_model.BuiltIn)
        Modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
    }

    public override LocalizeStringPair Caption
    {
      get { return m_caption; }
    }

    public override int SectionHeight
    {
      // Reports the settings list's current height.
      get { return Content.Height; }
    }

    public override bool Hidden
    {
      // The section is always shown.
      get { return false; }
    }

    #region Controls

    /// <summary>
    /// Each drop-down is followed by the row returned when it was added.
    /// </summary>
    DropDown dynamic_display_usage_dd;
    SettingsRow dynamic_display_row;
    DropDown dynamic_appearance_dd;
    SettingsRow dynamic_appearance_row;

    #endregion
  }
}
