/*
 * Builds the SubD section of a display-mode options page, where each dropdown, color swatch,
 * stepper and checkbox is bound to one DisplayAttributesOptionsViewModel property through Eto data
 * binding. The constructor clones the view model as a restore snapshot, then creates the controls,
 * places them in a scrollable section list under four headers (smooth wire, crease, boundary edge,
 * symmetry), and asks the view model to display its data. When the view model raises
 * PropertyChanged with the name "EnableDisableControls", the page recomputes which rows are
 * visible. For built-in modes it also compares each value with CopyDisplayModeDescription, marks
 * changed rows and highlights the navigation entry. OnApply and OnCancel write through
 * ModifyViewportProperties, briefly clearing do_not_write_data; OnDefaults copies every value back
 * from CopyDisplayModeDescription before writing.
 */
using Rhino.Commands;
using Rhino.Display;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.ObjectProperties;
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// The lifecycle methods under the IOptionsPage region drive this page; the rest of the class
  /// builds the UI and keeps the row markers in sync with the view model.
  /// </summary>
  class SubDObjectsChildPage : Panel, IOptionsPage, IInternalOptionsPage
  {
    #region Members

    /// <summary>
    /// The only live view model; it is also the DataContext, so every control binding reads and
    /// writes this object.
    /// </summary>
    DisplayAttributesOptionsViewModel m_viewModel;
    /// <summary>
    /// Wire section: a dropdown chooses the color usage, a swatch and a percent stepper hold the
    /// values, and each SettingsRow is kept so EnableDisableControls can set its Visible and
    /// Modified flags.
    /// </summary>
    DropDown wire_color_usage_dd;
    SettingsRow wire_color_usage_row;
    ColorDrawable wire_color;
    SettingsRow wire_color_row;
    NumericUpDownWithUnitParsing wire_color_reduction_stepper;
    SettingsRow wire_color_reduction_row;

    /// <summary>
    /// Wire width: the usage dropdown decides whether the scale row or the absolute width row is
    /// shown.
    /// </summary>
    DropDown wire_width_usage_dd;
    SettingsRow wire_wdith_usage_row;
    SettingsRow wire_width_row;
    NumericUpDownWithUnitParsing wire_width_stepper;
    NumericUpDownWithUnitParsing wire_width_scale_stepper;
    SettingsRow wire_width_scale_row;
    CheckBox wire_apply_pattern_chk;
    SettingsRow wire_apply_pattern_row;

    /// <summary>
    /// Crease section fields, the same pattern as the wire section.
    /// </summary>
    DropDown crease_color_usage_dd;
    SettingsRow crease_color_usage_row;
    ColorDrawable crease_color;
    SettingsRow crease_color_row;
    NumericUpDownWithUnitParsing crease_color_reduction_stepper;
    SettingsRow crease_color_reduction_row;

    DropDown crease_width_usage_dd;
    SettingsRow crease_wdith_usage_row;
    SettingsRow crease_width_row;
    NumericUpDownWithUnitParsing crease_width_stepper;
    NumericUpDownWithUnitParsing crease_width_scale_stepper;
    SettingsRow crease_width_scale_row;
    CheckBox crease_apply_pattern_chk;
    SettingsRow crease_apply_pattern_row;

    /// <summary>
    /// Boundary edge section fields, the same pattern as the wire section.
    /// </summary>
    DropDown boundary_color_usage_dd;
    SettingsRow boundary_color_usage_row;
    ColorDrawable boundary_color;
    SettingsRow boundary_color_row;
    NumericUpDownWithUnitParsing boundary_color_reduction_stepper;
    SettingsRow boundary_color_reduction_row;

    DropDown boundary_width_usage_dd;
    SettingsRow boundary_wdith_usage_row;
    SettingsRow boundary_width_row;
    NumericUpDownWithUnitParsing boundary_width_stepper;
    NumericUpDownWithUnitParsing boundary_width_scale_stepper;
    SettingsRow boundary_width_scale_row;
    CheckBox boundary_apply_pattern_chk;
    SettingsRow boundary_apply_pattern_row;

    /// <summary>
    /// Symmetry section fields: color only, with no width or pattern controls.
    /// </summary>
    DropDown symmetry_color_usage_dd;
    SettingsRow symmetry_color_usage_row;
    ColorDrawable symmetry_color;
    SettingsRow symmetry_color_row;
    NumericUpDownWithUnitParsing symmetry_color_reduction_stepper;
    SettingsRow symmetry_color_reduction_row;

    /// <summary>
    /// Reflected-axis controls: a dropdown, a color swatch shown only for dropdown index 0, and a
    /// thickness stepper.
    /// </summary>
    SettingsRow reflective_axis_row;
    DropDown reflective_axis_dd;
    ColorDrawable reflective_axis_color;
    SettingsRow reflective_axis_color_row;
    NumericUpDownWithUnitParsing subd_reflection_axis_line_thickness_stepper;
    SettingsRow subd_reflection_axis_line_thickness_row;
    /// <summary>
    /// Identifies the display mode this page edits, read from the view model's
    /// DisplayModeDescription on every access.
    /// </summary>
    public Guid DisplayModeId
    {
      get { return ViewModel.DisplayModeDescription.Id; }
    }

    /// <summary>
    /// Set to "SubD" by the constructor and writable afterwards.
    /// </summary>
    public string Name { get; set; }
    #endregion

    /// <summary>
    /// Read-only access to the same object held in m_viewModel and used as DataContext.
    /// </summary>
    public DisplayAttributesOptionsViewModel ViewModel
    {
      get
      {
        return m_viewModel;
      }
    }

    /// <summary>
    /// Creates the host entry for the options dialog, with a localized "SubD" title and the display
    /// tab icon. The page itself is built later by the factory lambda, which passes no list item,
    /// so m_list_item stays null for pages made this way.
    /// </summary>
    public static OptionsPageHost NewHost(uint doc_sn, DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
    {
      return new OptionsPageHost(OptionsDialogPage.PageType.CustomPanel, Localization.LocalizeString("SubD", 3952), "SubD", Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg, true, false,
        (host) => { return new SubDObjectsChildPage(host, vm, dmd); }, null);
    }

    /// <summary>
    /// Snapshot of the view model taken when the page is built; OnCancel writes it back.
    /// </summary>
    DisplayAttributesOptionsViewModel RestoreViewModel;
    /// <summary>
    /// Optional list entry whose Modified flag mirrors this page's modified state; null when no
    /// item is passed.
    /// </summary>
    DisplayModeListItem m_list_item;

    /// <summary>
    /// The call order matters. Controls must exist before InitializeLayout puts them into rows, and
    /// the row fields must exist before InitializeLayout ends with EnableDisableControls, which
    /// reads them. DisplayData runs last, once everything is wired.
    /// </summary>
    public SubDObjectsChildPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, Rhino.Display.DisplayModeDescription dmd, DisplayModeListItem item = null)
    {
      Host = host;
      // Controls added to the layout later take this data context, and that is what their
      // BindDataContext calls resolve against.
      DataContext = vm;

      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      // The clone is taken before any control is bound, so it records the values as they stood
      // when the page opened.
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();
      Name = "SubD";
      m_viewModel = vm;
      m_list_item = item;

      InitializeControls();
      InitializeLayout();
      RegisterControls();
      PopulateControls();
    }

    /// <summary>
    /// Creates the controls and binds each one to its view model property. The four edge sections
    /// repeat one pattern: usage dropdown, color swatch, reduction stepper, width usage dropdown,
    /// width and scale steppers, and a pattern checkbox.
    /// </summary>
    void InitializeControls()
    {
      wire_color_usage_dd = new DropDown();
      // The item list is bound before SelectedIndex, so the index is applied to a populated
      // dropdown.
      wire_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.WireColorUsageDescriptions);
      wire_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.WireColorUsageIndex);
      // The name string matches the view model's WireColorEto property, the value that
      // CheckModified compares and OnDefaults copies for this row. The vertical padding uses the
      // same constant as DisplayAttributesOptionsPage.
      wire_color = new ColorDrawable("WireColorEto", -1, -1) { Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding) };
      wire_color.DrawOutline = true;
      wire_color.FullWidth = true;
      // Reduction is a whole-number percent limited to 0 to 100.
      wire_color_reduction_stepper = new NumericUpDownWithUnitParsing(true);
      wire_color_reduction_stepper.MinValue = 0.0;
      wire_color_reduction_stepper.MaxValue = 100.0;
      wire_color_reduction_stepper.DecimalPlaces = 0;
      wire_color_reduction_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.WireColorReductionPercent);

      // Reflection line thickness accepts 1.0 to 10.0 with one decimal, for example 2.5.
      subd_reflection_axis_line_thickness_stepper = new NumericUpDownWithUnitParsing(true);
      subd_reflection_axis_line_thickness_stepper.MinValue = 1.0;
      subd_reflection_axis_line_thickness_stepper.MaxValue = 10.0;
      subd_reflection_axis_line_thickness_stepper.DecimalPlaces = 1;
      subd_reflection_axis_line_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.SymmetryAxisThickness);

      wire_width_usage_dd = new DropDown();
      wire_width_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.WireWidthDescriptions);
      wire_width_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.WirewidthUsageIndex);

      // Absolute width accepts whole values from 1 to 100.
      wire_width_stepper = new NumericUpDownWithUnitParsing(true);
      wire_width_stepper.MinValue = 1.0;
      wire_width_stepper.MaxValue = 100.0;
      wire_width_stepper.DecimalPlaces = 0;
      wire_width_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.WireThickness);

      // The scale has no Min or Max set here and shows two decimals. Its stepper arrows are
      // hidden, so the value is typed in.
      wire_width_scale_stepper = new NumericUpDownWithUnitParsing(true);
      wire_width_scale_stepper.DecimalPlaces = 2;
      wire_width_scale_stepper.ShowStepper = false;
      wire_width_scale_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.WireThicknessScale);

      // The checkbox is bound to WireApplyPettern; CheckModified and OnDefaults use the same
      // property.
      wire_apply_pattern_chk = new CheckBox();
      wire_apply_pattern_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.WireApplyPettern);
      // The crease controls repeat the wire setup and are bound to the Crease* properties.
      crease_color_usage_dd = new DropDown();
      crease_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.CreaseColorUsageDescriptions);
      crease_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.CreaseColorUsageIndex);
      crease_color = new ColorDrawable("CreaseColorEto", -1, -1) { Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding) };
      crease_color.DrawOutline = true;
      crease_color.FullWidth = true;
      crease_color_reduction_stepper = new NumericUpDownWithUnitParsing(true);
      crease_color_reduction_stepper.MinValue = 0.0;
      crease_color_reduction_stepper.MaxValue = 100.0;
      crease_color_reduction_stepper.DecimalPlaces = 0;
      crease_color_reduction_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.CreaseColorReductionPercent);

      crease_width_usage_dd = new DropDown();
      crease_width_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.CreaseWidthDescriptions);
      crease_width_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.CreasewidthUsageIndex);

      crease_width_stepper = new NumericUpDownWithUnitParsing(true);
      crease_width_stepper.MinValue = 1.0;
      crease_width_stepper.MaxValue = 100.0;
      crease_width_stepper.DecimalPlaces = 0;
      crease_width_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.CreaseThickness);

      // The crease scale, like the wire scale, has no range limits and no stepper arrows.
      crease_width_scale_stepper = new NumericUpDownWithUnitParsing(true);
      crease_width_scale_stepper.DecimalPlaces = 2;
      crease_width_scale_stepper.ShowStepper = false;
      crease_width_scale_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.CreaseThicknessScale);

      crease_apply_pattern_chk = new CheckBox();
      crease_apply_pattern_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.CreaseApplyPettern);
      // The boundary controls repeat the wire setup and are bound to the Boundary* properties.
      boundary_color_usage_dd = new DropDown();
      boundary_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.BoundaryColorUsageDescriptions);
      boundary_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.BoundaryColorUsageIndex);
      boundary_color = new ColorDrawable("BoundaryColorEto", -1, -1) { Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding) };
      boundary_color.DrawOutline = true;
      boundary_color.FullWidth = true;
      boundary_color_reduction_stepper = new NumericUpDownWithUnitParsing(true);
      boundary_color_reduction_stepper.MinValue = 0.0;
      boundary_color_reduction_stepper.MaxValue = 100.0;
      boundary_color_reduction_stepper.DecimalPlaces = 0;
      boundary_color_reduction_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.BoundaryColorReductionPercent);

      boundary_width_usage_dd = new DropDown();
      boundary_width_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.BoundaryWidthDescriptions);
      boundary_width_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.BoundarywidthUsageIndex);

      boundary_width_stepper = new NumericUpDownWithUnitParsing(true);
      boundary_width_stepper.MinValue = 1.0;
      boundary_width_stepper.MaxValue = 100.0;
      boundary_width_stepper.DecimalPlaces = 0;
      boundary_width_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.BoundaryThickness);

      boundary_width_scale_stepper = new NumericUpDownWithUnitParsing(true);
      boundary_width_scale_stepper.DecimalPlaces = 2;
      boundary_width_scale_stepper.ShowStepper = false;
      boundary_width_scale_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.BoundaryThicknessScale);

      boundary_apply_pattern_chk = new CheckBox();
      boundary_apply_pattern_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.BoundaryApplyPettern);
      // Symmetry has only color usage, a custom color and a reduction percent; its thickness
      // stepper was created earlier with the wire controls.
      symmetry_color_usage_dd = new DropDown();
      symmetry_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.SymmetryColorUsageDescriptions);
      symmetry_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SymmetryColorUsageIndex);
      symmetry_color = new ColorDrawable("SymmetryColorEto", -1, -1) { Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding) };
      symmetry_color.DrawOutline = true;
      symmetry_color.FullWidth = true;
      symmetry_color_reduction_stepper = new NumericUpDownWithUnitParsing(true);
      symmetry_color_reduction_stepper.MinValue = 0.0;
      symmetry_color_reduction_stepper.MaxValue = 100.0;
      symmetry_color_reduction_stepper.DecimalPlaces = 0;
      symmetry_color_reduction_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.SymmetryColorReductionPercent);


      // The reflected-axis dropdown selects SymmetryReflectiveAxisIndex. Its color swatch has no
      // binding call here, only the "SymmetryReflectiveAxisColorEto" name.
      reflective_axis_dd = new DropDown();
      reflective_axis_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.SymmetryReflectiveAxisDescriptions);
      reflective_axis_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SymmetryReflectiveAxisIndex);
      reflective_axis_color = new ColorDrawable("SymmetryReflectiveAxisColorEto", -1, -1) { Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding) };
      reflective_axis_color.DrawOutline = true;
      reflective_axis_color.FullWidth = true;
    }

    /// <summary>
    /// Each AddRow or AddCheckBox returns the SettingsRow that is stored in a field;
    /// EnableDisableControls later reads those fields for visibility and modified marking.
    /// </summary>
    void InitializeLayout()
    {
      var layout = DisplayAttributesOptionsPage.NewSectionList();
      layout.AddHeader(Localization.LocalizeString("Smooth Wire Settings", 3979));
      wire_color_usage_row = layout.AddRow(Localization.LocalizeString("Wire color usage", 3953), wire_color_usage_dd);
      wire_color_row = layout.AddRow(Localization.LocalizeString("Wire color", 3954), wire_color);
      wire_color_reduction_row = layout.AddRow(Localization.LocalizeString("Color reduction %", 3955), wire_color_reduction_stepper);
      wire_wdith_usage_row = layout.AddRow(Localization.LocalizeString("Width usage", 3956), wire_width_usage_dd);
      // The scale row comes before the width row, but EnableDisableControls shows at most one of
      // them, depending on the width usage index.
      wire_width_scale_row = layout.AddRow(Localization.LocalizeString("Scale", 3958), wire_width_scale_stepper);
      wire_width_row = layout.AddRow(Localization.LocalizeString("Width", 3957), wire_width_stepper);
      wire_apply_pattern_row = layout.AddCheckBox(Localization.LocalizeString("Apply pattern", 3959), wire_apply_pattern_chk);
      layout.AddHeader(Localization.LocalizeString("Crease Settings", 3980));
      crease_color_usage_row = layout.AddRow(Localization.LocalizeString("Crease color usage", 3960), crease_color_usage_dd);
      crease_color_row = layout.AddRow(Localization.LocalizeString("Crease color", 3961), crease_color);
      crease_color_reduction_row = layout.AddRow(Localization.LocalizeString("Color reduction %", 3962), crease_color_reduction_stepper);
      crease_wdith_usage_row = layout.AddRow(Localization.LocalizeString("Width usage", 3963), crease_width_usage_dd);
      crease_width_scale_row = layout.AddRow(Localization.LocalizeString("Scale", 3965), crease_width_scale_stepper);
      crease_width_row = layout.AddRow(Localization.LocalizeString("Width", 3964), crease_width_stepper);
      crease_apply_pattern_row = layout.AddCheckBox(Localization.LocalizeString("Apply pattern", 3966), crease_apply_pattern_chk);
      layout.AddHeader(Localization.LocalizeString("Boundary Edge Settings", 3981));
      boundary_color_usage_row = layout.AddRow(Localization.LocalizeString("Edge color usage", 3967), boundary_color_usage_dd);
      boundary_color_row = layout.AddRow(Localization.LocalizeString("Edge color", 3968), boundary_color);
      boundary_color_reduction_row = layout.AddRow(Localization.LocalizeString("Color reduction %", 3969), boundary_color_reduction_stepper);
      boundary_wdith_usage_row = layout.AddRow(Localization.LocalizeString("Width usage", 3970), boundary_width_usage_dd);
      boundary_width_scale_row = layout.AddRow(Localization.LocalizeString("Scale", 3972), boundary_width_scale_stepper);
      boundary_width_row = layout.AddRow(Localization.LocalizeString("Width", 3971), boundary_width_stepper);
      boundary_apply_pattern_row = layout.AddCheckBox(Localization.LocalizeString("Apply pattern", 3973), boundary_apply_pattern_chk);
      layout.AddHeader(Localization.LocalizeString("Symmetry Settings", 3982));
      symmetry_color_usage_row = layout.AddRow(Localization.LocalizeString("Color usage", 3974), symmetry_color_usage_dd);
      symmetry_color_row = layout.AddRow(Localization.LocalizeString("Custom color", 3975), symmetry_color);
      symmetry_color_reduction_row = layout.AddRow(Localization.LocalizeString("Color reduction %", 3976), symmetry_color_reduction_stepper);
      reflective_axis_row = layout.AddRow(Localization.LocalizeString("Show reflected axis", 3977), reflective_axis_dd);
      reflective_axis_color_row = layout.AddRow(Localization.LocalizeString("Axis color", 3978), reflective_axis_color);
      subd_reflection_axis_line_thickness_row = layout.AddRow(Localization.LocalizeString("Reflection line thickness", 3835), subd_reflection_axis_line_thickness_stepper);
      layout.Width = 1; // This fixes a bug with the horizontal scrolling kinetic distance calculations as described in RH-67795.

      // Wrapping the section list in a Scrollable lets the long list of four sections scroll
      // inside the options dialog.
      var scroll_area = new Scrollable();
      scroll_area.Content = layout;
      Content = scroll_area;

      // The handler is attached only after every row field is set, because the handler writes to
      // those rows.
      m_viewModel.PropertyChanged += ViewModelChanged;
      // The first pass sets row visibility and the modified markers before the page is shown.
      EnableDisableControls();
    }

    /// <summary>
    /// Reacts only to the property name "EnableDisableControls". Value changes to controls come
    /// through the bindings, and other property names are ignored here.
    /// </summary>
    void ViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("EnableDisableControls"))
        EnableDisableControls();
    }

    /// <summary>
    /// Returns false at once for non-built-in modes. Otherwise it returns true when any of the 27
    /// SubD properties differs from CopyDisplayModeDescription. The comparison is exact, so a scale
    /// of 1.00 against 1.005 counts as modified.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_viewModel.BuiltIn)
        return false;

      bool rc = false;

      // This property list matches the per-row checks in EnableDisableControls and the copies in
      // OnDefaults. A property added to one of the three places needs adding to the other two.
      if (m_viewModel.CopyDisplayModeDescription.WireColorUsageIndex != m_viewModel.WireColorUsageIndex ||
         m_viewModel.CopyDisplayModeDescription.WireColorEto != m_viewModel.WireColorEto ||
         m_viewModel.CopyDisplayModeDescription.WireColorReductionPercent != m_viewModel.WireColorReductionPercent ||
         m_viewModel.CopyDisplayModeDescription.WirewidthUsageIndex != m_viewModel.WirewidthUsageIndex ||
         m_viewModel.CopyDisplayModeDescription.WireThickness != m_viewModel.WireThickness ||
         m_viewModel.CopyDisplayModeDescription.WireThicknessScale != m_viewModel.WireThicknessScale ||
         m_viewModel.CopyDisplayModeDescription.WireApplyPettern != m_viewModel.WireApplyPettern ||
         m_viewModel.CopyDisplayModeDescription.CreaseColorUsageIndex != m_viewModel.CreaseColorUsageIndex ||
         m_viewModel.CopyDisplayModeDescription.CreaseColorEto != m_viewModel.CreaseColorEto ||
         m_viewModel.CopyDisplayModeDescription.CreaseColorReductionPercent != m_viewModel.CreaseColorReductionPercent ||
         m_viewModel.CopyDisplayModeDescription.CreasewidthUsageIndex != m_viewModel.CreasewidthUsageIndex ||
         m_viewModel.CopyDisplayModeDescription.CreaseThickness != m_viewModel.CreaseThickness ||
         m_viewModel.CopyDisplayModeDescription.CreaseThicknessScale != m_viewModel.CreaseThicknessScale ||
         m_viewModel.CopyDisplayModeDescription.CreaseApplyPettern != m_viewModel.CreaseApplyPettern ||
         m_viewModel.CopyDisplayModeDescription.BoundaryColorUsageIndex != m_viewModel.BoundaryColorUsageIndex ||
         m_viewModel.CopyDisplayModeDescription.BoundaryColorEto != m_viewModel.BoundaryColorEto ||
         m_viewModel.CopyDisplayModeDescription.BoundaryColorReductionPercent != m_viewModel.BoundaryColorReductionPercent ||
         m_viewModel.CopyDisplayModeDescription.BoundarywidthUsageIndex != m_viewModel.BoundarywidthUsageIndex ||
         m_viewModel.CopyDisplayModeDescription.BoundaryThickness != m_viewModel.BoundaryThickness ||
         m_viewModel.CopyDisplayModeDescription.BoundaryThicknessScale != m_viewModel.BoundaryThicknessScale ||
         m_viewModel.CopyDisplayModeDescription.BoundaryApplyPettern != m_viewModel.BoundaryApplyPettern ||
         m_viewModel.CopyDisplayModeDescription.SymmetryColorUsageIndex != m_viewModel.SymmetryColorUsageIndex ||
         m_viewModel.CopyDisplayModeDescription.SymmetryColorEto != m_viewModel.SymmetryColorEto ||
         m_viewModel.CopyDisplayModeDescription.SymmetryColorReductionPercent != m_viewModel.SymmetryColorReductionPercent ||
         m_viewModel.CopyDisplayModeDescription.SymmetryReflectiveAxisIndex != m_viewModel.SymmetryReflectiveAxisIndex ||
         m_viewModel.CopyDisplayModeDescription.SymmetryReflectiveAxisColorEto != m_viewModel.SymmetryReflectiveAxisColorEto ||
         m_viewModel.CopyDisplayModeDescription.SymmetryAxisThickness != m_viewModel.SymmetryAxisThickness)
      { rc = true; }

      return rc;
    }

    /// <summary>
    /// Updates the Modified flag of each row (built-in modes only) and the Visible flag of the
    /// dependent rows, then pushes the combined modified state to the host navigation text and the
    /// list item.
    /// </summary>
    void EnableDisableControls()
    {
      // For non-built-in modes, the per-row Modified flags are not touched here.
      if (m_viewModel.BuiltIn)
      {
        // handle modified check.
        // Problem is: for built-in modes we are getting the view property values where applicable, instead of directly from the database
        // However there are some properties, like color and width, which will update the document database - and thefore produce the popup rebuilding dialog
        // So in View-specific win forms UI, test to see if current set values of properties equal views values: if false - show modified color.
        wire_color_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.WireColorUsageIndex != m_viewModel.WireColorUsageIndex;
        wire_color_row.Modified = m_viewModel.CopyDisplayModeDescription.WireColorEto != m_viewModel.WireColorEto;
        wire_color_reduction_row.Modified = m_viewModel.CopyDisplayModeDescription.WireColorReductionPercent != m_viewModel.WireColorReductionPercent;

        wire_wdith_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.WirewidthUsageIndex != m_viewModel.WirewidthUsageIndex;
        wire_width_row.Modified = m_viewModel.CopyDisplayModeDescription.WireThickness != m_viewModel.WireThickness;
        wire_width_scale_row.Modified = m_viewModel.CopyDisplayModeDescription.WireThicknessScale != m_viewModel.WireThicknessScale;
        wire_apply_pattern_row.Modified = m_viewModel.CopyDisplayModeDescription.WireApplyPettern != m_viewModel.WireApplyPettern;

        crease_color_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.CreaseColorUsageIndex != m_viewModel.CreaseColorUsageIndex;
        crease_color_row.Modified = m_viewModel.CopyDisplayModeDescription.CreaseColorEto != m_viewModel.CreaseColorEto;
        crease_color_reduction_row.Modified = m_viewModel.CopyDisplayModeDescription.CreaseColorReductionPercent != m_viewModel.CreaseColorReductionPercent;

        crease_wdith_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.CreasewidthUsageIndex != m_viewModel.CreasewidthUsageIndex;
        crease_width_row.Modified = m_viewModel.CopyDisplayModeDescription.CreaseThickness != m_viewModel.CreaseThickness;
        crease_width_scale_row.Modified = m_viewModel.CopyDisplayModeDescription.CreaseThicknessScale != m_viewModel.CreaseThicknessScale;
        crease_apply_pattern_row.Modified = m_viewModel.CopyDisplayModeDescription.CreaseApplyPettern != m_viewModel.CreaseApplyPettern;

        boundary_color_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.BoundaryColorUsageIndex != m_viewModel.BoundaryColorUsageIndex;
        boundary_color_row.Modified = m_viewModel.CopyDisplayModeDescription.BoundaryColorEto != m_viewModel.BoundaryColorEto;
        boundary_color_reduction_row.Modified = m_viewModel.CopyDisplayModeDescription.BoundaryColorReductionPercent != m_viewModel.BoundaryColorReductionPercent;

        boundary_wdith_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.BoundarywidthUsageIndex != m_viewModel.BoundarywidthUsageIndex;
        boundary_width_row.Modified = m_viewModel.CopyDisplayModeDescription.BoundaryThickness != m_viewModel.BoundaryThickness;
        boundary_width_scale_row.Modified = m_viewModel.CopyDisplayModeDescription.BoundaryThicknessScale != m_viewModel.BoundaryThicknessScale;
        boundary_apply_pattern_row.Modified = m_viewModel.CopyDisplayModeDescription.BoundaryApplyPettern != m_viewModel.BoundaryApplyPettern;

        symmetry_color_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.SymmetryColorUsageIndex != m_viewModel.SymmetryColorUsageIndex;
        symmetry_color_row.Modified = m_viewModel.CopyDisplayModeDescription.SymmetryColorEto != m_viewModel.SymmetryColorEto;
        symmetry_color_reduction_row.Modified = m_viewModel.CopyDisplayModeDescription.SymmetryColorReductionPercent != m_viewModel.SymmetryColorReductionPercent;

        reflective_axis_row.Modified = m_viewModel.CopyDisplayModeDescription.SymmetryReflectiveAxisIndex != m_viewModel.SymmetryReflectiveAxisIndex;
        reflective_axis_color_row.Modified = m_viewModel.CopyDisplayModeDescription.SymmetryReflectiveAxisColorEto != m_viewModel.SymmetryReflectiveAxisColorEto;
        subd_reflection_axis_line_thickness_row.Modified = m_viewModel.CopyDisplayModeDescription.SymmetryAxisThickness != m_viewModel.SymmetryAxisThickness;
      }

      // A color swatch row is shown only when its usage index is 1. The scale row is shown for
      // width usage 0 and the absolute width row for 1. For any other index, for example 2, both
      // width rows are hidden.
      wire_color_row.Visible = m_viewModel.WireColorUsageIndex == 1;
      wire_width_scale_row.Visible = m_viewModel.WirewidthUsageIndex == 0;
      wire_width_row.Visible = m_viewModel.WirewidthUsageIndex == 1;

      crease_color_row.Visible = m_viewModel.CreaseColorUsageIndex == 1;
      crease_width_scale_row.Visible = m_viewModel.CreasewidthUsageIndex == 0;
      crease_width_row.Visible = m_viewModel.CreasewidthUsageIndex == 1;

      boundary_color_row.Visible = m_viewModel.BoundaryColorUsageIndex == 1;
      boundary_width_scale_row.Visible = m_viewModel.BoundarywidthUsageIndex == 0;
      boundary_width_row.Visible = m_viewModel.BoundarywidthUsageIndex == 1;

      // Symmetry splits the two choices: index 1 shows the custom color and index 2 shows the
      // reduction percent. At index 0 both rows are hidden.
      symmetry_color_row.Visible = m_viewModel.SymmetryColorUsageIndex == 1;
      symmetry_color_reduction_row.Visible = m_viewModel.SymmetryColorUsageIndex == 2;

      // The axis color row is shown only when the reflected-axis index is 0.
      reflective_axis_color_row.Visible = m_viewModel.SymmetryReflectiveAxisIndex == 0;

      //Modified DotNet indicator
      bool has_modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
      if (!m_viewModel.BuiltIn)
        has_modified = false;
      // Host can be null when the page is built directly with a null host, so navigation styling
      // is skipped in that case.
      if(Host != null)
      {
        if (has_modified)
        {
          // Modified pages show bold blue navigation text, using a lighter blue (72, 137, 255) in
          // dark mode. Color.Empty and non-bold restore the normal look.
          Host.NavigationTextColor = HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255) : System.Drawing.Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          Host.NavigationTextColor = System.Drawing.Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }
      //DataStore Modified indicator
      if (m_list_item != null)
        m_list_item.Modified = has_modified;
    }

    /// <summary>
    /// Flips m_control_hook to true at most once, so calling it again has no further effect;
    /// nothing else is hooked here.
    /// </summary>
    void RegisterControls()
    {
      if (!m_control_hook)
      {
        m_control_hook = true;
      }
    }

    /// <summary>
    /// Counterpart of RegisterControls: it only clears m_control_hook.
    /// </summary>
    void UnRegisterControls()
    {
      if (m_control_hook)
      {
        m_control_hook = false;
      }
    }

    /// <summary>
    /// Set only in the constructor; read by EnableDisableControls to style the navigation entry.
    /// </summary>
    OptionsPageHost Host { get; }

    #region Populating the controls
    /// <summary>
    /// Runs at construction and again on every OnShowPage, so the view model redisplays its data
    /// each time the page becomes visible.
    /// </summary>
    void PopulateControls()
    {
      ViewModel.DisplayData();
    }
    #endregion

    #region IOptionsPage
    /// <summary>
    /// A relative help path for the options system; OnHelp opens its own path directly.
    /// </summary>
    public string HelpUrl
    {
      get { return "DocumentProperties/Display.htm"; }
    }

    /// <summary>
    /// Refreshes the view model display each time the page is shown and always lets it be shown.
    /// </summary>
    public bool OnShowPage()
    {
      PopulateControls();
      return true;
    }

    /// <summary>
    /// Always allows the page to be hidden and saves nothing at that point.
    /// </summary>
    public bool OnHidePage()
    {
      return true;
    }

    /// <summary>
    /// do_not_write_data is false only while ModifyViewportProperties runs and is set back to true
    /// on return. This call passes false as the second argument, where OnCancel and OnDefaults pass
    /// true.
    /// </summary>
    public bool OnApply()
    {
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, false);
      m_viewModel.do_not_write_data = true;
      return true;
    }

    /// <summary>
    /// Restores the construction-time snapshot only on Windows, using the same flag-clear, write
    /// and flag-set sequence as OnApply. On other platforms this method restores nothing.
    /// </summary>
    public void OnCancel()
    {
      if (HostUtilsRunningOn.Windows)
      {
        RestoreViewModel.do_not_write_data = false;
        RestoreViewModel.ModifyViewportProperties(null, true);
        RestoreViewModel.do_not_write_data = true;
      }
    }

    /// <summary>
    /// Does nothing unless the mode reports BuiltInDefaults. The defaults are the
    /// CopyDisplayModeDescription values, the same reference the modified markers use, so after
    /// this runs the rows compare equal as long as the setters keep the values as given.
    /// </summary>
    public void OnDefaults()
    {
      if (!m_viewModel.BuiltInDefaults)
        return;

      // The flag stays true while the 27 properties are assigned one by one. It is cleared
      // afterwards for a single ModifyViewportProperties call and, unlike in OnApply, is left
      // false on return.
      m_viewModel.do_not_write_data = true;
      m_viewModel.WireColorUsageIndex = m_viewModel.CopyDisplayModeDescription.WireColorUsageIndex;
      m_viewModel.WireColorEto = m_viewModel.CopyDisplayModeDescription.WireColorEto;
      m_viewModel.WireColorReductionPercent = m_viewModel.CopyDisplayModeDescription.WireColorReductionPercent;
      m_viewModel.WirewidthUsageIndex = m_viewModel.CopyDisplayModeDescription.WirewidthUsageIndex;
      m_viewModel.WireThickness = m_viewModel.CopyDisplayModeDescription.WireThickness;
      m_viewModel.WireThicknessScale = m_viewModel.CopyDisplayModeDescription.WireThicknessScale;
      m_viewModel.WireApplyPettern = m_viewModel.CopyDisplayModeDescription.WireApplyPettern;

      m_viewModel.CreaseColorUsageIndex = m_viewModel.CopyDisplayModeDescription.CreaseColorUsageIndex;
      m_viewModel.CreaseColorEto = m_viewModel.CopyDisplayModeDescription.CreaseColorEto;
      m_viewModel.CreaseColorReductionPercent = m_viewModel.CopyDisplayModeDescription.CreaseColorReductionPercent;
      m_viewModel.CreasewidthUsageIndex = m_viewModel.CopyDisplayModeDescription.CreasewidthUsageIndex;
      m_viewModel.CreaseThickness = m_viewModel.CopyDisplayModeDescription.CreaseThickness;
      m_viewModel.CreaseThicknessScale = m_viewModel.CopyDisplayModeDescription.CreaseThicknessScale;
      m_viewModel.CreaseApplyPettern = m_viewModel.CopyDisplayModeDescription.CreaseApplyPettern;

      m_viewModel.BoundaryColorUsageIndex = m_viewModel.CopyDisplayModeDescription.BoundaryColorUsageIndex;
      m_viewModel.BoundaryColorEto = m_viewModel.CopyDisplayModeDescription.BoundaryColorEto;
      m_viewModel.BoundaryColorReductionPercent = m_viewModel.CopyDisplayModeDescription.BoundaryColorReductionPercent;
      m_viewModel.BoundarywidthUsageIndex = m_viewModel.CopyDisplayModeDescription.BoundarywidthUsageIndex;
      m_viewModel.BoundaryThickness = m_viewModel.CopyDisplayModeDescription.BoundaryThickness;
      m_viewModel.BoundaryThicknessScale = m_viewModel.CopyDisplayModeDescription.BoundaryThicknessScale;
      m_viewModel.BoundaryApplyPettern = m_viewModel.CopyDisplayModeDescription.BoundaryApplyPettern;

      m_viewModel.SymmetryColorUsageIndex = m_viewModel.CopyDisplayModeDescription.SymmetryColorUsageIndex;
      m_viewModel.SymmetryColorEto = m_viewModel.CopyDisplayModeDescription.SymmetryColorEto;
      m_viewModel.SymmetryColorReductionPercent = m_viewModel.CopyDisplayModeDescription.SymmetryColorReductionPercent;
      m_viewModel.SymmetryReflectiveAxisIndex = m_viewModel.CopyDisplayModeDescription.SymmetryReflectiveAxisIndex;
      m_viewModel.SymmetryReflectiveAxisColorEto = m_viewModel.CopyDisplayModeDescription.SymmetryReflectiveAxisColorEto;
      m_viewModel.SymmetryAxisThickness = m_viewModel.CopyDisplayModeDescription.SymmetryAxisThickness;
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, true);
    }

    /// <summary>
    /// Opens the display mode options help topic.
    /// </summary>
    public void OnHelp()
    {
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }

    /// <summary>
    /// Returns Success without using doc or mode; this page runs no script.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      return Rhino.Commands.Result.Success;
    }
    #endregion

    /// <summary>
    /// Read and written only by RegisterControls and UnRegisterControls.
    /// </summary>
    bool m_control_hook;
  }
}
