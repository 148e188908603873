/*
 * Builds and drives a collapsible options section that edits a display mode's viewport background,
 * ground plane and linear workflow settings through a shared DisplayAttributesOptionsViewModel.
 * The constructor stores the view model, subscribes to its PropertyChanged and calls CreateUI,
 * which creates controls bound to view model properties, adds them as rows to a section list and
 * sets that list as Content. When the view model reports the EnableDisableControls property,
 * EnableDisableControls recomputes per-row modified markers and shows only the rows that fit the
 * current fill mode, shading support and usage choices. CheckModified and SetDefaults compare
 * against, or copy back from, the view model's CopyDisplayModeDescription using the same twenty
 * values. The section's own Modified flag is raised through INotifyPropertyChanged so a host can
 * react to unapplied changes.
 */
using System;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.UI.Controls;
using static Rhino.UI.Controls.SettingsList;
using Rhino.UI.Internal.TabPanels.Controls;

#pragma warning disable 1591

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Implements INotifyPropertyChanged only to report changes of Modified; every other value lives
  /// in the view model.
  /// </summary>
  internal class ViewportSettingsSection : EtoCollapsibleSection, INotifyPropertyChanged
  {
    /// <summary>
    /// Raised only from the Modified setter, and only when the flag actually changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #region members
    /// <summary>
    /// Holds the English header text paired with its localized form; set once in the constructor
    /// and returned by Caption.
    /// </summary>
    private LocalizeStringPair m_caption;
    /// <summary>
    /// May be null when the two-argument constructor is used; it is only handed on to
    /// DisplayAttributesOptionsPage.NewSectionList.
    /// </summary>
    private LabelColumnGroup m_column_group;
    /// <summary>
    /// The single source of truth for this section: controls bind to its properties, and
    /// CheckModified, SetDefaults and EnableDisableControls read both its live values and its
    /// CopyDisplayModeDescription.
    /// </summary>
    private DisplayAttributesOptionsViewModel m_view_model;


    /// <summary>
    /// The controls below are created in CreateUI; before it runs they are null, so nothing that
    /// touches them may run earlier.
    /// </summary>
    DropDown dd_background;
    /// <summary>
    /// The color swatches get only a name string, which matches the view model property of the same
    /// name read in SetDefaults and CheckModified.
    /// </summary>
    ColorDrawable solid_color;
    FileNameControl fileNameControl;
    ColorDrawable grad_top_color;
    ColorDrawable grad_bottom_color;
    ColorDrawable grad_top_left_color;
    ColorDrawable grad_top_right_color;
    ColorDrawable grad_bottom_left_color;
    ColorDrawable grad_bottom_right_color;


    /// <summary>
    /// Rows are kept as fields because EnableDisableControls sets their Visible and Modified flags
    /// after the section list has been built.
    /// </summary>
    SettingsRow background_row;
    SettingsRow solid_color_row;
    SettingsRow filename_row;
    SettingsRow grad_top_color_row;
    SettingsRow grad_bottom_color_row;
    SettingsRow grad_top_left_color_row;
    SettingsRow grad_top_right_color_row;
    SettingsRow grad_bottom_left_color_row;
    SettingsRow grad_bottom_right_color_row;



    /// <summary>
    /// Row for the ground plane usage dropdown; the name is used as it stands throughout the class.
    /// </summary>
    SettingsRow grounplane_usage_row;
    DropDown groundplane_usage_dd;


    SettingsRow custom_groundplane_on_row;
    CheckBox custom_groundplane_on_chk;

    SettingsRow custom_groundplane_shadows_only_row;
    CheckBox custom_groundplane_shadows_only_chk;

    SettingsRow custom_groundplane_altitude_row;
    NumericUpDownWithUnitParsing custom_groundplane_altitude_stepper;

    SettingsRow custom_groundplane_automatic_altitude_row;
    CheckBox custom_groundplane_automatic_altitude_chk;


    SettingsRow linear_workflow_usage_row;
    DropDown linear_workflow_usage_dd;

    /// <summary>
    /// Only their visibility is changed, toggled together with the ground plane and linear workflow
    /// rows in EnableDisableControls.
    /// </summary>
    LabelSeparator LabelSeparator1;
    LabelSeparator LabelSeparator2;

    CheckBox pre_process_colors_chk;
    SettingsRow pre_process_colors_row;

    CheckBox pre_process_textures_chk;
    SettingsRow pre_process_textures_row;

    NumericUpDownWithUnitParsing pre_process_gamma_stepper;
    SettingsRow pre_process_gamma_row;

    CheckBox post_process_framebuffer_chk;
    SettingsRow post_process_framebuffer_row;

    SettingsRow post_process_gamma_row;
    NumericUpDownWithUnitParsing post_process_gamma_stepper;

    /// <summary>
    /// Backing field for Modified, written by CheckModified and by the end of
    /// EnableDisableControls.
    /// </summary>
    private bool m_modified;
    public bool Modified {
      get => m_modified;
      set {
        // Comparing first means repeated writes of the same value raise nothing; for example false
        // followed by false gives no event, while false then true gives one.
        if (value != m_modified) {
          m_modified = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Modified)));
        }
      }
    }

    #endregion

    #region overrides
    /// <summary>
    /// Gets the caption that is displayed in the section header
    /// </summary>
    public override LocalizeStringPair Caption
    {
      // Fixed at construction; the section never changes its caption afterwards.
      get { return m_caption; }
    }

    /// <summary>
    /// Gets the height of the content section
    /// </summary>
    public override int SectionHeight { get { return Content.Height; } }

    /// <summary>
    /// Gets a bool that represents whether this section is hidden or not
    /// </summary>
    /// <returns>True if this section should  not be shown</returns>
    public override bool Hidden
    {
      // The section is always shown; visibility is handled row by row inside EnableDisableControls
      // instead.
      get { return false; }
    }

    #endregion

    #region methods

    /// <summary>
    /// Called when the containing page is shown
    /// </summary>
    public void OnShowPage()
    {
      // Only asks the view model to refresh its data; this method touches no control or row
      // directly.
      m_view_model.DisplayData();
    }


    /// <summary>
    /// Creates a new instance of the section.
    /// </summary>
    public ViewportSettingsSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm)
      : this(host, vm, null) { }

    /// <summary>
    /// Creates a new instance of the section.
    /// </summary>
    /// <param name="vm">view model</param>
    public ViewportSettingsSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, LabelColumnGroup columnGroup)
    {
      // A null column group is allowed and simply passed through to the section list factory.
      m_column_group = columnGroup;
      m_view_model = vm;
      // The first string is the untranslated key text and the second its localized form for the
      // current language.
      m_caption = new LocalizeStringPair("Viewport settings", Localization.LocalizeString("Viewport settings", 4038));
      // Subscribing before CreateUI runs is harmless only because the view model is not expected
      // to raise the notification while the constructor is still running; the handler needs the
      // rows that CreateUI creates.
      vm.PropertyChanged += ViewModelChanged;

      // Builds every control and row, then runs EnableDisableControls once so the initial
      // visibility and markers match the view model.
      CreateUI();
    }

    /// <summary>
    /// Reacts to a single property name only; ordinary value changes reach the controls through
    /// their data bindings instead.
    /// </summary>
    void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals(nameof(DisplayAttributesOptionsViewModel.EnableDisableControls))) {
        EnableDisableControls();
      }
    }

    /// <summary>
    /// Steps run in a fixed order: controls, then rows, then Content, then EnableDisableControls,
    /// which reads Content through ModifiedValues. Calling it again would replace every control and
    /// row.
    /// </summary>
    public void CreateUI()
    {
      LabelSeparator1 = new LabelSeparator();
      LabelSeparator2 = new LabelSeparator();


      dd_background = new DropDown();
      // Items and selection come from whatever DataContext the dropdown inherits, expected to be a
      // DisplayAttributesOptionsViewModel.
      dd_background.BindDataContext((c => c.DataStore), (DisplayAttributesOptionsViewModel m) => m.BackgroundModeDescriptions);
      // Bound after DataStore so the selected index refers to an already populated item list.
      dd_background.BindDataContext((c => c.SelectedIndex), (DisplayAttributesOptionsViewModel m) => m.SelectedBackgroundModeIndex);

      // Top and bottom padding use the page-wide row padding so this swatch lines up with the
      // other rows of the page.
      solid_color = new ColorDrawable("SolidColorEto") {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding,
          0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      // Outline and full width make the swatch fill its row; the gradient swatches below get the
      // same two settings.
      solid_color.DrawOutline = true;
      solid_color.FullWidth = true;

      fileNameControl = new FileNameControl("") {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding,
          0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      // The file name text follows the view model's BackgroundFileName through the DataContext
      // binding.
      fileNameControl.BindDataContext(c => c.FileName, (DisplayAttributesOptionsViewModel m) => m.BackgroundFileName);

      grad_top_color = new ColorDrawable("GradientTopColorEto") {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding,
          0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      grad_bottom_color = new ColorDrawable("GradientBottomColorEto") {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding,
          0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      grad_top_left_color = new ColorDrawable("GradientTopLeftColorEto") {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding,
          0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      grad_top_right_color = new ColorDrawable("GradientTopRightColorEto") {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding,
          0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      grad_bottom_left_color = new ColorDrawable("GradientBottomLeftColorEto") {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding,
          0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      grad_bottom_right_color = new ColorDrawable("GradientBottomRightColorEto") {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding,
          0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };
      // All six gradient swatches share the look of the solid color swatch; only the subset
      // matching the current fill mode is shown later.
      grad_top_color.DrawOutline = true;
      grad_bottom_color.DrawOutline = true;
      grad_top_left_color.DrawOutline = true;
      grad_top_right_color.DrawOutline = true;
      grad_bottom_left_color.DrawOutline = true;
      grad_bottom_right_color.DrawOutline = true;
      grad_top_color.FullWidth = true;
      grad_bottom_color.FullWidth = true;

      grad_top_left_color.FullWidth = true;
      grad_top_right_color.FullWidth = true;
      grad_bottom_left_color.FullWidth = true;
      grad_bottom_right_color.FullWidth = true;


      // Its selected index decides whether the four custom ground plane rows are shown: index 1
      // reveals them.
      groundplane_usage_dd = new DropDown();
      groundplane_usage_dd.BindDataContext((c => c.DataStore), (DisplayAttributesOptionsViewModel m) => m.GroundPlaneUsages);
      groundplane_usage_dd.BindDataContext((c => c.SelectedIndex), (DisplayAttributesOptionsViewModel m) => m.SelectedGroundplaneUsageIndex);

      custom_groundplane_on_chk = new CheckBox();
      custom_groundplane_on_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.CustomGroundPlaneOn);

      custom_groundplane_shadows_only_chk = new CheckBox();
      custom_groundplane_shadows_only_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.CustomGroundPlaneShadowOnly);

      // Two decimal places with the stepper arrows hidden, so the altitude is entered as text
      // only; the gamma fields below use the same setup.
      custom_groundplane_altitude_stepper = new NumericUpDownWithUnitParsing(true);
      custom_groundplane_altitude_stepper.DecimalPlaces = 2;
      custom_groundplane_altitude_stepper.ShowStepper = false;
      custom_groundplane_altitude_stepper.BindDataContext((c => c.Value), (DisplayAttributesOptionsViewModel m) => m.CustomGroundPlaneAltitude);

      custom_groundplane_automatic_altitude_chk = new CheckBox();
      custom_groundplane_automatic_altitude_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.CustomGroundPlaneAutomaticAltitude);

      linear_workflow_usage_dd = new DropDown();
      // This dropdown takes its items from GroundPlaneUsages, so it lists the same choices as the
      // ground plane dropdown; selecting index 1 reveals the linear workflow rows.
      linear_workflow_usage_dd.BindDataContext((c => c.DataStore), (DisplayAttributesOptionsViewModel m) => m.GroundPlaneUsages);
      linear_workflow_usage_dd.BindDataContext((c => c.SelectedIndex), (DisplayAttributesOptionsViewModel m) => m.LinearWorkflowUsageIndex);

      pre_process_colors_chk = new CheckBox();
      pre_process_colors_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.PreProcessColors);

      pre_process_textures_chk = new CheckBox();
      pre_process_textures_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.PreProcessTextures);

      // Bound to PreProcessGamma; shown only while the linear workflow index is 1.
      pre_process_gamma_stepper = new NumericUpDownWithUnitParsing(true);
      pre_process_gamma_stepper.DecimalPlaces = 2;
      pre_process_gamma_stepper.ShowStepper = false;
      pre_process_gamma_stepper.BindDataContext((c => c.Value), (DisplayAttributesOptionsViewModel m) => m.PreProcessGamma);

      // Bound to PostProcessFrameBuffer; shown only while the linear workflow index is 1.
      post_process_framebuffer_chk = new CheckBox();
      post_process_framebuffer_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.PostProcessFrameBuffer);

      post_process_gamma_stepper = new NumericUpDownWithUnitParsing(true);
      post_process_gamma_stepper.DecimalPlaces = 2;
      post_process_gamma_stepper.ShowStepper = false;
      post_process_gamma_stepper.BindDataContext((c => c.Value), (DisplayAttributesOptionsViewModel m) => m.PostProcessGamma);

      // Rows appear on screen in the order they are added below, so a new setting must be inserted
      // at the place it should occupy.
      var section = DisplayAttributesOptionsPage.NewSectionList(m_column_group);
      background_row = section.AddRow(Localization.LocalizeString("Background", 4039), dd_background);
      solid_color_row = section.AddRow(Localization.LocalizeString("Solid color", 4040), solid_color);
      filename_row = section.AddRow(Localization.LocalizeString("Filename:", 4047), fileNameControl);
      grad_top_color_row = section.AddRow(Localization.LocalizeString("Top color", 4041), grad_top_color);
      grad_bottom_color_row = section.AddRow(Localization.LocalizeString("Bottom color", 4042), grad_bottom_color);
      grad_top_left_color_row = section.AddRow(Localization.LocalizeString("Top left color", 4043), grad_top_left_color);
      grad_top_right_color_row = section.AddRow(Localization.LocalizeString("Top right color", 4044), grad_top_right_color);
      grad_bottom_left_color_row = section.AddRow(Localization.LocalizeString("Bottom left color", 4045), grad_bottom_left_color);
      grad_bottom_right_color_row = section.AddRow(Localization.LocalizeString("Bottom right color", 4046), grad_bottom_right_color);
      grounplane_usage_row = section.AddRow(Localization.LocalizeString("Ground plane settings", 4048), groundplane_usage_dd);
      // Check box settings go through AddCheckBox rather than AddRow; the returned row is kept in
      // the same way.
      custom_groundplane_on_row = section.AddCheckBox(Localization.LocalizeString("On", 4049), custom_groundplane_on_chk);
      custom_groundplane_shadows_only_row = section.AddCheckBox(Localization.LocalizeString("Shadow only", 4050), custom_groundplane_shadows_only_chk);
      custom_groundplane_altitude_row = section.AddRow(Localization.LocalizeString("Altitude", 4051), custom_groundplane_altitude_stepper);
      custom_groundplane_automatic_altitude_row = section.AddCheckBox(Localization.LocalizeString("Automatic altitude", 4052), custom_groundplane_automatic_altitude_chk);
      linear_workflow_usage_row = section.AddRow(Localization.LocalizeString("Linear workflow settings", 4053), linear_workflow_usage_dd);
      pre_process_colors_row = section.AddCheckBox(Localization.LocalizeString("Adjust input colors", 4054), pre_process_colors_chk);
      pre_process_textures_row = section.AddCheckBox(Localization.LocalizeString("Adjust input textures", 4055), pre_process_textures_chk);
      pre_process_gamma_row = section.AddRow(Localization.LocalizeString("Input gamma", 4056), pre_process_gamma_stepper);
      post_process_framebuffer_row = section.AddCheckBox(Localization.LocalizeString("Adjust output image", 4057), post_process_framebuffer_chk);
      post_process_gamma_row = section.AddRow(Localization.LocalizeString("Output image gamma", 4058), post_process_gamma_stepper);

      // Content must be set before EnableDisableControls runs, because its final step passes
      // Content to ModifiedValues.
      Content = section;

      // Applies the initial visibility and markers; until this call every row keeps the default
      // visibility given by the section list.
      EnableDisableControls();
    }

    /// <summary>
    /// Sets the default values of the controls in the section.
    /// </summary>
    public void SetDefaults()
    {
      // Copies all twenty settings back from CopyDisplayModeDescription into the live view model.
      // Row markers and Modified are not touched here; they are refreshed only when
      // EnableDisableControls or CheckModified next runs.
      m_view_model.SelectedBackgroundModeIndex = m_view_model.CopyDisplayModeDescription.SelectedBackgroundModeIndex;
      m_view_model.SolidColorEto = m_view_model.CopyDisplayModeDescription.SolidColorEto;
      m_view_model.BackgroundFileName = m_view_model.CopyDisplayModeDescription.BackgroundFileName;
      m_view_model.GradientTopColorEto = m_view_model.CopyDisplayModeDescription.GradientTopColorEto;
      m_view_model.GradientBottomColorEto = m_view_model.CopyDisplayModeDescription.GradientBottomColorEto;
      m_view_model.GradientTopLeftColorEto = m_view_model.CopyDisplayModeDescription.GradientTopLeftColorEto;
      m_view_model.GradientTopRightColorEto = m_view_model.CopyDisplayModeDescription.GradientTopRightColorEto;
      m_view_model.GradientBottomLeftColorEto = m_view_model.CopyDisplayModeDescription.GradientBottomLeftColorEto;
      m_view_model.GradientBottomRightColorEto = m_view_model.CopyDisplayModeDescription.GradientBottomRightColorEto;
      m_view_model.SelectedGroundplaneUsageIndex = m_view_model.CopyDisplayModeDescription.SelectedGroundplaneUsageIndex;
      m_view_model.CustomGroundPlaneOn = m_view_model.CopyDisplayModeDescription.CustomGroundPlaneOn;
      m_view_model.CustomGroundPlaneShadowOnly = m_view_model.CopyDisplayModeDescription.CustomGroundPlaneShadowOnly;
      m_view_model.CustomGroundPlaneAltitude = m_view_model.CopyDisplayModeDescription.CustomGroundPlaneAltitude;
      m_view_model.CustomGroundPlaneAutomaticAltitude = m_view_model.CopyDisplayModeDescription.CustomGroundPlaneAutomaticAltitude;
      m_view_model.LinearWorkflowUsageIndex = m_view_model.CopyDisplayModeDescription.LinearWorkflowUsageIndex;
      m_view_model.PreProcessColors = m_view_model.CopyDisplayModeDescription.PreProcessColors;
      m_view_model.PreProcessTextures = m_view_model.CopyDisplayModeDescription.PreProcessTextures;
      m_view_model.PreProcessGamma = m_view_model.CopyDisplayModeDescription.PreProcessGamma;
      m_view_model.PostProcessFrameBuffer = m_view_model.CopyDisplayModeDescription.PostProcessFrameBuffer;
      m_view_model.PostProcessGamma = m_view_model.CopyDisplayModeDescription.PostProcessGamma;
    }

    /// <summary>
    /// Checks to see if any of the state has been modified within this section
    /// </summary>
    /// <returns>True when state has been changed and has not been applied</returns>
    public bool CheckModified()
    {
      // Modes that are not built-in always report false here, and Modified is left unchanged.
      if (!m_view_model.BuiltIn) return false;

      // Stays false unless at least one of the twenty comparisons below finds a difference.
      bool modified = false;

      // The same twenty properties appear in SetDefaults and EnableDisableControls, so a new
      // setting must be added to all three. Comparisons use plain != with no tolerance, so for
      // example a gamma of 2.2 against 2.21 counts as modified.
      if (
        (m_view_model.CopyDisplayModeDescription.SelectedBackgroundModeIndex != m_view_model.SelectedBackgroundModeIndex)
        || (m_view_model.CopyDisplayModeDescription.SolidColorEto != m_view_model.SolidColorEto)
        || (m_view_model.CopyDisplayModeDescription.BackgroundFileName != m_view_model.BackgroundFileName)
        || (m_view_model.CopyDisplayModeDescription.GradientTopColorEto != m_view_model.GradientTopColorEto)
        || (m_view_model.CopyDisplayModeDescription.GradientBottomColorEto != m_view_model.GradientBottomColorEto)
        || (m_view_model.CopyDisplayModeDescription.GradientTopLeftColorEto != m_view_model.GradientTopLeftColorEto)
        || (m_view_model.CopyDisplayModeDescription.GradientTopRightColorEto != m_view_model.GradientTopRightColorEto)
        || (m_view_model.CopyDisplayModeDescription.GradientBottomLeftColorEto != m_view_model.GradientBottomLeftColorEto)
        || (m_view_model.CopyDisplayModeDescription.GradientBottomRightColorEto != m_view_model.GradientBottomRightColorEto)
        || (m_view_model.CopyDisplayModeDescription.SelectedGroundplaneUsageIndex != m_view_model.SelectedGroundplaneUsageIndex)
        || (m_view_model.CopyDisplayModeDescription.CustomGroundPlaneOn != m_view_model.CustomGroundPlaneOn)
        || (m_view_model.CopyDisplayModeDescription.CustomGroundPlaneShadowOnly != m_view_model.CustomGroundPlaneShadowOnly)
        || (m_view_model.CopyDisplayModeDescription.CustomGroundPlaneAltitude != m_view_model.CustomGroundPlaneAltitude)
        || (m_view_model.CopyDisplayModeDescription.CustomGroundPlaneAutomaticAltitude != m_view_model.CustomGroundPlaneAutomaticAltitude)
        || (m_view_model.CopyDisplayModeDescription.LinearWorkflowUsageIndex != m_view_model.LinearWorkflowUsageIndex)
        || (m_view_model.CopyDisplayModeDescription.PreProcessColors != m_view_model.PreProcessColors)
        || (m_view_model.CopyDisplayModeDescription.PreProcessTextures != m_view_model.PreProcessTextures)
        || (m_view_model.CopyDisplayModeDescription.PreProcessGamma != m_view_model.PreProcessGamma)
        || (m_view_model.CopyDisplayModeDescription.PostProcessFrameBuffer != m_view_model.PostProcessFrameBuffer)
        || (m_view_model.CopyDisplayModeDescription.PostProcessGamma != m_view_model.PostProcessGamma)
        )
        modified = true;

      // Storing through the property raises PropertyChanged only when the result differs from the
      // previous check.
      Modified = modified;
      return modified;
    }

    /// <summary>
    /// Recomputes row markers and row visibility from the view model; it runs at the end of
    /// CreateUI and again whenever the view model reports EnableDisableControls.
    /// </summary>
    void EnableDisableControls()
    {
      // Modified markers are only updated for built-in display modes. For other modes these rows
      // keep whatever state they last had.
      if (m_view_model.BuiltIn) {
        // Each row's marker uses the same comparison as the matching term in CheckModified, so a
        // marked row means that value differs from CopyDisplayModeDescription.
        background_row.Modified = (m_view_model.CopyDisplayModeDescription.SelectedBackgroundModeIndex != m_view_model.SelectedBackgroundModeIndex);
        solid_color_row.Modified = (m_view_model.CopyDisplayModeDescription.SolidColorEto != m_view_model.SolidColorEto);
        filename_row.Modified = (m_view_model.CopyDisplayModeDescription.BackgroundFileName != m_view_model.BackgroundFileName);
        grad_top_color_row.Modified = (m_view_model.CopyDisplayModeDescription.GradientTopColorEto != m_view_model.GradientTopColorEto);
        grad_bottom_color_row.Modified = (m_view_model.CopyDisplayModeDescription.GradientBottomColorEto != m_view_model.GradientBottomColorEto);
        grad_top_left_color_row.Modified = (m_view_model.CopyDisplayModeDescription.GradientTopLeftColorEto != m_view_model.GradientTopLeftColorEto);
        grad_top_right_color_row.Modified = (m_view_model.CopyDisplayModeDescription.GradientTopRightColorEto != m_view_model.GradientTopRightColorEto);
        grad_bottom_left_color_row.Modified = (m_view_model.CopyDisplayModeDescription.GradientBottomLeftColorEto != m_view_model.GradientBottomLeftColorEto);
        grad_bottom_right_color_row.Modified = (m_view_model.CopyDisplayModeDescription.GradientBottomRightColorEto != m_view_model.GradientBottomRightColorEto);
        grounplane_usage_row.Modified = (m_view_model.CopyDisplayModeDescription.SelectedGroundplaneUsageIndex != m_view_model.SelectedGroundplaneUsageIndex);
        custom_groundplane_on_row.Modified = (m_view_model.CopyDisplayModeDescription.CustomGroundPlaneOn != m_view_model.CustomGroundPlaneOn);
        custom_groundplane_shadows_only_row.Modified = (m_view_model.CopyDisplayModeDescription.CustomGroundPlaneShadowOnly != m_view_model.CustomGroundPlaneShadowOnly);
        custom_groundplane_altitude_row.Modified = (m_view_model.CopyDisplayModeDescription.CustomGroundPlaneAltitude != m_view_model.CustomGroundPlaneAltitude);
        custom_groundplane_automatic_altitude_row.Modified = (m_view_model.CopyDisplayModeDescription.CustomGroundPlaneAutomaticAltitude != m_view_model.CustomGroundPlaneAutomaticAltitude);
        linear_workflow_usage_row.Modified = (m_view_model.CopyDisplayModeDescription.LinearWorkflowUsageIndex != m_view_model.LinearWorkflowUsageIndex);
        pre_process_colors_row.Modified = (m_view_model.CopyDisplayModeDescription.PreProcessColors != m_view_model.PreProcessColors);
        pre_process_textures_row.Modified = (m_view_model.CopyDisplayModeDescription.PreProcessTextures != m_view_model.PreProcessTextures);
        pre_process_gamma_row.Modified = (m_view_model.CopyDisplayModeDescription.PreProcessGamma != m_view_model.PreProcessGamma);
        post_process_framebuffer_row.Modified = (m_view_model.CopyDisplayModeDescription.PostProcessFrameBuffer != m_view_model.PostProcessFrameBuffer);
        post_process_gamma_row.Modified = (m_view_model.CopyDisplayModeDescription.PostProcessGamma != m_view_model.PostProcessGamma);
      }

      // Background rows follow the live FillMode of DisplayModeDescription, not
      // SelectedBackgroundModeIndex. Exactly one group is shown: solid color, bitmap file name,
      // the two 2-color gradient rows, or the four 4-color gradient rows.
      solid_color_row.Visible = (m_view_model.DisplayModeDescription.DisplayAttributes.FillMode == DisplayPipelineAttributes.FrameBufferFillMode.SolidColor);
      filename_row.Visible = (m_view_model.DisplayModeDescription.DisplayAttributes.FillMode == DisplayPipelineAttributes.FrameBufferFillMode.Bitmap);
      grad_top_color_row.Visible = (m_view_model.DisplayModeDescription.DisplayAttributes.FillMode == DisplayPipelineAttributes.FrameBufferFillMode.Gradient2Color);
      grad_bottom_color_row.Visible = (m_view_model.DisplayModeDescription.DisplayAttributes.FillMode == DisplayPipelineAttributes.FrameBufferFillMode.Gradient2Color);
      grad_top_left_color_row.Visible = (m_view_model.DisplayModeDescription.DisplayAttributes.FillMode == DisplayPipelineAttributes.FrameBufferFillMode.Gradient4Color);
      grad_top_right_color_row.Visible = (m_view_model.DisplayModeDescription.DisplayAttributes.FillMode == DisplayPipelineAttributes.FrameBufferFillMode.Gradient4Color);
      grad_bottom_left_color_row.Visible = (m_view_model.DisplayModeDescription.DisplayAttributes.FillMode == DisplayPipelineAttributes.FrameBufferFillMode.Gradient4Color);
      grad_bottom_right_color_row.Visible = (m_view_model.DisplayModeDescription.DisplayAttributes.FillMode == DisplayPipelineAttributes.FrameBufferFillMode.Gradient4Color);

      // The ground plane and linear workflow groups are offered only for display modes that
      // support shading.
      if (m_view_model.DisplayModeDescription.SupportsShading) {
        LabelSeparator1.Visible = true;
        grounplane_usage_row.Visible = true;
        // Index 1 in the usage list shows all four custom ground plane rows; any other index, for
        // example 0, hides them all.
        if (1 == m_view_model.SelectedGroundplaneUsageIndex) {
          custom_groundplane_on_row.Visible = true;
          custom_groundplane_shadows_only_row.Visible = true;
          custom_groundplane_altitude_row.Visible = true;
          custom_groundplane_automatic_altitude_row.Visible = true;
        } else {
          custom_groundplane_on_row.Visible = false;
          custom_groundplane_shadows_only_row.Visible = false;
          custom_groundplane_altitude_row.Visible = false;
          custom_groundplane_automatic_altitude_row.Visible = false;
        }
        // The linear workflow dropdown and its separator stay visible whenever shading is
        // supported, whatever the ground plane choice is.
        linear_workflow_usage_row.Visible = true;
        LabelSeparator2.Visible = true;
        // Index 1 shows the five linear workflow rows; any other index hides all five.
        if (1 == m_view_model.LinearWorkflowUsageIndex) {
          pre_process_colors_row.Visible = true;
          pre_process_textures_row.Visible = true;
          pre_process_gamma_row.Visible = true;
          post_process_framebuffer_row.Visible = true;
          post_process_gamma_row.Visible = true;
        } else {
          pre_process_colors_row.Visible = false;
          pre_process_textures_row.Visible = false;
          pre_process_gamma_row.Visible = false;
          post_process_framebuffer_row.Visible = false;
          post_process_gamma_row.Visible = false;
        }
      } else {
        // Without shading support every ground plane and linear workflow row is hidden whatever
        // the selected indices are, although their Modified markers were still computed above.
        LabelSeparator1.Visible = false;
        grounplane_usage_row.Visible = false;
        custom_groundplane_on_row.Visible = false;
        custom_groundplane_shadows_only_row.Visible = false;
        custom_groundplane_altitude_row.Visible = false;
        custom_groundplane_automatic_altitude_row.Visible = false;
        LabelSeparator2.Visible = false;
        linear_workflow_usage_row.Visible = false;
        pre_process_colors_row.Visible = false;
        pre_process_textures_row.Visible = false;
        pre_process_gamma_row.Visible = false;
        post_process_framebuffer_row.Visible = false;
        post_process_gamma_row.Visible = false;
      }

      // For built-in modes, Modified is taken here from the rows inside Content via
      // ModifiedValues, while CheckModified derives it from direct comparisons; for other modes
      // the flag keeps its last value.
      if (m_view_model.BuiltIn) {
        Modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
      }
    }
    #endregion
  }
}
#pragma warning restore 1591
