/*
 * Builds and runs the shadows page of the display mode options. The page edits a
 * DisplayAttributesOptionsViewModel that serves as both its DataContext and its m_viewModel. The
 * host creates the page through NewHost, and nothing visible is built until the first OnShowPage.
 * That call runs InitializeControls to create controls and bind them to view model properties,
 * then InitializeLayout to nest them in tables, subscribe to PropertyChanged and set the first
 * captions, then PopulateControls. From then on, ViewModelChanged keeps the value captions and
 * modified highlights current, while CheckModified and EnableDisableControls compare the view
 * model with CopyDisplayModeDescription to mark the page in the host navigation. OnApply, OnCancel
 * and OnDefaults write settings back through ModifyViewportProperties.
 */
using Eto.Drawing;
using Eto.Forms;
using Slider = Eto.Forms.Slider;
using Rhino.UI.Controls;
using Rhino.UI.Internal;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.ComponentModel;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// The content is an Eto Panel whose Content stays empty until the first OnShowPage replaces it
  /// with a scrollable table. The IOptionsPage callbacks below are what the host invokes on it.
  /// </summary>
  class ShadowsAttributesOptionsPage : Panel, IOptionsPage, IInternalOptionsPage
  {
    /// <summary>
    /// This is the live view model that every binding, caption method and modified check reads. It
    /// is assigned once in the constructor and exposed through ViewModel.
    /// </summary>
    private DisplayAttributesOptionsViewModel m_viewModel;

    /// <summary>
    /// The constructor sets this to "Shadows".
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Reads through the view model's DisplayModeDescription, so it works before any controls
    /// exist, because the view model is stored in the constructor.
    /// </summary>
    public Guid DisplayModeId
    {
      get { return ViewModel.DisplayModeDescription.Id; }
    }


    /// <summary>
    /// Gets the view model used by this page
    /// </summary>
    public DisplayAttributesOptionsViewModel ViewModel
    {
      get { return m_viewModel; }
    }

    /// <summary>
    /// Each derived class must define the creation of the host page
    /// </summary>
    /// <returns></returns>
    public static OptionsPageHost NewHost(uint doc_sn, Rhino.Display.DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
    {
      // Passes a factory lambda instead of a page, so the host builds the page later and hands
      // itself in as the host argument. The lambda passes no DisplayModeListItem, so a page made
      // here keeps m_list_item null and skips every list-item update.
      return new OptionsPageHost(OptionsDialogPage.PageType.Child,
                                 Localization.LocalizeString("Shadows", 3851),
                                 "Shadows",
                                 Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg,
                                 true, false, host => new ShadowsAttributesOptionsPage(host, vm, dmd), null);
    }

    /// <summary>
    /// Holds the object returned by vm.Clone() when the page was constructed, before any edits made
    /// through this page's controls. OnCancel writes viewport properties from it instead of from
    /// m_viewModel.
    /// </summary>
    private DisplayAttributesOptionsViewModel RestoreViewModel;


    public ShadowsAttributesOptionsPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, Rhino.Display.DisplayModeDescription dmd, DisplayModeListItem item = null)
    {
      // Host is a get-only auto property, so it can be set only here. Later code still checks it
      // for null before styling the navigation entry.
      Host = host;
      // With DataContext set here, every BindDataContext call in InitializeControls binds to vm
      // without naming it.
      DataContext = vm;

      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      // RestoreViewModel keeps only the result of this Clone call.
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();

      // The item is null unless the caller passes one. CheckModified and EnableDisableControls
      // test for null before setting its Modified flag.
      m_list_item = item;
      Name = "Shadows";
      m_viewModel = vm;
    }

    /// <summary>
    /// EnableDisableControls never disables the shadows-on label, check box and table, so shadows
    /// can still be switched back on while every other group is greyed out.
    /// </summary>
    Label shadows_on_lb;
    CheckBox shadows_on_chk;
    TableLayout shadows_on_table;

    /// <summary>
    /// Covers 0 to 256 in ticks of 8. Its caption shows the memory computed from
    /// GetShadowMapSize(), not this slider's own number.
    /// </summary>
    Slider memory_usage_slider;
    Label memory_usage_lb;
    TableLayout memory_usage_table;
    /// <summary>
    /// This is the caption without a value. SetShadowMemeoryText appends the size to this stored
    /// string, not to the label's current text, so repeated updates do not pile suffixes onto one
    /// another.
    /// </summary>
    string memory_usage_text;

    /// <summary>
    /// These are base captions for the other six slider groups. Each matching Set*Text method
    /// rebuilds its label from one of these plus the current view model value.
    /// </summary>
    string skylight_shadow_quality_text;
    string soft_edge_quality_text;
    string edge_blurring_quality_text;
    string self_shadowing_artifacts_text;
    string transparent_objects_text;
    string camera_based_clipping_bubble_text;

    //Labels below memory usage slider
    Label memory_usage_min_top_lb;
    /// <summary>
    /// Each end of the memory slider has two labels, a top word and a hint row beneath it, laid out
    /// in two rows of one table.
    /// </summary>
    Label memory_usage_min_bottom_lb;

    /// <summary>
    /// These mirror the minimum labels on the right-hand end of the memory slider.
    /// </summary>
    Label memory_usage_max_top_lb;
    Label memory_usage_max_bottom_lb;

    //slider layout for skypalute quality
    Label skylight_shadow_quality_lb;
    /// <summary>
    /// Edits SkylightShadowQuality in whole steps from 0 to 8.
    /// </summary>
    Slider skylight_shadow_quality_slider;

    //Labels below for skypalute quality slider
    Label skylight_shadow_quality_min_lb;
    /// <summary>
    /// These end labels sit under the slider ends; they are static and never change with the value.
    /// </summary>
    Label skylight_shadow_quality_max_lb;

    TableLayout skylight_shadow_quality_table;

    //slider layout for soft edge quality
    Label soft_edge_quality_lb;
    /// <summary>
    /// Edits ShadowSoftEdgeQuality in whole steps from 0 to 12.
    /// </summary>
    Slider soft_edge_quality_slider;

    //Labels below for soft edge quality slider
    Label soft_edge_quality_min_lb;
    Label soft_edge_quality_max_lb;

    TableLayout soft_edge_quality_table;

    //slider layout for edge blurring quality
    Label edge_blurring_quality_lb;
    /// <summary>
    /// Edits ShadowEdgeBlur through a double-typed binding over 0 to 16.
    /// </summary>
    Slider edge_blurring_quality_slider;

    //Lables below for edge blurring quality slider
    Label edge_blurring_quality_min_lb;
    Label edge_blurring_quality_max_lb;
    TableLayout edge_blurring_quality_table;

      //slider layout for self shadowing artifacts
    Label self_shadowing_artifacts_lb;
    /// <summary>
    /// Edits the view model property ShadowBiasX, although its caption speaks of self shadowing
    /// artifacts. ViewModelChanged and CheckModified use the property name.
    /// </summary>
    Slider self_shadowing_artifacts_slider;
    //lables below for self shadowing artifacts slider
    Label self_shadowing_artifacts_min_lb;
    Label self_shadowing_artifacts_max_lb;
    TableLayout self_shadowing_artifacts_table;

      //slider layout for transparent objects
    Label transparent_objects_lb;
    /// <summary>
    /// Edits ShadowTransparencyTolerance from 0 to 100.
    /// </summary>
    Slider transparent_objects_slider;
    //labels below transparent objectst slider
    Label transparent_objects_min_lb;
    Label transparent_objects_max_lb;

    TableLayout transparent_objects_table;

    //slider layout for camera based clipping bubble
    Label camera_based_clipping_bubble_lb;
    /// <summary>
    /// Edits ShadowClippingRadius through a float-typed binding over 0 to 100.
    /// </summary>
    Slider camera_based_clipping_bubble_slider;

    //lables below camera based clipping bubble slider
    Label camera_based_clipping_bubble_min_lb;
    Label camera_based_clipping_bubble_max_lb;
    TableLayout camera_based_clipping_bubble_table;

    //shadow color
    Label shadow_color_lb;
    /// <summary>
    /// Shows the shadow color next to its label. The highlight logic compares ShadowColorEto on the
    /// view model, not this control.
    /// </summary>
    ColorDrawable shadow_color;
    TableLayout shadow_color_table;

    //shadow intenity
    Label shadow_intensity_lb;
    Slider shadow_intensity_slider;
    /// <summary>
    /// Shares ShadowIntensity with shadow_intensity_slider, so the slider and the stepper edit one
    /// value from two controls.
    /// </summary>
    NumericUpDownWithUnitParsing shadow_intensity_stepper;
    TableLayout shadow_intensity_table;

    //shadows ignore user defined clipping planes
    CheckBox m_shadows_ignore_user_edfinied_clipping_planes_chk;
    /// <summary>
    /// The check box carries its own text and receives the modified tint directly, because it has
    /// no separate label.
    /// </summary>
    TableLayout m_shadows_ignore_user_edfinied_clipping_planes_table;


    /// <summary>
    /// Creates every label and input and binds each input to one view model property through the
    /// DataContext. It must run before InitializeLayout, which places these fields into tables, and
    /// it runs only once because OnShowPage guards it with the created flag.
    /// </summary>
    void InitializeControls()
    {
      shadows_on_lb = new Label { TextAlignment = TextAlignment.Right, Text = Localization.LocalizeString("Shadows On", 3852) };
      // The seven slider captions are stored in fields so the Set*Text methods can append live
      // values later. The plain text assigned to these labels here is replaced as soon as
      // InitializeLayout calls those methods.
      memory_usage_text = Localization.LocalizeString("Video Memory Usage / Shadow size ", 3853);
      memory_usage_lb = new Label { TextAlignment = TextAlignment.Center, Text = memory_usage_text };
      memory_usage_min_top_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Minimum", 3854) };
      memory_usage_min_bottom_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("(grainy shadows)", 3855) };
      memory_usage_max_top_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Maximum", 3856) };
      memory_usage_max_bottom_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("(sharper shadows)", 3857) };
      skylight_shadow_quality_text = Localization.LocalizeString("Skylight shadow quality ", 3858);
      skylight_shadow_quality_lb = new Label { TextAlignment = TextAlignment.Center, Text = skylight_shadow_quality_text };
      skylight_shadow_quality_min_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Lowest", 3859) };
      skylight_shadow_quality_max_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Highest", 3860) };
      soft_edge_quality_text = Localization.LocalizeString("Soft Edge Quality / Speed ", 3861);
      soft_edge_quality_lb = new Label { TextAlignment = TextAlignment.Center, Text = soft_edge_quality_text };
      soft_edge_quality_min_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("None/Faster", 3862) };
      soft_edge_quality_max_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Softer/Slower", 3863) };
      edge_blurring_quality_text = Localization.LocalizeString("Edge Blurring ", 3864);
      edge_blurring_quality_lb = new Label { TextAlignment = TextAlignment.Center, Text = edge_blurring_quality_text };
      edge_blurring_quality_min_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("No Blurring", 3865) };
      edge_blurring_quality_max_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Max Blurring", 3866) };
      self_shadowing_artifacts_text = Localization.LocalizeString("Self Shadowing Artifacts ", 3867);
      self_shadowing_artifacts_lb = new Label { TextAlignment = TextAlignment.Center, Text = self_shadowing_artifacts_text };
      self_shadowing_artifacts_min_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Dirty", 3868) };
      self_shadowing_artifacts_max_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Cleaner", 3869) };
      transparent_objects_text = Localization.LocalizeString("Transparent Objects ", 3870);
      transparent_objects_lb = new Label { TextAlignment = TextAlignment.Center, Text = transparent_objects_text };
      transparent_objects_min_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Never cast shadows", 3871) };
      transparent_objects_max_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Always cast shadows", 3872) };
      camera_based_clipping_bubble_text = Localization.LocalizeString("Camera Based Clipping Bubble ", 3873);
      camera_based_clipping_bubble_lb = new Label { TextAlignment = TextAlignment.Center, Text = camera_based_clipping_bubble_text };
      camera_based_clipping_bubble_min_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("None", 3874) };
      camera_based_clipping_bubble_max_lb = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Maximum Radius", 3875) };
      shadow_color_lb = new Label { TextAlignment = TextAlignment.Left, Text = Localization.LocalizeString("Shadow Color", 3876) };
      shadow_intensity_lb = new Label { TextAlignment = TextAlignment.Left, Text = Localization.LocalizeString("Shadow Intensity %", 3877) };

      //new stuff
      shadows_on_chk = new CheckBox();
      // CheckBox.Checked is a nullable bool in Eto, so the binding value type is bool? and not
      // bool.
      shadows_on_chk.BindDataContext<CheckBox, DisplayAttributesOptionsViewModel, bool?>(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShadowsOn);

      memory_usage_slider = new Slider();
      // A tick every 8 across 0 to 256 gives 32 intervals.
      memory_usage_slider.TickFrequency = 8;
      memory_usage_slider.MinValue = 0;
      memory_usage_slider.MaxValue = 256;
      memory_usage_slider.BindDataContext<Slider, DisplayAttributesOptionsViewModel, int>(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.ShadowMemoryUsage);

      skylight_shadow_quality_slider = new Slider();
      // A tick frequency of 1 across 0 to 8 marks every one of the 9 positions.
      skylight_shadow_quality_slider.TickFrequency = 1;
      skylight_shadow_quality_slider.MinValue = 0;
      skylight_shadow_quality_slider.MaxValue = 8;
      skylight_shadow_quality_slider.BindDataContext<Slider, DisplayAttributesOptionsViewModel, int>(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.SkylightShadowQuality);

      soft_edge_quality_slider = new Slider();
      // The range 0 to 12 gives 13 positions, each marked.
      soft_edge_quality_slider.TickFrequency = 1;
      soft_edge_quality_slider.MinValue = 0;
      soft_edge_quality_slider.MaxValue = 12;
      soft_edge_quality_slider.BindDataContext<Slider, DisplayAttributesOptionsViewModel, int>(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.ShadowSoftEdgeQuality);

      edge_blurring_quality_slider = new Slider();
      edge_blurring_quality_slider.TickFrequency = 1;
      edge_blurring_quality_slider.MinValue = 0;
      edge_blurring_quality_slider.MaxValue = 16;
      // Eto's Slider.Value is an int, so this control feeds whole numbers from 0 to 16 through a
      // double-typed binding to ShadowEdgeBlur.
      edge_blurring_quality_slider.BindDataContext<Slider, DisplayAttributesOptionsViewModel, double>(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.ShadowEdgeBlur);

      self_shadowing_artifacts_slider = new Slider();
      self_shadowing_artifacts_slider.TickFrequency = 1;
      self_shadowing_artifacts_slider.MinValue = 0;
      self_shadowing_artifacts_slider.MaxValue = 16;
      // This uses the same 0 to 16 whole-step slider with a double-typed binding, here to
      // ShadowBiasX.
      self_shadowing_artifacts_slider.BindDataContext<Slider, DisplayAttributesOptionsViewModel, double>(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.ShadowBiasX);

      transparent_objects_slider = new Slider();
      // A tick every 5 across 0 to 100 gives 20 intervals.
      transparent_objects_slider.TickFrequency = 5;
      transparent_objects_slider.MinValue = 0;
      transparent_objects_slider.MaxValue = 100;
      transparent_objects_slider.BindDataContext<Slider, DisplayAttributesOptionsViewModel, int>(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.ShadowTransparencyTolerance);

      camera_based_clipping_bubble_slider = new Slider();
      // A tick every 4 across 0 to 100 gives 25 intervals. The binding type is float because it
      // targets ShadowClippingRadius.
      camera_based_clipping_bubble_slider.TickFrequency = 4;
      camera_based_clipping_bubble_slider.MinValue = 0;
      camera_based_clipping_bubble_slider.MaxValue = 100;
      camera_based_clipping_bubble_slider.BindDataContext<Slider, DisplayAttributesOptionsViewModel, float>(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.ShadowClippingRadius);

      //shadow color
      shadow_color = new ColorDrawable("ShadowColorEto", -1, -1);
      // The vertical padding uses the DisplayAttributesOptionsPage row constants that every group
      // table also uses, so the rows share one spacing.
      shadow_color.Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);
      shadow_color.DrawOutline = true;
      shadow_color.FullWidth = true;

      //shadow intensity
      shadow_intensity_slider = new Slider();
      // This slider sets no TickFrequency, unlike the seven group sliders above.
      shadow_intensity_slider.MinValue = 0;
      shadow_intensity_slider.MaxValue = 100;
      shadow_intensity_slider.BindDataContext<Slider, DisplayAttributesOptionsViewModel, int>(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.ShadowIntensity);

      // The stepper uses the same 0 to 100 range as the slider beside it, so either control can
      // reach every value the other can.
      shadow_intensity_stepper = new NumericUpDownWithUnitParsing(true);
      shadow_intensity_stepper.MinValue = 0;
      shadow_intensity_stepper.MaxValue = 100;

      // The binding value type is double here but int for the slider, even though both target
      // ShadowIntensity.
      shadow_intensity_stepper.BindDataContext<NumericUpDownWithUnitParsing, DisplayAttributesOptionsViewModel, double>(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.ShadowIntensity);

      //shadows ignore user defined clipping planes
      m_shadows_ignore_user_edfinied_clipping_planes_chk = new CheckBox();
      // This uses a nullable bool binding for the same reason as shadows_on_chk.
      m_shadows_ignore_user_edfinied_clipping_planes_chk.BindDataContext<CheckBox, DisplayAttributesOptionsViewModel, bool?>(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShadowsIgnoreUserDefinedClippingPlanes);
      m_shadows_ignore_user_edfinied_clipping_planes_chk.Text = Localization.LocalizeString("Shadows ignore user defined clipping planes", 3878);
    }

    /// <summary>
    /// Wraps each control group in its own TableLayout so a whole group can be enabled or disabled
    /// at once. It stacks the groups in one outer table inside a Scrollable, then hooks
    /// PropertyChanged and runs the refresh methods once. It reads the fields that
    /// InitializeControls filled, so it must run second.
    /// </summary>
    void InitializeLayout()
    {
      // The label and check box share one row. RowWidthSpacing separates them horizontally.
      shadows_on_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
            {
              new TableRow(
                shadows_on_lb,
                shadows_on_chk)
            }
      };

      // The middle cell holds an empty string with scaling on, so it takes all spare width and
      // pushes the minimum labels to the left edge and the maximum labels to the right, under the
      // slider's ends. This group has two such rows, one for the top words and one for the hints.
      TableLayout memory_usage_bottom_label_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
            {
              new TableRow(
                new TableCell(memory_usage_min_top_lb),
                new TableCell("", true),
                new TableCell(memory_usage_max_top_lb)
            ),
            new TableRow(
                new TableCell(memory_usage_min_bottom_lb),
                new TableCell("", true),
                new TableCell(memory_usage_max_bottom_lb)
              )
            }
      };
      // Stacks the caption, the slider and the end-label table as three rows. Every later slider
      // group repeats this shape.
      memory_usage_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
            {
              new TableRow(
                memory_usage_lb),
              new TableRow(
                 memory_usage_slider),
              new TableRow(
                  memory_usage_bottom_label_table
              )
            }
      };

      // Same end-label pattern with one row: Lowest on the left, Highest on the right, and a
      // stretching blank between them.
      TableLayout skylight_shadow_quality_bottom_label_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows = {
          new TableRow(
                new TableCell(skylight_shadow_quality_min_lb),
                new TableCell("", true),
                new TableCell(skylight_shadow_quality_max_lb)
          )
        }
      };
      // EnableDisableControls toggles this table, so disabling it greys out the caption, slider
      // and end labels together.
      skylight_shadow_quality_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
        {
          new TableRow(skylight_shadow_quality_lb),
          new TableRow(skylight_shadow_quality_slider),
          new TableRow(skylight_shadow_quality_bottom_label_table)
        }
      };


      TableLayout soft_edge_quality_bottom_label_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows = {
          new TableRow(
                new TableCell(soft_edge_quality_min_lb),
                new TableCell("", true),
                new TableCell(soft_edge_quality_max_lb)
          )
        }
      };
      soft_edge_quality_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
        {
          new TableRow(soft_edge_quality_lb),
          new TableRow(soft_edge_quality_slider),
          new TableRow(soft_edge_quality_bottom_label_table)
        }
      };


      // eqbt, ssabt, tobt and ccbct hold the same single-row end-label tables. Each is referenced
      // only by the group table built right after it.
      TableLayout eqbt = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows = {
          new TableRow(
                new TableCell(edge_blurring_quality_min_lb),
                new TableCell("", true),
                new TableCell(edge_blurring_quality_max_lb)
          )
        }
      };
      // The edge blurring group follows the caption, slider and end-label shape.
      edge_blurring_quality_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
        {
          new TableRow(edge_blurring_quality_lb),
          new TableRow(edge_blurring_quality_slider),
          new TableRow(eqbt)
        }
      };


      TableLayout ssabt = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows = {
          new TableRow(
                new TableCell(self_shadowing_artifacts_min_lb),
                new TableCell("", true),
                new TableCell(self_shadowing_artifacts_max_lb)
          )
        }
      };
      // The self shadowing group has the same three rows; its caption shows ShadowBiasX.
      self_shadowing_artifacts_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
        {
          new TableRow(self_shadowing_artifacts_lb),
          new TableRow(self_shadowing_artifacts_slider),
          new TableRow(ssabt)
        }
      };


      TableLayout tobt = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows = {
          new TableRow(
                new TableCell(transparent_objects_min_lb),
                new TableCell("", true),
                new TableCell(transparent_objects_max_lb)
          )
        }
      };
      // The transparent objects group has the same three rows, with end labels for never and
      // always casting shadows.
      transparent_objects_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
        {
          new TableRow(transparent_objects_lb),
          new TableRow(transparent_objects_slider),
          new TableRow(tobt)
        }
      };


      TableLayout ccbct = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows = {
          new TableRow(
                new TableCell(camera_based_clipping_bubble_min_lb),
                new TableCell("", true),
                new TableCell(camera_based_clipping_bubble_max_lb)
          )
        }
      };
      // The clipping bubble group is the last of the seven slider groups that get a live caption.
      camera_based_clipping_bubble_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
        {
          new TableRow(camera_based_clipping_bubble_lb),
          new TableRow(camera_based_clipping_bubble_slider),
          new TableRow(ccbct)
        }
      };

      // The label and the color swatch share one row.
      shadow_color_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
        {
          new TableRow(
            shadow_color_lb,
            shadow_color)
        }
      };

      // Only the slider cell scales, so it stretches between the fixed-width label and the
      // stepper.
      shadow_intensity_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
        {
          new TableRow(
          new TableCell(shadow_intensity_lb),
          new TableCell(shadow_intensity_slider, true),
          new TableCell(shadow_intensity_stepper))
        }
      };

      // A single-row table so this check box can be enabled and disabled like the other groups.
      m_shadows_ignore_user_edfinied_clipping_planes_table = new TableLayout()
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        Spacing = new Size(DisplayAttributesOptionsPage.RowWidthSpacing, 0),
        Rows =
        {
          new TableRow(m_shadows_ignore_user_edfinied_clipping_planes_chk)
        }
      };

      // The row order here is the order on screen. The padding is left 5, top 2, right 5, bottom
      // 10.
      var table = new TableLayout
      {
        Padding = new Padding(5, 2, 5, 10),
        Rows =
        {
          new TableRow(
            shadows_on_table),
          new TableRow(
            memory_usage_table),
          new TableRow(
            skylight_shadow_quality_table),
          new TableRow(
            soft_edge_quality_table),
          new TableRow(
            edge_blurring_quality_table),
          new TableRow(
            self_shadowing_artifacts_table),
          new TableRow(
            transparent_objects_table),
          new TableRow(
            camera_based_clipping_bubble_table),
          new TableRow(
            shadow_color_table),
          new TableRow(
            shadow_intensity_table),
          new TableRow(
            m_shadows_ignore_user_edfinied_clipping_planes_table),
            null // pad the end
        }
      };

      // The Scrollable lets the eleven stacked groups scroll inside the host when they do not fit.
      Content = new Scrollable()
      {
        Content = table
      };

      // Subscribing here, after every table exists, means a later PropertyChanged event cannot
      // reach a refresh method before its label or table has been created.
      m_viewModel.PropertyChanged += ViewModelChanged;

      // This must come after all tables are built because it sets their Enabled flags. The seven
      // caption calls that follow replace the plain captions from InitializeControls with caption
      // plus current value.
      EnableDisableControls();
      SetShadowMemeoryText();
      SetSkyLightShadowQualityText();
      SetSoftEdgeQualityText();
      SetEdgeBlurringText();
      SetSelfShadowingArtifactsText();
      SetTransparentObjectsText();
      SetCameraBasedClippingBubbleText();
    }

    /// <summary>
    /// Dispatches on the property name. The name "EnableDisableControls" is not a setting but a
    /// signal to recheck highlights, enabled state and the modified flag. Each slider property name
    /// refreshes only its own caption, and only one branch runs per event, so a ShadowMemoryUsage
    /// event updates the caption but not the highlight. Names not listed, such as ShadowsOn or
    /// ShadowIntensity, do nothing here.
    /// </summary>
    void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("EnableDisableControls"))
      {
        // Returns right after the recheck, so this event never touches any caption.
        EnableDisableControls();
        return;
      }
      else if (e.PropertyName.Equals("ShadowMemoryUsage"))
      {
        // The memory caption depends on GetShadowMapSize(), which this event is taken to have
        // changed.
        SetShadowMemeoryText();
      }
      else if (e.PropertyName.Equals("SkylightShadowQuality"))
      {
        SetSkyLightShadowQualityText();
      }
      else if (e.PropertyName.Equals("ShadowSoftEdgeQuality"))
      {
        SetSoftEdgeQualityText();
      }
      else if (e.PropertyName.Equals("ShadowEdgeBlur"))
      {
        SetEdgeBlurringText();
      }
      else if (e.PropertyName.Equals("ShadowBiasX"))
      {
        SetSelfShadowingArtifactsText();
      }
      else if (e.PropertyName.Equals("ShadowTransparencyTolerance"))
      {
        SetTransparentObjectsText();
      }
      else if (e.PropertyName.Equals("ShadowClippingRadius"))
      {
        SetCameraBasedClippingBubbleText();
      }
    }

    void SetCameraBasedClippingBubbleText()
    {
      // Rebuilds the label from the stored caption and the value's ToString. With a caption ending
      // in a space and a radius of 25, the label ends in "Bubble 25". Float formatting follows the
      // current culture.
      camera_based_clipping_bubble_lb.Text = camera_based_clipping_bubble_text + m_viewModel.ShadowClippingRadius.ToString();
    }

    void SetTransparentObjectsText()
    {
      // Appends the tolerance as a whole number, such as 40 for a slider set to 40.
      transparent_objects_lb.Text = transparent_objects_text + m_viewModel.ShadowTransparencyTolerance.ToString();
    }

    void SetSelfShadowingArtifactsText()
    {
      // ShadowBiasX is appended with its own ToString, so a fractional value set outside this
      // slider shows its decimals.
      self_shadowing_artifacts_lb.Text = self_shadowing_artifacts_text + m_viewModel.ShadowBiasX.ToString();
    }

    void SetEdgeBlurringText()
    {
      // Same caption-plus-value rebuild for ShadowEdgeBlur.
      edge_blurring_quality_lb.Text = edge_blurring_quality_text + m_viewModel.ShadowEdgeBlur.ToString();
    }

    void SetSoftEdgeQualityText()
    {
      // Same caption-plus-value rebuild for the soft edge quality step from 0 to 12.
      soft_edge_quality_lb.Text = soft_edge_quality_text + m_viewModel.ShadowSoftEdgeQuality.ToString();
    }

    void SetSkyLightShadowQualityText()
    {
      // Same caption-plus-value rebuild for the skylight quality step from 0 to 8.
      skylight_shadow_quality_lb.Text = skylight_shadow_quality_text + m_viewModel.SkylightShadowQuality.ToString();
    }

    /// <summary>
    /// Shows the shadow map's memory rather than the slider number. It takes GetShadowMapSize()
    /// squared times 4 bytes per pixel, then scales the result to KB, MB or GB by integer division,
    /// which truncates.
    /// </summary>
    void SetShadowMemeoryText()
    {
      // These are binary units: 1 MB is 1,048,576 bytes and 1 GB is 1,073,741,824 bytes. KB is
      // divided out as 1024 below.
      uint definition_mb = 1024U * 1024U;
      uint definition_gb = 1024U * 1024U * 1024U;

      //4 bytes a pixel for 32-bit map
      uint memory_usage = (uint)(m_viewModel.GetShadowMapSize() * m_viewModel.GetShadowMapSize() * 4);

      // With a map size of 4096, 4096 × 4096 × 4 = 67,108,864 bytes, which is at least 1 MB and
      // below 1 GB, so the text is "64MB". Size 256 gives 262,144 bytes, under 1 MB, so "256KB".
      // Size 1500 gives 9,000,000 bytes, and 9,000,000 / 1,048,576 truncates to "8MB".
      string add_text = "";
      if (memory_usage < definition_gb)
      {
        if (memory_usage < definition_mb)
        {
          add_text = (memory_usage / 1024).ToString() + "KB";
        }
        else
        {
          add_text = (memory_usage / definition_mb).ToString() + "MB";
        }
      }
      else
      {
        // Size 16384 gives exactly 1,073,741,824 bytes, which is not below 1 GB, so the text is
        // "1GB".
        add_text = (memory_usage / definition_gb).ToString() + "GB";
      }
      // The stored caption ends in a space, so the unit text follows it directly, as in "...Shadow
      // size 64MB".
      memory_usage_lb.Text = memory_usage_text + add_text;
    }

    /// <summary>
    /// Returns false at once for a view model that is not BuiltIn, and leaves the host navigation
    /// style and the list item untouched in that case. Otherwise it compares the eleven settings
    /// with CopyDisplayModeDescription in an else-if chain that stops at the first difference,
    /// because one difference is enough to mark the page.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_viewModel.BuiltIn)
      {
        return false;
      }

      bool modified = false;

      // CopyDisplayModeDescription is the reference that both this method and
      // EnableDisableControls compare against. OnDefaults copies its values back into the view
      // model.
      if (m_viewModel.CopyDisplayModeDescription.ShadowsOn != m_viewModel.ShadowsOn)
      {
        modified = true;
      }
      else if (m_viewModel.CopyDisplayModeDescription.ShadowMemoryUsage != m_viewModel.ShadowMemoryUsage)
      {
        modified = true;
      }
      else if (m_viewModel.CopyDisplayModeDescription.SkylightShadowQuality != m_viewModel.SkylightShadowQuality)
      {
        modified = true;
      }
      else if (m_viewModel.CopyDisplayModeDescription.ShadowSoftEdgeQuality != m_viewModel.ShadowSoftEdgeQuality)
      {
        modified = true;
      }
      else if (m_viewModel.CopyDisplayModeDescription.ShadowEdgeBlur != m_viewModel.ShadowEdgeBlur)
      {
        modified = true;
      }
      else if (m_viewModel.CopyDisplayModeDescription.ShadowBiasX != m_viewModel.ShadowBiasX)
      {
        modified = true;
      }
      else if (m_viewModel.CopyDisplayModeDescription.ShadowTransparencyTolerance != m_viewModel.ShadowTransparencyTolerance)
      {
        modified = true;
      }
      else if (m_viewModel.CopyDisplayModeDescription.ShadowClippingRadius != m_viewModel.ShadowClippingRadius)
      {
        modified = true;
      }
      else if (m_viewModel.CopyDisplayModeDescription.ShadowColorEto != m_viewModel.ShadowColorEto)
      {
        // The color is compared through ShadowColorEto on both sides, not through the shadow_color
        // control.
        modified = true;
      }
      else if (m_viewModel.CopyDisplayModeDescription.ShadowIntensity != m_viewModel.ShadowIntensity)
      {
        modified = true;
      }
      else if (m_viewModel.CopyDisplayModeDescription.ShadowsIgnoreUserDefinedClippingPlanes != m_viewModel.ShadowsIgnoreUserDefinedClippingPlanes)
      {
        modified = true;
      }

      // A modified page gets bold navigation text, plain blue or the lighter blue 72,137,255 in
      // dark mode. An unmodified page resets to Color.Empty and normal weight.
      if (Host != null)
      {
        if (modified)
        {
          Host.NavigationTextColor = Rhino.Runtime.HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255) : System.Drawing.Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          Host.NavigationTextColor = System.Drawing.Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }

      // The "is object" test is a null check; the item is null for pages made through NewHost.
      if (m_list_item is object)
      {
        m_list_item.Modified = modified;
      }
      return modified;
    }

    DisplayModeListItem m_list_item;

    /// <summary>
    /// Only RegisterControls and UnRegisterControls set or clear this flag.
    /// </summary>
    private bool m_control_hook = false;

    /// <summary>
    /// Recomputes three things in order: per-setting highlight colors (BuiltIn view models only),
    /// the Enabled state of the ten groups below the shadows-on row, and the page's modified flag.
    /// Unlike CheckModified, the modified flag here comes from
    /// DisplayAttributesOptionsPage.ModifiedValues over Content. The host and list item are updated
    /// even when the view model is not BuiltIn.
    /// </summary>
    private void EnableDisableControls()
    {
      if (m_viewModel.BuiltIn)
      {
        // Each label is tinted with ModifiedColor when its setting differs from
        // CopyDisplayModeDescription and made transparent otherwise. For non-BuiltIn view models
        // this block is skipped and the backgrounds keep whatever they last had.
        shadows_on_lb.BackgroundColor = m_viewModel.CopyDisplayModeDescription.ShadowsOn != m_viewModel.ShadowsOn ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
        memory_usage_lb.BackgroundColor = m_viewModel.CopyDisplayModeDescription.ShadowMemoryUsage != m_viewModel.ShadowMemoryUsage ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
        skylight_shadow_quality_lb.BackgroundColor = m_viewModel.CopyDisplayModeDescription.SkylightShadowQuality != m_viewModel.SkylightShadowQuality ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
        soft_edge_quality_lb.BackgroundColor = m_viewModel.CopyDisplayModeDescription.ShadowSoftEdgeQuality != m_viewModel.ShadowSoftEdgeQuality ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
        edge_blurring_quality_lb.BackgroundColor = m_viewModel.CopyDisplayModeDescription.ShadowEdgeBlur != m_viewModel.ShadowEdgeBlur ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
        self_shadowing_artifacts_lb.BackgroundColor = m_viewModel.CopyDisplayModeDescription.ShadowBiasX != m_viewModel.ShadowBiasX ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
        transparent_objects_lb.BackgroundColor = m_viewModel.CopyDisplayModeDescription.ShadowTransparencyTolerance != m_viewModel.ShadowTransparencyTolerance ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
        camera_based_clipping_bubble_lb.BackgroundColor = m_viewModel.CopyDisplayModeDescription.ShadowClippingRadius != m_viewModel.ShadowClippingRadius ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
        shadow_color_lb.BackgroundColor = m_viewModel.CopyDisplayModeDescription.ShadowColorEto != m_viewModel.ShadowColorEto ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
        shadow_intensity_lb.BackgroundColor = m_viewModel.CopyDisplayModeDescription.ShadowIntensity != m_viewModel.ShadowIntensity ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
        m_shadows_ignore_user_edfinied_clipping_planes_chk.BackgroundColor = m_viewModel.CopyDisplayModeDescription.ShadowsIgnoreUserDefinedClippingPlanes != m_viewModel.ShadowsIgnoreUserDefinedClippingPlanes ? DisplayAttributesOptionsPage.ModifiedColor : Colors.Transparent;
      }

      // With ShadowsOn false, all ten groups from memory usage to the clipping-plane check box are
      // disabled, while shadows_on_table stays enabled.
      memory_usage_table.Enabled = m_viewModel.ShadowsOn;
      skylight_shadow_quality_table.Enabled = m_viewModel.ShadowsOn;
      soft_edge_quality_table.Enabled = m_viewModel.ShadowsOn;
      edge_blurring_quality_table.Enabled = m_viewModel.ShadowsOn;
      self_shadowing_artifacts_table.Enabled = m_viewModel.ShadowsOn;
      transparent_objects_table.Enabled = m_viewModel.ShadowsOn;
      camera_based_clipping_bubble_table.Enabled = m_viewModel.ShadowsOn;
      shadow_color_table.Enabled = m_viewModel.ShadowsOn;
      shadow_intensity_table.Enabled = m_viewModel.ShadowsOn;
      m_shadows_ignore_user_edfinied_clipping_planes_table.Enabled = m_viewModel.ShadowsOn;


      // Runs after the highlight colors above are set. Its result is replaced with false below
      // whenever the view model is not BuiltIn.
      bool modified = DisplayAttributesOptionsPage.ModifiedValues(Content);

      if (!m_viewModel.BuiltIn)
      {
        modified = false;
      }

      if (Host != null)
      {
        if (modified)
        {
          // Same navigation styling as in CheckModified, including the reset to Color.Empty.
          Host.NavigationTextColor = Rhino.Runtime.HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255) : System.Drawing.Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          Host.NavigationTextColor = System.Drawing.Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }
      if (m_list_item is object)
      {
        m_list_item.Modified = modified;
      }

    }

    /// <summary>
    /// Sets m_control_hook on the first call; later calls find it already set and leave it
    /// unchanged.
    /// </summary>
    private void RegisterControls()
    {
      if (!m_control_hook)
      {
        m_control_hook = true;
      }
    }

    /// <summary>
    /// Clears m_control_hook only if it is set.
    /// </summary>
    private void UnRegisterControls()
    {
      if (m_control_hook)
      {
        m_control_hook = false;
      }
    }

    /// <summary>
    /// Runs on every show, first or later, and delegates all loading of values to the view model's
    /// DisplayData.
    /// </summary>
    private void PopulateControls()
    {
      ViewModel.DisplayData();
    }

    private OptionsPageHost Host { get; }
    /// <summary>
    /// Becomes true after the first OnShowPage builds the controls, so later shows skip
    /// InitializeControls and InitializeLayout.
    /// </summary>
    private bool created = false;

    public string HelpUrl
    {
      get { return @"DocumentProperties/Display.htm"; }
    }

    /// <summary>
    /// Called when the page is displayed. For this page this gets called only
    /// once because we are putting all of the options controls on the page.
    /// </summary>
    /// <returns></returns>
    public bool OnShowPage()
    {
      // By doing this here, we delay creating and populating the controls until it is
      // actually being shown for the first time.
      // We don't want it populated every time it is shown because we are only
      // showing it once and don't want to kill/recreate the controls
      // every time it is shown because we would lose what the user had
      // done in the mean time
      if (!created)
      {
        // The order matters: the controls must exist before InitializeLayout places them, and
        // InitializeLayout hooks PropertyChanged before PopulateControls loads data.
        InitializeControls();

        InitializeLayout();

        RegisterControls();

        // Let's populate the controls here
        PopulateControls();

        created = true;
      }
      else
      {
        PopulateControls();
      }

      return true;
    }

    /// <summary>
    /// Called when the page is hidden. For this page, we don't really need to do
    /// anything here.
    /// </summary>
    /// <returns></returns>
    public bool OnHidePage()
    {
      // Returns true in every case and leaves the controls and their values in place.
      return true;
    }

    /// <summary>
    /// Called by the host to notify the page that OK has been clicked.
    /// </summary>
    public bool OnApply()
    {
      // Clears do_not_write_data only around ModifyViewportProperties(null, false) and sets it
      // again afterwards, so the flag is true once Apply finishes. The method returns true in
      // every case.
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, false);
      m_viewModel.do_not_write_data = true;

      return true;
    }

    /// <summary>
    /// Called by the host to notify the page that Cancel has been clicked.
    /// </summary>
    public void OnCancel()
    {
      // Acts only when HostUtilsRunningOn.Windows is true; on any other platform this method does
      // nothing.
      if (ObjectProperties.HostUtilsRunningOn.Windows)
      {
        //these come from reverting to the model copy
        RestoreViewModel.do_not_write_data = false;
        // Writes from RestoreViewModel, the clone taken in the constructor, with true as the
        // second argument, then sets that copy's flag back to true.
        RestoreViewModel.ModifyViewportProperties(null, true);
        RestoreViewModel.do_not_write_data = true;
      }
    }

    /// <summary>
    /// Called by the host to notify the page that Defaults has been clicked.
    /// </summary>
    public void OnDefaults()
    {
      // When BuiltInDefaults is false, Defaults leaves every setting and the viewport as they are.
      if (!m_viewModel.BuiltInDefaults)
      {
        return;
      }

      // The flag is true while the eleven settings are copied back from
      // CopyDisplayModeDescription. It is then cleared before the single ModifyViewportProperties
      // call at the end and, unlike in OnApply, left false afterwards.
      m_viewModel.do_not_write_data = true;

      // These are the same eleven properties that CheckModified and the highlight code compare, so
      // once the setters store these values, both find no differences.
      m_viewModel.ShadowsOn = m_viewModel.CopyDisplayModeDescription.ShadowsOn;
      m_viewModel.ShadowMemoryUsage = m_viewModel.CopyDisplayModeDescription.ShadowMemoryUsage;
      m_viewModel.SkylightShadowQuality = m_viewModel.CopyDisplayModeDescription.SkylightShadowQuality;

      m_viewModel.ShadowSoftEdgeQuality = m_viewModel.CopyDisplayModeDescription.ShadowSoftEdgeQuality;
      m_viewModel.ShadowEdgeBlur = m_viewModel.CopyDisplayModeDescription.ShadowEdgeBlur;
      m_viewModel.ShadowBiasX = m_viewModel.CopyDisplayModeDescription.ShadowBiasX;

      m_viewModel.ShadowTransparencyTolerance = m_viewModel.CopyDisplayModeDescription.ShadowTransparencyTolerance;
      m_viewModel.ShadowClippingRadius = m_viewModel.CopyDisplayModeDescription.ShadowClippingRadius;

      m_viewModel.ShadowColorEto = m_viewModel.CopyDisplayModeDescription.ShadowColorEto;
      m_viewModel.ShadowIntensity = m_viewModel.CopyDisplayModeDescription.ShadowIntensity;

      m_viewModel.ShadowsIgnoreUserDefinedClippingPlanes = m_viewModel.CopyDisplayModeDescription.ShadowsIgnoreUserDefinedClippingPlanes;

      m_viewModel.do_not_write_data = false;

      m_viewModel.ModifyViewportProperties(null, true);
    }

    /// <summary>
    /// Called by the host to notify the page that Help has been clicked.
    /// </summary>
    public void OnHelp()
    {
      // Opens a help topic through RhinoHelp.Show, independently of the path that HelpUrl returns.
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }

    /// <summary>
    /// Return result:
    ///   Result.Cancel - Contents of page is invalid, don't let dialog close (only valid for Apply and OK button presses)
    ///   Result.Failure - There was a failure executing this page
    ///   Result.Success - All changes were made successfully
    ///   Result.Nothing - No changes were made
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    public Rhino.Commands.Result RunScript(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      // Returns Success whatever doc and mode are, and does nothing else.
      return Rhino.Commands.Result.Success;
    }
  }
}
