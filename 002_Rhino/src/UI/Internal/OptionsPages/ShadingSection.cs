/*
 * Builds the Shading settings panel for one display mode and binds each of its checkboxes,
 * drop-downs, steppers and color swatches to properties of a DisplayAttributesOptionsViewModel.
 * The constructor creates and binds the controls, lays them out as rows in a settings list, and
 * subscribes to the view model's PropertyChanged. It then runs EnableDisableControls once. Each
 * time the view model announces EnableDisableControls, the section compares the live values with
 * the view model's CopyDisplayModeDescription baseline to flag changed rows and shows or hides
 * rows for the chosen color and backface usage. It also refreshes its own Modified flag.
 * SetDefaults copies the baseline back into the view model, and the two Customize buttons open a
 * native material editor and then push the result to the display mode and redraw.
 */
using System;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using static Rhino.UI.Controls.SettingsList;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Collapsible options section that also implements INotifyPropertyChanged, so a host can watch
  /// its Modified flag.
  /// </summary>
  internal class ShadingSection : EtoCollapsibleSection, INotifyPropertyChanged
  {
    /// <summary>
    /// Caption pair of the English key and its localized text, built once in the constructor and
    /// returned by Caption.
    /// </summary>
    LocalizeStringPair m_caption;

    /// <summary>
    /// The getter reports false while the section is Hidden, even if m_modified is true. A hidden
    /// section therefore never shows as changed. The setter raises PropertyChanged only when the
    /// stored value actually changes, so assigning the same value twice notifies listeners once.
    /// </summary>
    public bool Modified
    {
      get => !Hidden && m_modified;
      set
      {
        if (value != m_modified)
        {
          m_modified = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Modified)));
        }
      }
    }

    /// <summary>
    /// Backing field for Modified. It can hold true while Hidden makes the property read false.
    /// </summary>
    bool m_modified;

    /// <summary>
    /// Source of both the live edited values and the CopyDisplayModeDescription baseline they are
    /// compared against. It is set once in the constructor.
    /// </summary>
    readonly DisplayAttributesOptionsViewModel m_view_model;

    public override LocalizeStringPair Caption
    {
      get => m_caption;
    }

    /// <summary>
    /// Reports the height of the settings list that the constructor assigns as Content.
    /// </summary>
    public override int SectionHeight
    {
      get
      {
        return Content.Height;
      }
    }

    /// <summary>
    /// Hidden when there is no view model, or when the display mode being edited does not support
    /// shading. Modified and CheckModified both rely on this to suppress change reporting.
    /// </summary>
    public override bool Hidden
    {
      get
      {
        if (m_view_model == null)
          return true;

        return !m_view_model.DisplayModeDescription.SupportsShading;
      }
    }

    #region Controls Declarations
    /// <summary>
    /// Each control is paired with the SettingsRow returned when it was added to the section list.
    /// The row is what carries the Modified, Enabled and Visible state set in
    /// EnableDisableControls.
    /// </summary>
    SettingsRow chk_shade_objects_row;
    CheckBox chk_shade_objects;
    CheckBox chk_x_ray_all_wires;
    SettingsRow chk_x_ray_all_wires_row;
    CheckBox chk_front_flat_shaded;
    SettingsRow chk_front_flat_shaded_row;
    CheckBox chk_shade_vertex_colors;
    SettingsRow chk_shade_vertex_colors_row;
    DropDown color_material_usage_dd;
    SettingsRow color_material_usage_row;
    NumericUpDownWithUnitParsing gloss_stepper;
    SettingsRow gloss_stepper_row;
    NumericUpDownWithUnitParsing transparency_stepper;
    SettingsRow transparency_stepper_row;
    CheckBox chk_advanced_texture_preview;
    SettingsRow chk_advanced_texture_preview_row;
    ColorDrawable single_object_color;
    SettingsRow single_object_color_row;
    Button custom_btn;
    SettingsRow custom_btn_row;
    DropDown backface_color_usage_dd;
    SettingsRow backface_color_usage_row;
    NumericUpDownWithUnitParsing back_gloss_stepper;
    SettingsRow back_gloss_row;
    NumericUpDownWithUnitParsing back_transparency_stepper;
    SettingsRow back_transparency_row;
    ColorDrawable back_object_color;
    SettingsRow back_object_color_row;
    Button back_custom_btn;
    SettingsRow back_custom_btn_row;
    SettingsRow shading_effects_row;
    DropDown shading_effects_dd;
    NumericUpDownWithUnitParsing width_stepper;
    SettingsRow shading_effects_width_row;
    NumericUpDownWithUnitParsing separation_stepper;
    SettingsRow shading_effects_separation_row;
    NumericUpDownWithUnitParsing rotation_stepper;
    SettingsRow shading_effects_rotation_row;
    #endregion

    /// <summary>
    /// Raised only from the Modified setter, and only on a real change of value.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #region Control Initialization
    /// <summary>
    /// Convenience overload that passes no label column group on to the main constructor.
    /// </summary>
    public ShadingSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm) : this(host, vm, null)
    {
    }

    /// <summary>
    /// columnGroup is passed to NewSectionList and may be null, as the shorter overload passes.
    /// </summary>
    public ShadingSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, LabelColumnGroup columnGroup)
    {
      m_view_model = vm;

      m_caption = new LocalizeStringPair("Shading settings", Localization.LocalizeString("Shading settings", 4059));

      chk_shade_objects = new CheckBox();
      // Two-way binding, so toggling the box writes to the view model's FlatShading and changes in
      // the view model update the box.
      chk_shade_objects.BindDataContext((CheckBox c) => c.Checked, (DisplayAttributesOptionsViewModel m) => m.FlatShading, DualBindingMode.TwoWay);

      // X-Ray
      chk_x_ray_all_wires = new CheckBox();
      chk_x_ray_all_wires.BindDataContext((CheckBox c) => c.Checked, (DisplayAttributesOptionsViewModel m) => m.XrayAllObjects, DualBindingMode.TwoWay);

      chk_front_flat_shaded = new CheckBox();
      chk_front_flat_shaded.BindDataContext((CheckBox c) => c.Checked, (DisplayAttributesOptionsViewModel m) => m.FrontFlatShaded, DualBindingMode.TwoWay);

      chk_shade_vertex_colors = new CheckBox();
      chk_shade_vertex_colors.BindDataContext((CheckBox c) => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShadeVertexColors, DualBindingMode.TwoWay);

      color_material_usage_dd = new DropDown();
      // The item list is bound before the selected index, so the index is applied against a filled
      // list.
      color_material_usage_dd.BindDataContext((DropDown c) => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.ColorMaterialUsages, DualBindingMode.TwoWay);
      color_material_usage_dd.BindDataContext((DropDown c) => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SelectedColorMaterialUsageIndex, DualBindingMode.TwoWay);

      backface_color_usage_dd = new DropDown();
      backface_color_usage_dd.BindDataContext((DropDown c) => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.BackfaceColorUsages, DualBindingMode.TwoWay);
      backface_color_usage_dd.BindDataContext((DropDown c) => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SelectedBackfaceColorUsageIndex, DualBindingMode.TwoWay);

      // No MinValue or MaxValue is set here, so the gloss range is whatever the stepper allows by
      // default. This binding passes no mode, unlike the checkboxes, which pass TwoWay explicitly.
      gloss_stepper = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 0, ShowStepper = true };

      gloss_stepper
        .BindDataContext(
          (NumericUpDownWithUnitParsing c) => c.Value,
          (DisplayAttributesOptionsViewModel m) => m.FrontMaterialShine);

      // Front transparency is limited to whole numbers from 0 to 100.
      transparency_stepper = new NumericUpDownWithUnitParsing(true)
      {
        MinValue = 0,
        MaxValue = 100,
        DecimalPlaces = 0,
        ShowStepper = true
      };

      transparency_stepper
        .BindDataContext(
          (NumericUpDownWithUnitParsing c) => c.Value,
          (DisplayAttributesOptionsViewModel m) => m.Transparency);

      chk_advanced_texture_preview = new CheckBox();
      chk_advanced_texture_preview.BindDataContext((CheckBox c) => c.Checked, (DisplayAttributesOptionsViewModel m) => m.BakeTextures, DualBindingMode.TwoWay);

      // The string names the view model property the swatch edits, FrontDiffuseEto, which
      // SetDefaults and the comparisons also use. Its vertical padding matches the page's row
      // padding so it lines up with the other rows.
      single_object_color = new ColorDrawable("FrontDiffuseEto", -1, -1)
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        DrawOutline = true,
        FullWidth = true
      };

      // Both Customize buttons open the native material editor through their click handlers
      // further down.
      custom_btn = new Button();
      custom_btn.Text = Localization.LocalizeString("Customize...", 4060);
      custom_btn.Click += CustomClick;

      back_custom_btn = new Button();
      back_custom_btn.Text = Localization.LocalizeString("Customize...", 4061);
      back_custom_btn.Click += BackCustomClick;

      back_gloss_stepper = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 0, ShowStepper = true };

      back_gloss_stepper
        .BindDataContext(
          (NumericUpDownWithUnitParsing c) => c.Value,
          (DisplayAttributesOptionsViewModel m) => m.BackMaterialShine);

      back_transparency_stepper = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 0, ShowStepper = true };

      back_transparency_stepper
        .BindDataContext(
          (NumericUpDownWithUnitParsing c) => c.Value,
          (DisplayAttributesOptionsViewModel m) => m.BackTransparency);

      // Backface swatch, tied to the BackDiffuseEto property in the same way as the front swatch.
      back_object_color = new ColorDrawable("BackDiffuseEto", -1, -1)
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        DrawOutline = true,
        FullWidth = true
      };

      // Shading Effects
      shading_effects_dd = new DropDown();
      shading_effects_dd.BindDataContext((DropDown c) => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.ShadingEffectsDescriptions, DualBindingMode.TwoWay);
      shading_effects_dd.BindDataContext((DropDown c) => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.ShadingEffectsIndex, DualBindingMode.TwoWay);

      // Width and separation accept whole numbers from 0 to 100. Rotation, set up below, accepts 0
      // to 180.
      width_stepper = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 0, MinValue = 0, MaxValue = 100, ShowStepper = true };

      width_stepper
        .BindDataContext(
          (NumericUpDownWithUnitParsing c) => c.Value,
          (DisplayAttributesOptionsViewModel m) => m.ShadingEffectsWidth);

      separation_stepper = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 0, MinValue = 0, MaxValue = 100, ShowStepper = true };

      separation_stepper
        .BindDataContext(
          (NumericUpDownWithUnitParsing c) => c.Value,
          (DisplayAttributesOptionsViewModel m) => m.ShadingEffectsSeparation);

      rotation_stepper = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 0, MinValue = 0, MaxValue = 180, ShowStepper = true };

      rotation_stepper
        .BindDataContext(
          (NumericUpDownWithUnitParsing c) => c.Value,
          (DisplayAttributesOptionsViewModel m) => m.ShadingEffectsRotation);

      // Read once at construction. The shading-effects rows set their visibility from it here, and
      // EnableDisableControls never changes it later.
      bool showTechnicalModes = m_view_model.DisplayModeDescription.IsTechnical;

      // Rows appear in the order they are added: front settings first, then a separator and the
      // backface group, then the shading-effects group.
      var sectionList = DisplayAttributesOptionsPage.NewSectionList(columnGroup);
      chk_shade_objects_row = sectionList.AddCheckBox(Localization.LocalizeString("Shade objects", 4062), chk_shade_objects);
      chk_x_ray_all_wires_row = sectionList.AddCheckBox(Localization.LocalizeString("X-Ray all wires", 4063), chk_x_ray_all_wires);
      chk_front_flat_shaded_row = sectionList.AddCheckBox(Localization.LocalizeString("Flat shading", 4064), chk_front_flat_shaded);
      chk_shade_vertex_colors_row = sectionList.AddCheckBox(Localization.LocalizeString("Shade vertex colors", 4065), chk_shade_vertex_colors);

      color_material_usage_row = sectionList.AddRow(Localization.LocalizeString("Color and material usage", 4066), color_material_usage_dd);
      gloss_stepper_row = sectionList.AddRow(Localization.LocalizeString("Gloss:", 4067), gloss_stepper);
      transparency_stepper_row = sectionList.AddRow(Localization.LocalizeString("Transparency:", 4068), transparency_stepper);
      chk_advanced_texture_preview_row = sectionList.AddCheckBox(Localization.LocalizeString("Advanced texture preview", 4069), chk_advanced_texture_preview);
      single_object_color_row = sectionList.AddRow(Localization.LocalizeString("Single object color", 4070), single_object_color);
      custom_btn_row = sectionList.AddRow(Localization.LocalizeString("Custom material", 4071), custom_btn);

      // The backface rows are all added visible. EnableDisableControls later hides the ones that
      // do not apply to the selected backface usage.
      LabelSeparator backface_separator = new LabelSeparator();
      sectionList.AddFullRow(backface_separator);
      backface_color_usage_row = sectionList.AddRow(Localization.LocalizeString("Backface settings", 4072), backface_color_usage_dd);
      back_gloss_row = sectionList.AddRow(Localization.LocalizeString("Gloss:", 4073), back_gloss_stepper);
      back_transparency_row = sectionList.AddRow(Localization.LocalizeString("Transparency:", 4074), back_transparency_stepper);
      back_object_color_row = sectionList.AddRow(Localization.LocalizeString("Single backface color", 4075), back_object_color);
      back_custom_btn_row = sectionList.AddRow(Localization.LocalizeString("Backface material", 4076), back_custom_btn);

      LabelSeparator shading_effects_separator = new LabelSeparator();
      // The separator row is kept only long enough to hide it together with the shading-effects
      // rows when the mode is not technical.
      SettingsRow shading_effects_separator_row = sectionList.AddFullRow(shading_effects_separator);
      shading_effects_separator_row.Visible = showTechnicalModes;

      shading_effects_row = sectionList.AddRow(Localization.LocalizeString("Shading effects", 4077), shading_effects_dd);
      shading_effects_row.Visible = showTechnicalModes;
      shading_effects_width_row = sectionList.AddRow(Localization.LocalizeString("Width (in pixels)", 4078), width_stepper);
      shading_effects_width_row.Visible = showTechnicalModes;
      shading_effects_separation_row = sectionList.AddRow(Localization.LocalizeString("Separation (in lines)", 4079), separation_stepper);
      shading_effects_separation_row.Visible = showTechnicalModes;
      shading_effects_rotation_row = sectionList.AddRow(Localization.LocalizeString("Rotation (in degrees)", 4080), rotation_stepper);
      shading_effects_rotation_row.Visible = showTechnicalModes;

      // Content has to be assigned before EnableDisableControls runs, because that method hands
      // Content to ModifiedValues.
      Content = sectionList;

      // The view model tells this section when to refresh by raising PropertyChanged with the name
      // EnableDisableControls.
      vm.PropertyChanged += ViewModelChanged;

      // Initial pass, so row visibility and modified markers are correct before the section is
      // first shown.
      EnableDisableControls();
    }

    /// <summary>
    /// Asks the view model to redisplay its data whenever the page is shown.
    /// </summary>
    public void OnShowPage() => m_view_model.DisplayData();

    /// <summary>
    /// Reacts only to the EnableDisableControls notification. Every other property change is left
    /// to the data bindings.
    /// </summary>
    void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals(nameof(DisplayAttributesOptionsViewModel.EnableDisableControls)))
        EnableDisableControls();
    }

    /// <summary>
    /// Restores each shading value from the CopyDisplayModeDescription baseline, including the
    /// shading-effects values. Materials are reset last through SetDefaultMaterials.
    /// </summary>
    public void SetDefaults()
    {
      m_view_model.FlatShading = m_view_model.CopyDisplayModeDescription.FlatShading;
      m_view_model.XrayAllObjects = m_view_model.CopyDisplayModeDescription.XrayAllObjects;
      m_view_model.FrontFlatShaded = m_view_model.CopyDisplayModeDescription.FrontFlatShaded;
      m_view_model.ShadeVertexColors = m_view_model.CopyDisplayModeDescription.ShadeVertexColors;
      m_view_model.SelectedColorMaterialUsageIndex = m_view_model.CopyDisplayModeDescription.SelectedColorMaterialUsageIndex;
      m_view_model.FrontMaterialShine = m_view_model.CopyDisplayModeDescription.FrontMaterialShine;
      m_view_model.Transparency = m_view_model.CopyDisplayModeDescription.Transparency;
      m_view_model.BakeTextures = m_view_model.CopyDisplayModeDescription.BakeTextures;
      m_view_model.FrontDiffuseEto = m_view_model.CopyDisplayModeDescription.FrontDiffuseEto;
      m_view_model.SelectedBackfaceColorUsageIndex = m_view_model.CopyDisplayModeDescription.SelectedBackfaceColorUsageIndex;
      m_view_model.BackMaterialShine = m_view_model.CopyDisplayModeDescription.BackMaterialShine;
      m_view_model.BackDiffuseEto = m_view_model.CopyDisplayModeDescription.BackDiffuseEto;

      m_view_model.ShadingEffectsIndex = m_view_model.CopyDisplayModeDescription.ShadingEffectsIndex;
      m_view_model.ShadingEffectsWidth = m_view_model.CopyDisplayModeDescription.ShadingEffectsWidth;
      m_view_model.ShadingEffectsSeparation = m_view_model.CopyDisplayModeDescription.ShadingEffectsSeparation;
      m_view_model.ShadingEffectsRotation = m_view_model.CopyDisplayModeDescription.ShadingEffectsRotation;

      m_view_model.SetDefaultMaterials();
    }
    #endregion

    /// <summary>
    /// Compares the viewmodel to the view model stored copy in order to see if there are any
    /// differences.
    /// </summary>
    public bool CheckModified()
    {
      // Non-built-in modes always report unmodified. This check comes before the Hidden test, and
      // neither early return updates the Modified property.
      if (!m_view_model.BuiltIn)
        return false;

      bool modified = false;

      if (Hidden)
        return modified;

      // A material difference counts only when its usage selects a custom material. For example,
      // with front usage ObjectColor, a front material that differs from the baseline still leaves
      // frontMaterialModified false.
      bool frontMaterialModified = false;
      if (m_view_model.SelectedColorMaterialUsageIndex == (int)ColorMaterial.Custom)
      {
        frontMaterialModified = !m_view_model.CopyDisplayModeDescription.FrontMaterial.Compare(m_view_model.FrontMaterial);
      }

      bool backMaterialModified = false;
      if (m_view_model.SelectedBackfaceColorUsageIndex == (int)Backface.CustomMaterial)
      {
        backMaterialModified = !m_view_model.CopyDisplayModeDescription.BackMaterial.Compare(m_view_model.BackMaterial);
      }

      // A single differing value, or a custom material difference, is enough to mark the section
      // modified.
      if (m_view_model.CopyDisplayModeDescription.FlatShading != m_view_model.FlatShading ||
        m_view_model.CopyDisplayModeDescription.XrayAllObjects != m_view_model.XrayAllObjects ||
        m_view_model.CopyDisplayModeDescription.FrontFlatShaded != m_view_model.FrontFlatShaded ||
        m_view_model.CopyDisplayModeDescription.ShadeVertexColors != m_view_model.ShadeVertexColors ||
        m_view_model.CopyDisplayModeDescription.SelectedColorMaterialUsageIndex != m_view_model.SelectedColorMaterialUsageIndex ||
        m_view_model.CopyDisplayModeDescription.FrontMaterialShine != m_view_model.FrontMaterialShine ||
        m_view_model.CopyDisplayModeDescription.Transparency != m_view_model.Transparency ||
        m_view_model.CopyDisplayModeDescription.BakeTextures != m_view_model.BakeTextures ||
        m_view_model.CopyDisplayModeDescription.FrontDiffuseEto != m_view_model.FrontDiffuseEto ||
        m_view_model.CopyDisplayModeDescription.SelectedBackfaceColorUsageIndex != m_view_model.SelectedBackfaceColorUsageIndex ||
        m_view_model.CopyDisplayModeDescription.BackMaterialShine != m_view_model.BackMaterialShine ||
        m_view_model.CopyDisplayModeDescription.BackDiffuseEto != m_view_model.BackDiffuseEto ||

        m_view_model.CopyDisplayModeDescription.ShadingEffectsIndex != m_view_model.ShadingEffectsIndex ||
        m_view_model.CopyDisplayModeDescription.ShadingEffectsWidth != m_view_model.ShadingEffectsWidth ||
        m_view_model.CopyDisplayModeDescription.ShadingEffectsSeparation != m_view_model.ShadingEffectsSeparation ||
        m_view_model.CopyDisplayModeDescription.ShadingEffectsRotation != m_view_model.ShadingEffectsRotation ||

        frontMaterialModified ||
        backMaterialModified)
        modified = true;

      // Storing the result raises PropertyChanged if it differs from the previous state, then the
      // same value is returned to the caller.
      Modified = modified;
      return modified;

    }

    /// <summary>
    /// Refreshes the per-row change markers, enabled states and visibility from the current view
    /// model values, then recomputes the section's Modified flag.
    /// </summary>
    void EnableDisableControls()
    {
      // Per-row change markers are computed only for built-in modes, each as a plain inequality
      // against the baseline.
      if (m_view_model.BuiltIn)
      {
        chk_shade_objects_row.Modified = m_view_model.CopyDisplayModeDescription.FlatShading != m_view_model.FlatShading;
        chk_x_ray_all_wires_row.Modified = m_view_model.CopyDisplayModeDescription.XrayAllObjects != m_view_model.XrayAllObjects;
        chk_front_flat_shaded_row.Modified = m_view_model.CopyDisplayModeDescription.FrontFlatShaded != m_view_model.FrontFlatShaded;
        chk_shade_vertex_colors_row.Modified = m_view_model.CopyDisplayModeDescription.ShadeVertexColors != m_view_model.ShadeVertexColors;
        color_material_usage_row.Modified = m_view_model.CopyDisplayModeDescription.SelectedColorMaterialUsageIndex != m_view_model.SelectedColorMaterialUsageIndex;
        gloss_stepper_row.Modified = m_view_model.CopyDisplayModeDescription.FrontMaterialShine != m_view_model.FrontMaterialShine;
        transparency_stepper_row.Modified = m_view_model.CopyDisplayModeDescription.Transparency != m_view_model.Transparency;
        chk_advanced_texture_preview_row.Modified = m_view_model.CopyDisplayModeDescription.BakeTextures != m_view_model.BakeTextures;
        single_object_color_row.Modified = m_view_model.CopyDisplayModeDescription.FrontDiffuseEto != m_view_model.FrontDiffuseEto;
        backface_color_usage_row.Modified = m_view_model.CopyDisplayModeDescription.SelectedBackfaceColorUsageIndex != m_view_model.SelectedBackfaceColorUsageIndex;
        back_gloss_row.Modified = m_view_model.CopyDisplayModeDescription.BackMaterialShine != m_view_model.BackMaterialShine;
        back_object_color_row.Modified = m_view_model.CopyDisplayModeDescription.BackDiffuseEto != m_view_model.BackDiffuseEto;
        shading_effects_row.Modified = m_view_model.CopyDisplayModeDescription.ShadingEffectsIndex != m_view_model.ShadingEffectsIndex;
        shading_effects_width_row.Modified = m_view_model.CopyDisplayModeDescription.ShadingEffectsWidth != m_view_model.ShadingEffectsWidth;
        shading_effects_separation_row.Modified = m_view_model.CopyDisplayModeDescription.ShadingEffectsSeparation != m_view_model.ShadingEffectsSeparation;
        shading_effects_rotation_row.Modified = m_view_model.CopyDisplayModeDescription.ShadingEffectsRotation != m_view_model.ShadingEffectsRotation;

        // The custom-material rows are recomputed only when the baseline has that material and the
        // custom usage is selected. Otherwise the row keeps its previous marker.
        if (m_view_model.CopyDisplayModeDescription.FrontMaterial != null &&
          m_view_model.SelectedColorMaterialUsageIndex == (int)ColorMaterial.Custom)
        {
          custom_btn_row.Modified = !m_view_model.CopyDisplayModeDescription.FrontMaterial.Compare(m_view_model.FrontMaterial);
        }
        if (m_view_model.CopyDisplayModeDescription.BackMaterial != null &&
          m_view_model.SelectedBackfaceColorUsageIndex == (int)Backface.CustomMaterial)
        {
          back_custom_btn_row.Modified = !m_view_model.CopyDisplayModeDescription.BackMaterial.Compare(m_view_model.BackMaterial);
        }

        back_transparency_row.Modified = m_view_model.CopyDisplayModeDescription.BackTransparency != m_view_model.BackTransparency;
      }
      // For the Rendered mode, the assigned object material is forced on and written back to the
      // display mode, and the color usage row is disabled so that choice cannot be changed.
      if (m_view_model.DisplayModeDescription.Id == DisplayModeDescription.RenderedId)
      {
        m_view_model.DisplayModeDescription.DisplayAttributes.UseAssignedObjectMaterial = true;
        DisplayModeDescription.UpdateDisplayMode(m_view_model.DisplayModeDescription, false);
        color_material_usage_row.Enabled = false;
      }

      // Both the row and the checkbox are disabled for the built-in shaded mode.
      chk_shade_objects_row.Enabled = !m_view_model.BuiltInShadedMode;
      chk_shade_objects.Enabled = !m_view_model.BuiltInShadedMode;

      // Gloss and transparency rows appear only for ObjectColor or SingleColor usage. For example,
      // choosing Texture hides them and shows the advanced texture preview row, and choosing
      // Custom shows only the Customize button row.
      gloss_stepper_row.Visible = m_view_model.SelectedColorMaterialUsageIndex == (int)ColorMaterial.ObjectColor ||
        m_view_model.SelectedColorMaterialUsageIndex == (int)ColorMaterial.SingleColor;
      transparency_stepper_row.Visible = m_view_model.SelectedColorMaterialUsageIndex == (int)ColorMaterial.ObjectColor ||
        m_view_model.SelectedColorMaterialUsageIndex == (int)ColorMaterial.SingleColor;
      chk_advanced_texture_preview_row.Visible = m_view_model.SelectedColorMaterialUsageIndex == (int)ColorMaterial.Texture;
      single_object_color_row.Visible = m_view_model.SelectedColorMaterialUsageIndex == (int)ColorMaterial.SingleColor;
      custom_btn_row.Visible = m_view_model.SelectedColorMaterialUsageIndex == (int)ColorMaterial.Custom;

      // Backface rows follow the same rule against the selected backface usage. The swatch is
      // shown only for SingleColor and the button only for CustomMaterial.
      back_gloss_row.Visible =
        m_view_model.SelectedBackfaceColorUsageIndex == (int)Backface.ObjectColor ||
        m_view_model.SelectedBackfaceColorUsageIndex == (int)Backface.SingleColor;
      back_transparency_row.Visible =
        m_view_model.SelectedBackfaceColorUsageIndex == (int)Backface.ObjectColor ||
        m_view_model.SelectedBackfaceColorUsageIndex == (int)Backface.SingleColor;
      back_object_color_row.Visible = m_view_model.SelectedBackfaceColorUsageIndex == (int)Backface.SingleColor;
      back_custom_btn_row.Visible = m_view_model.SelectedBackfaceColorUsageIndex == (int)Backface.CustomMaterial;

      // For built-in modes, the section flag is derived from the row markers inside Content, not
      // from CheckModified.
      if (m_view_model.BuiltIn)
      {
        Modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
      }
    }

    /// <summary>
    /// Opens the native editor on the back material's C++ object, then has the view model apply the
    /// result and update the display mode. It redraws the active document's views and refreshes the
    /// row markers and the Modified flag.
    /// </summary>
    void BackCustomClick(object sender, EventArgs e)
    {
      var material = m_view_model.BackMaterial;
      UnsafeNativeMethods.CDisplayAttributeMaterial_Edit(material.CppPointer);
      m_view_model.SetBackMaterial(null);
      m_view_model.UpdateDisplayMode();
      RhinoDoc.ActiveDoc.Views.Redraw();
      EnableDisableControls();
      CheckModified();
      // Keeps the object returned by BackMaterial reachable up to this call, the usual guard when
      // a managed wrapper's CppPointer has been handed to native code.
      GC.KeepAlive(m_view_model.BackMaterial);
    }

    /// <summary>
    /// Has the view model prepare the front material before editing, because the editor works on
    /// that object's C++ pointer. After the edit the view model applies the material, updates the
    /// display mode and reloads the material states, and the views are redrawn.
    /// </summary>
    void CustomClick(object sender, EventArgs e)
    {
      m_view_model.GetFrontMaterial();
      var material = m_view_model.FrontMaterial;
      UnsafeNativeMethods.CDisplayAttributeMaterial_Edit(material.CppPointer);
      m_view_model.SetFrontMaterial(null);
      m_view_model.UpdateDisplayMode();
      m_view_model.GetFrontMaterialStates();
      RhinoDoc.ActiveDoc.Views.Redraw();
      // Keeps the front material wrapper reachable until after the native edit and redraw.
      GC.KeepAlive(m_view_model.FrontMaterial);
    }
  }
}
