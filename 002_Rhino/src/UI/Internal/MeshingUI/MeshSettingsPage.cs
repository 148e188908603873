/*
 * Builds the Eto panel that edits polygon meshing parameters. NewHost shows it as a page in the
 * document Options dialog, and ShowDialogHookProc shows it inside a semi-modal command dialog that
 * reads and writes named parameters. All state lives in a MeshSettingsViewModel set as the panel's
 * DataContext, and the controls are two-way bound to it. The panel throws away and rebuilds its
 * whole Content whenever the simple/detailed mode, a preset or the defaults change. Layout depends
 * on the view model's PageStyle and on the host OS, and RunScript offers the same values as
 * command-line options.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Slider = Eto.Forms.Slider;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.MeshingUI
{
  /// <summary>
  /// Implements the options-page and help interfaces so one panel serves both the Options dialog
  /// host and the command dialog. Host is assigned only by the host constructor.
  /// </summary>
  internal class MeshSettingsPage : Panel, OptionsPages.IOptionsPage, IHelp
  {
    /// <summary>
    /// Preview button of the page built most recently, set by CreatePresetToolbar or PreviewButton.
    /// PreviewClicked focuses it, and each rebuild replaces it with the new page's button.
    /// </summary>
    private Button m_preview_button;
    /// <summary>
    /// Root layout of the simple or detailed page built last, so OnMeshingParametersChanged can
    /// refresh its bindings after a rebuild. StlPage does not assign it.
    /// </summary>
    private RhinoTableLayout m_content_page;

    #region command interface

    // static entry point for Options dialog
    internal static OptionsPages.OptionsPageHost NewHost(uint docSn)
    {
      // The Options page passes no meshing parameters and zero for mode and output layer, and uses
      // the Properties style. The factory lambda below captures this one view model, so every page
      // the host builds shares it.
      var vm = new MeshSettingsViewModel(docSn, PageStyle.Properties, null, 0, 0);
      return new OptionsPages.OptionsPageHost((OptionsDialogPage.PageType.Document), Localization.LocalizeString("Mesh", 1447), "Mesh", Rhino.Resources.ResourceIds.Svg_MeshFromSurfacePolysurfaceSvg, false, false, (OptionsPages.OptionsPageHost host) => new MeshSettingsPage(host, vm));
    }

    // static entry point for command and preferences
    internal static void ShowDialogHookProc(object sender, Rhino.Runtime.NamedParametersEventArgs args)
    {
      // A failed lookup is forced to null so the condition below skips the dialog.
      if (!args.TryGetMeshParameters("params", out MeshingParameters meshing_parameters))
        meshing_parameters = null;

      // Stays Cancel when any required argument is missing, so the caller always gets a "success"
      // entry even when no dialog opens.
      Commands.Result rc = Commands.Result.Cancel;

      // All five arguments must be present. The TryGet calls short-circuit on the first missing
      // one, and then nothing is shown.
      if (meshing_parameters != null
         && args.TryGetUnsignedInt("doc_sn", out uint doc_sn)
         && args.TryGetInt("PageStyle", out int page_style)
         && args.TryGetInt("mode", out int mode)
         && args.TryGetInt("outputlayer", out int outputlayer))
      {
        // The dialog is disposed when this block ends, after ShowSemiModal returns and the results
        // are copied back into args.
        using (var dialog = new Forms.CommandDialog())
        {
          // mode and outputlayer arrive as raw ints. On success they are written back as 0 or 1
          // from Detailed and OutputLayer.
          var vm = new MeshSettingsViewModel(doc_sn, (PageStyle)page_style, meshing_parameters, mode, outputlayer);
          var panel = new MeshSettingsPage(vm);
          dialog.Title = Localization.LocalizeString("Mesh Settings", 4963);
          dialog.AutoSize = true;
          dialog.HelpButtonClick += (_, _) => panel.OnHelp();
          dialog.ShowHelpButton = true;

          // Every style except Mesh puts the simple/detailed toggle in the dialog's own button row
          // instead of inside the page.
          if (panel.ViewModel.PageStyle != PageStyle.Mesh)
          {
            // set a good size for older settings
            foreach (var button in new Button[]{ dialog.DefaultButton, dialog.AbortButton })
              button.MinimumSize = new Size(60, button.MinimumSize.Height);

            // Finds the button row through the parent of the dialog's first direct Button child.
            // If that parent is not a TableLayout, no toggle is added.
            if (dialog.Children.OfType<Button>().FirstOrDefault()?.Parent is TableLayout buttons_layout)
            {
              // The toggle's text and color are bound to the view model, and
              // CreateDetailedSimpleDetailedButton already wires its click to
              // SimpleDetailedChanged.
              var simple_detailed_button = panel.CreateDetailedSimpleDetailedButton();
              simple_detailed_button.Tag = "simple";
              simple_detailed_button.Click += (_, _) => { };
              // Appends the toggle as a new cell on the first row. If there are no rows, the
              // null-conditional makes this do nothing.
              buttons_layout.Rows.FirstOrDefault()?.Cells.Add(simple_detailed_button);
            }
            dialog.MinimumSize = new Size(440, 200);
          }

          // Mesh and Analysis replace the dialog's extra button area with Restore Defaults.
          // Analysis therefore gets both this and the toggle added above.
          if (panel.ViewModel.PageStyle == PageStyle.Mesh ||
            panel.ViewModel.PageStyle == PageStyle.Analysis)
          {
            var restore = new Button { Text = Localization.LocalizeString("Restore Defaults", 3103) };
            restore.Click += (_, _) => panel.OnDefaults();
            TableLayout buttonLayout = new TableLayout();
            // The spacer cell scales with an 80-pixel minimum width, which keeps Restore Defaults
            // at the left edge.
            buttonLayout.Rows.Add(new TableRow(
              new TableCell(restore, false),
              new TableCell(new Panel() { MinimumSize = new Size(80, 0) }, true)
              ));
            dialog.ButtonOptions = buttonLayout;
          }

          // Runs as the dialog closes. A Success result copies the edited parameters out and
          // commits them through OnApply; any other result rolls the view model back through
          // OnCancel. A sender that is not a CommandDialog is ignored.
          dialog.Closing += (s, _) =>
          {
            if (s is Forms.CommandDialog d)
            {
              if (d.Result == Commands.Result.Success)
              {
                // Read before OnApply runs, because for styles other than Mesh and Properties
                // OnApply calls Reset before Set.
                meshing_parameters = panel.ViewModel.MeshParameters;
                panel.OnApply();
              }
              else
              {
                panel.OnCancel();
              }
            }
          };

          dialog.SetPositionType(panel.GetType());
          dialog.Content = panel;
          dialog.DataContext = panel.ViewModel;
          // The constructor already called SetTitle, but the panel had no parent dialog then, so
          // nothing changed. Now that the panel is the dialog's Content, the title can be found
          // and set.
          panel.SetTitle();

          // Blocks until the dialog closes. By then the Closing handler has already applied or
          // cancelled the edits.
          rc = dialog.ShowSemiModal(RhinoDoc.FromRuntimeSerialNumber(doc_sn), RhinoEtoApp.MainWindowForOwner);

          if (rc == Commands.Result.Success)
          {
            // Results go back through the same args object. For example, Detailed true and
            // OutputLayer false give mode 1 and outputlayer 0.
            args.Set("params", meshing_parameters);
            args.Set("mode", panel.ViewModel.Detailed ? 1 : 0);
            args.Set("outputlayer", panel.ViewModel.OutputLayer ? 1 : 0);
          }
        }
      }
      // Always written, as the Commands.Result cast to int, including when no dialog was shown.
      args.Set("success", (int)rc);
    }
    #endregion

    /// <summary>
    /// Shared by every box from MakeEditBox: up to 10 decimal places, up to 10 typed characters,
    /// and a width of 50 pixels.
    /// </summary>
    private const int m_edit_max_decimal_places = 10;
    private const int m_edit_max_length = 10;
    private const int m_edit_width = 50;

    /// <summary>
    /// Null when the page is built by the command-dialog constructor.
    /// </summary>
    private OptionsPages.OptionsPageHost Host { get; }

    /// <summary>
    /// Read through DataContext, so it is null if DataContext holds another type. Every method here
    /// expects it to be set.
    /// </summary>
    private MeshSettingsViewModel ViewModel => DataContext as MeshSettingsViewModel;

    /// <summary>
    /// DataContext must be assigned first, because MakeMeshSettingsPage reads ViewModel to choose,
    /// build and bind the page.
    /// </summary>
    public MeshSettingsPage(OptionsPages.OptionsPageHost host, MeshSettingsViewModel vm)
    {
      DataContext = vm;
      Host = host;
      MakeMeshSettingsPage(ViewModel.Detailed);
      if (HostUtils.RunningOnOSX)
      {
        // On macOS the Options page gets a fixed height of 550 pixels.
        Height = 550;
      }
    }

    public MeshSettingsPage(MeshSettingsViewModel vm)
    {
      DataContext = vm;
      MakeMeshSettingsPage(ViewModel.Detailed);
    }

    /// <summary>
    /// Both constructors pass the current Detailed value, so this leaves the mode unchanged and
    /// builds the matching page.
    /// </summary>
    private void MakeMeshSettingsPage(bool mode)
    {
      ViewModel.Detailed = mode;
      OnMeshingParametersChanged();
    }

    /// <summary>
    /// Values commit on Enter, on loss of focus, or when the stepper stops changing, not on every
    /// keystroke. The bound view-model setters therefore see whole numbers rather than partial
    /// text.
    /// </summary>
    private NumericUpDownWithUnitParsing MakeEditBox()
    {
      var edit = new NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = true,
        Width = m_edit_width,
        MaximumDecimalPlaces = m_edit_max_decimal_places,
        MaxLength = m_edit_max_length,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus | NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging
      };
      return edit;
    }

    /// <summary>
    /// Brings the toggle's text and color up to date for the current mode before binding. It sets
    /// the button's own DataContext so the bindings work before the button has a parent. A click
    /// flips the mode through SimpleDetailedChanged.
    /// </summary>
    private Button CreateDetailedSimpleDetailedButton()
    {
      ViewModel.UpdateDetailedOrSimpleButton(ViewModel.Detailed);
      var button = new Button();
      button.BindDataContext(c => c.Text, (MeshSettingsViewModel m) => m.DetailedOrSimpleText);
      button.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.DetailedOrSimpleColor);
      button.DataContext = ViewModel;
      button.Click += (_, _) => SimpleDetailedChanged();
      return button;
    }

    public RhinoDoc Document => ViewModel.Document;
    /// <summary>
    /// Simple STL page: one tolerance box bound to MaxDistanceEdgeToSurface and labeled with the
    /// document's unit name, followed by a Preview button.
    /// </summary>
    private RhinoTableLayout StlPage()
    {
      var label_tolerance = new LabelSeparator { Text = Localization.LocalizeString("Tolerance", 1462) };
      var label_boundary = new Label { Text = Localization.LocalizeString("The maximum distance between the original surface or solid and\n the polygon mesh created for the STL file.", 1463) };
      var edit_tolerance = MakeEditBox();
      // Sets only a lower bound; each stepper click moves by 0.001.
      edit_tolerance.MinValue = 0.0;
      edit_tolerance.Increment = 0.001;
      edit_tolerance.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.MaxDistanceEdgeToSurface, DualBindingMode.TwoWay);
      var label_tolerance_units = new Label() { Text = Document.GetUnitSystemName(true, false, false, false) };

      var add = new TableRow(new TableCell(label_boundary, false));
      var layout = new TableLayout
      {
        Spacing = new Size(8, 8),
        Padding = new Padding(8),
      };
      // PreviewButton returns null for ParamsOnly, which leaves that cell empty. The last cell
      // scales so the controls stay left-aligned.
      layout.Rows.Add(new TableRow(new TableCell(edit_tolerance, true), new TableCell(label_tolerance_units), new TableCell(PreviewButton()), new TableCell(null, true)));
      var page = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog);
      page.Rows.Add(new TableRow(new TableCell(label_tolerance, true)));
      page.Rows.Add(new TableRow(new TableCell(add, false)));
      page.Rows.Add(new TableRow(new TableCell(layout, false)));
      // An empty row that stretches pushes the content to the top.
      page.Rows.Add(new TableRow(new TableCell(null, false)) { ScaleHeight = true });
      return page;
    }

    /// <summary>
    /// Simple page: a preset toolbar, a NURBS density slider and a SubD adaptive-level slider. An
    /// output-layer checkbox appears when the view model allows it, and for the Mesh style only,
    /// Restore Defaults and the mode toggle sit at the bottom.
    /// </summary>
    private RhinoTableLayout SimplePage()
    {

      var nurbs_meshing_group = new LabelSeparator { Text = Localization.LocalizeString("NURBS meshing parameters", 1469) };
      var lower_density = new Label
      {
        Text = Localization.LocalizeString("Fewer\npolygons", 1464),
        TextAlignment = TextAlignment.Right
      };
      lower_density.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.DensityColor);

      // No range is set here, so the slider keeps the control's default range.
      // SimpleDetailedChanged feeds it RelativeTolerance times 100, so 0.5 becomes 50.
      var density_slider = new Slider()
      {
        TickFrequency = 10,
        Width = 300,
      };
      density_slider.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.NurbsMeshingSliderPosition, DualBindingMode.TwoWay);

      var higher_density = new Label
      {
        Text = Localization.LocalizeString("More\npolygons", 1465)
      };
      higher_density.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.DensityColor);

      var table_density = new RhinoTableLayout(
        RhinoLayout.PaddingType.Indented,
        RhinoLayout.SpacingType.Dialog)
      {
        Padding = new Padding(8, 0, 0, 0),
        Rows =
        {
          new TableRow(lower_density, new TableCell(density_slider, true), higher_density),
        }
      };

      // Properties, Analysis and ParamsOnly label the SubD settings as for rendering only; every
      // other style uses the plain heading.
      var adaptive_slider_heading = ViewModel.PageStyle == PageStyle.Properties || ViewModel.PageStyle == PageStyle.Analysis || ViewModel.PageStyle == PageStyle.ParamsOnly ?
        Localization.LocalizeString("SubD Meshing parameters (For rendering only)", 1468) :
        Localization.LocalizeString("SubD meshing parameters", 1466);

      var subd_meshing_group = new LabelSeparator { Text = adaptive_slider_heading };

      var adaptive_slider_label = new Label
      {
        Text = Localization.LocalizeString("Adaptive subdivision level", 1467)
      };
      adaptive_slider_label.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.SubDSliderPositionColor);

      // Snaps to whole levels 1 through 5, the same range RunScript enforces for SubdivisionLevel.
      var adaptive_slider = new Slider()
      {
        MinValue = 1,
        MaxValue = 5,
        TickFrequency = 1,
        SnapToTick = true,
        Width = 300,
      };

      adaptive_slider.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.SubDAdaptiveSliderPosition, DualBindingMode.TwoWay);

      var adaptive_slider_list = SliderTickLabels.CreateLayout(adaptive_slider_label, adaptive_slider);

      adaptive_slider_list.Padding = new Padding(8, 0, 0, 8);

      var halt = new TableLayout { Spacing = new Size(8, 8) };

      var restore_defaults_button = new Button { Text = Localization.LocalizeString("Restore Defaults", 3104) };
      restore_defaults_button.Click += (_, _) => OnDefaults();
      // Restore Defaults on the left and the mode toggle on the right, with a scaling empty cell
      // between them. This row is added below only for the Mesh style.
      var stash = new TableLayout { Spacing = new Size(8, 8) };
      stash.Rows.Add(
        new TableRow(
          new TableCell(restore_defaults_button),
          new TableCell(null, true),
          new TableCell(CreateDetailedSimpleDetailedButton(), true))
      );

      var output_layer = new CheckBox
      {
        Text = Localization.LocalizeString("Current layer", 3710)
      };
      output_layer.BindDataContext(c => c.Checked, (MeshSettingsViewModel m) => m.OutputLayer, DualBindingMode.TwoWay);

      var layout = new TableLayout();
      layout.Spacing = new Size(8, 12);

      layout.Rows.Add(new TableRow(new TableCell(CreatePresetToolbar(), true)));
      layout.Rows.Add(new TableRow(new TableCell(nurbs_meshing_group, true)));
      layout.Rows.Add(new TableRow(new TableCell(table_density, false)));
      layout.Rows.Add(new TableRow(new TableCell(null, true)));
      layout.Rows.Add(new TableRow(new TableCell(subd_meshing_group, true)));
      layout.Rows.Add(new TableRow(new TableCell(adaptive_slider_list, false)));
      // The output-layer checkbox appears only when the view model's ShowOutputLayer is set.
      if (ViewModel.ShowOutputLayer)
        layout.Rows.Add(new TableRow(new TableCell(output_layer, true)));

      layout.Rows.Add(new TableRow(new TableCell(halt, false)));
      // The stretching row comes before the Mesh-only button row, which pins those buttons to the
      // bottom.
      layout.Rows.Add(new TableRow(new TableCell(null, false)) { ScaleHeight = true });
      if (ViewModel.PageStyle == PageStyle.Mesh)
        layout.Rows.Add(new TableRow(new TableCell(stash, false)));

      var page = new RhinoTableLayout(
          RhinoLayout.PaddingType.None,
          RhinoLayout.SpacingType.Dialog)
      {
        Padding = HostUtils.RunningOnWindows ? new Padding(0) : new Padding(10, 10, 10, 10),
        Rows =
        {
          new TableRow(new TableCell(layout, false))
        }
      };
      // Stored so OnMeshingParametersChanged can push view-model values into this page after the
      // rebuild.
      m_content_page = page;
      return page;
    }

    /// <summary>
    /// Builds the preset row shared by the simple and detailed pages: a drop-down of
    /// PersistentPresets bound to SelectedPresetIndex, a menu button, and a Preview button. Every
    /// call replaces m_preview_button.
    /// </summary>
    private TableLayout CreatePresetToolbar()
    {
      var preset_label = new LabelSeparator { Text = Localization.LocalizeString("Render mesh quality presets", 3105) };
      // Only the Mesh style says render mesh presets; every other style uses the generic heading.
      if (ViewModel.PageStyle != PageStyle.Mesh)
        preset_label.Text = Localization.LocalizeString("Mesh quality presets", 3106);

      var dd_presets = new DropDown();
      dd_presets.BindDataContext(c => c.DataStore, (MeshSettingsViewModel m) => m.PersistentPresets);
      dd_presets.BindDataContext(c => c.SelectedIndex, (MeshSettingsViewModel m) => m.SelectedPresetIndex);
      // The work is queued with InvokeAsync so it runs after the closing event has returned.
      // ReloadPreset loads the selection, and then the whole page is rebuilt around the new
      // values.
      dd_presets.DropDownClosed += (object _, EventArgs _) => Eto.Forms.Application.Instance.InvokeAsync(
        () =>
        {
          ViewModel.ReloadPreset();
          OnMeshingParametersChanged();
          dd_presets.Focus();
        });

      var delete_enabled = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemDeleteHotSvg, new Size(16, 16));
      var delete_disabled = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemDeleteGraySvg, new Size(16, 16));

      var cm = new ContextMenu();
      // The menu is rebuilt each time it opens, so the delete icon and the optional Save changes
      // item match the preset selected at that moment.
      cm.Opening += (_, _) =>
      {
        cm.Items.Clear();
        // A null selection does not count as read-only and gets the normal delete icon.
        var delete_icon = (ViewModel.SelectedPreset?.IsReadOnly == true) ? delete_disabled : delete_enabled;
        var save_menu = new ButtonMenuItem
        {
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemSaveHotSvg, new Size(16, 16)),
          Text = Localization.LocalizeString("Save...", 3107),
        };
        save_menu.Click += (_, _) => ViewModel.SavePresetMenuClick();

        var delete_menu = new ButtonMenuItem
        {
          Image = delete_icon,
          Text = Localization.LocalizeString("Delete...", 3108),
        };
        delete_menu.Click += (_, _) => ViewModel.DeletePresetMenuClick();

        var export_menu = new ButtonMenuItem
        {
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.DocumentUsertextIco, new Size(16, 16)),
          Text = Localization.LocalizeString("Export...", 3109),
        };
        export_menu.Click += (_, _) => ViewModel.ExportPresetMenuClick();

        var import_menu = new ButtonMenuItem
        {
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, new Size(16, 16)),
          Text = Localization.LocalizeString("Import...", 3110),
        };
        // Import is the only handler that is passed this panel.
        import_menu.Click += (_, _) => ViewModel.ImportPresetsMenuClick(this);

        var update_menu = new ButtonMenuItem
        {
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedPositionsUpdateHotSvg, new Size(16, 16)),
          Text = Localization.LocalizeString("Save changes...", 3111),
        };
        update_menu.Click += (_, _) => ViewModel.UpdatePresetMenuClick();

        cm.Items.Add(save_menu);
        // The order is Save, then Save changes when ShowUpdatePresetMenuItem allows it, then
        // Delete, a separator, Export and Import.
        if(ViewModel.ShowUpdatePresetMenuItem())
          cm.Items.Add(update_menu);
        cm.Items.Add(delete_menu);
        cm.Items.Add(new SeparatorMenuItem());
        cm.Items.Add(export_menu);
        cm.Items.Add(import_menu);
      };

      var btn_menu = new Controls.ImageButton
      {
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_PanelsHamburgerSvg, new Size(16, 16)),
      };
      // Opens the menu anchored to the button.
      btn_menu.Click += (_, _) => cm.Show(btn_menu);

      var preview_button = new Button { Text = Localization.LocalizeString("Preview", 1460) };
      preview_button.Click += (_, _) => PreviewClicked();
      // Stored so PreviewClicked can focus it. Unlike PreviewButton, this toolbar adds Preview for
      // every style, ParamsOnly included.
      m_preview_button = preview_button;

      var layout_presets = new TableLayout { Spacing = new Size(4, 8), Padding = new Padding(12, 8, 8, 2) };
      layout_presets.Rows.Add(new TableRow(
        new TableCell(dd_presets, true),
        new TableCell(btn_menu),
        new TableCell(preview_button)
      )
      );

      var layout = new TableLayout
      {
        Padding = new Padding(0, 6, 0, 0)
      };
      layout.Rows.Add(new TableRow(new TableCell(preset_label, false)));
      layout.Rows.Add(new TableRow(new TableCell(layout_presets, true)));
      return layout;
    }

    /// <summary>
    /// Detailed page: a numeric box for each NURBS meshing value, checkboxes for the yes/no
    /// options, and the SubD slider with an Adaptive/Absolute choice. Each control binds both its
    /// value and its TextColor to the view model, so the view model decides how each field is
    /// colored.
    /// </summary>
    private RhinoTableLayout DetailedPage()
    {
      var edit_density = MakeEditBox();
      // Density is a fraction from 0 to 1, matching the RelativeTolerance that
      // SimpleDetailedChanged copies in and the bounds RunScript uses.
      edit_density.MaxValue = 1.0;
      edit_density.MinValue = 0.0;
      edit_density.Increment = 0.1;
      edit_density.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.Density, DualBindingMode.TwoWay);
      edit_density.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.DensityColor);

      var edit_angle = MakeEditBox();
      edit_angle.DecimalPlaces = 1;
      // Angle is limited to the range 0 to 180 and shows one decimal place.
      edit_angle.MaxValue = 180.0;
      edit_angle.MinValue = 0.0;
      edit_angle.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.MaximumAngle, DualBindingMode.TwoWay);
      edit_angle.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.MaximumAngleColor);

      var edit_aspect = MakeEditBox();
      edit_aspect.DecimalPlaces = 1;
      edit_aspect.MinValue = 0.0;
      // Aspect ratio has only a lower bound of 0.
      edit_aspect.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.MaximumAspectRatio, DualBindingMode.TwoWay);
      edit_aspect.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.MaximumAspectRatioColor);

      var edit_edge_length_min = MakeEditBox();
      // The minimum edge length steps by 0.0001, far finer than the 0.1 step of the maximum edge
      // length.
      edit_edge_length_min.Increment = 0.0001;
      edit_edge_length_min.MinValue = 0.0;
      edit_edge_length_min.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.MinimumEdgeLength, DualBindingMode.TwoWay);
      edit_edge_length_min.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.MinimumEdgeLengthColor);
      var edit_edge_length_max = MakeEditBox();
      edit_edge_length_max.Increment = 0.1;
      edit_edge_length_max.MinValue = 0.0;
      edit_edge_length_max.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.MaximumEdgeLength, DualBindingMode.TwoWay);
      edit_edge_length_max.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.MaximumEdgeLengthColor);
      var edit_distance = MakeEditBox();
      edit_distance.Increment = 0.001;
      edit_distance.MinValue = 0.0;
      edit_distance.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.MaxDistanceEdgeToSurface, DualBindingMode.TwoWay);
      edit_distance.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.MaxDistanceEdgeToSurfaceColor);

      var edit_grid = MakeEditBox();
      edit_grid.MinValue = 0.0;
      // Whole numbers only, because RunScript treats MinimumInitialGridQuads as an integer option.
      edit_grid.DecimalPlaces = 0;
      edit_grid.Increment = 1.0;
      edit_grid.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.MinimumInitialGridQuads, DualBindingMode.TwoWay);
      edit_grid.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.MinimumInitialGridQuadsColor);

      var with_refine = new CheckBox { Text = Localization.LocalizeString("Refine mesh", 1470) };
      with_refine.BindDataContext(c => c.Checked, (MeshSettingsViewModel m) => m.RefineMesh, DualBindingMode.TwoWay);
      with_refine.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.RefineMeshColor);

      var allow_jagged = new CheckBox { Text = Localization.LocalizeString("Jagged seams", 1471) };
      allow_jagged.BindDataContext(c => c.Checked, (MeshSettingsViewModel m) => m.JaggedSeams, DualBindingMode.TwoWay);
      allow_jagged.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.JaggedSeamsColor);

      var simple_planes = new CheckBox { Text = Localization.LocalizeString("Simple planes", 1472) };
      simple_planes.BindDataContext(c => c.Checked, (MeshSettingsViewModel m) => m.SimplePlanes, DualBindingMode.TwoWay);
      simple_planes.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.SimplePlanesColor);

      // Left null for the Mesh style. A TableCell with a null control leaves its slot empty in the
      // checkbox grid below.
      CheckBox pack_textures = null;
      if (ViewModel.PageStyle != PageStyle.Mesh)
      {
        pack_textures = new CheckBox { Text = Localization.LocalizeString("Pack textures", 1473) };
        pack_textures.BindDataContext(c => c.Checked, (MeshSettingsViewModel m) => m.PackTextures, DualBindingMode.TwoWay);
        pack_textures.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.PackTexturesColor);
      }
      var output_layer = new CheckBox
      {
        Text = Localization.LocalizeString("Current layer", 3711)
      };
      output_layer.BindDataContext(c => c.Checked, (MeshSettingsViewModel m) => m.OutputLayer, DualBindingMode.TwoWay);

      var slider_adaptive = new Slider()
      {
        MinValue = 1,
        MaxValue = 5,
        TickFrequency = 1,
        SnapToTick = true,
      };
      string subd_slider_text = "";
      string subd_slider = "";

      // Index 0 is Adaptive and 1 is Absolute, bound two-way to SubDSliderRadioIndex.
      var slider_radio = new RadioButtonList()
      {
        Spacing = new Size(10, 0),
        Orientation = Orientation.Horizontal,
        Items =
        {
          new ListItem {  Text = Localization.LocalizeString("Adaptive", 3712) },
          new ListItem {  Text = Localization.LocalizeString("Absolute", 3713) }
        }
      };
      slider_radio.SelectedIndexBinding.BindDataContext((MeshSettingsViewModel m) => m.SubDSliderRadioIndex, DualBindingMode.TwoWay);
      subd_slider = Localization.LocalizeString("SubD Meshing parameters", 1475);
      // Uses the same rendering-only heading rule as the simple page.
      if (ViewModel.PageStyle == PageStyle.Properties ||
          ViewModel.PageStyle == PageStyle.Analysis ||
          ViewModel.PageStyle == PageStyle.ParamsOnly)
      {
        subd_slider = Localization.LocalizeString("SubD Meshing parameters (For rendering only)", 1468);
      }
      {
        subd_slider_text = Localization.LocalizeString("Subdivision level:", 1474);

        // The detailed slider binds SubDSliderPosition, while the simple page's slider binds
        // SubDAdaptiveSliderPosition.
        slider_adaptive.ValueBinding.BindDataContext((MeshSettingsViewModel m) => m.SubDSliderPosition, DualBindingMode.TwoWay);
      }
      var slider_label = new Label
      {
        Text = subd_slider_text
      };

      if (ViewModel.Detailed)
      {
        slider_label.BindDataContext(c => c.TextColor, (MeshSettingsViewModel m) => m.SubDSliderPositionColor);
      }

      var nurbs_meshing_group = new LabelSeparator { Text = Localization.LocalizeString("NURBS meshing parameters", 1478) };
      var label_density = new Label { Text = Localization.LocalizeString("Density:", 1480) };
      var label_max_angle = new Label { Text = Localization.LocalizeString("Maximum angle:", 1481) };
      var label_max_aspect = new Label { Text = Localization.LocalizeString("Maximum aspect ratio:", 1482) };
      var label_min_edge = new Label { Text = Localization.LocalizeString("Minimum edge length:", 1483) };
      var label_max_edge = new Label { Text = Localization.LocalizeString("Maximum edge length:", 1484) };
      var label_max_offset = new Label { Text = Localization.LocalizeString("Maximum edge to surface distance:", 1485) };
      var label_grid = new Label { Text = Localization.LocalizeString("Minimum initial grid quads:", 1486) };

      var layout_nurbs = new TableLayout { Spacing = new Size(10, 6), Padding = new Padding(6, 0) };
      // Unit name of the model unit system, repeated beside the three length fields.
      var units = Localization.UnitSystemName(Document.ModelUnitSystem, false, false, true);
      layout_nurbs.Rows.Add(new TableRow(new TableCell(label_density, false), new TableCell(edit_density, true), new TableCell(null, true)));
      layout_nurbs.Rows.Add(new TableRow(new TableCell(label_max_angle, false), new TableCell(edit_angle, false)));
      layout_nurbs.Rows.Add(new TableRow(new TableCell(label_max_aspect, false), new TableCell(edit_aspect, false)));
      layout_nurbs.Rows.Add(new TableRow(new TableCell(label_min_edge, false), new TableCell(edit_edge_length_min, false), new TableCell(new Label { TextAlignment = TextAlignment.Left, Text = units }, false)));
      layout_nurbs.Rows.Add(new TableRow(new TableCell(label_max_edge, false), new TableCell(edit_edge_length_max, false), new TableCell(new Label { TextAlignment = TextAlignment.Left, Text = units }, false)));
      layout_nurbs.Rows.Add(new TableRow(new TableCell(label_max_offset, false), new TableCell(edit_distance, false), new TableCell(new Label { TextAlignment = TextAlignment.Left, Text = units }, false)));
      layout_nurbs.Rows.Add(new TableRow(new TableCell(label_grid, false), new TableCell(edit_grid, false)));

      // Checkbox grid: Refine alone, then Jagged seams with Pack textures, then Simple planes
      // together with the output-layer box when it is shown.
      var layout_misc = new TableLayout { Spacing = new Size(40, 8), Padding = new Padding(12, 0) };
      layout_misc.Rows.Add(new TableRow(new TableCell(with_refine, false)));
      layout_misc.Rows.Add(new TableRow(new TableCell(allow_jagged, false), new TableCell(pack_textures, false), new TableCell(null, true)));
      if (ViewModel.ShowOutputLayer)
        layout_misc.Rows.Add(new TableRow(new TableCell(simple_planes, false), new TableRow(new TableCell(output_layer, false))));
      else
        layout_misc.Rows.Add(new TableRow(new TableCell(simple_planes, false)));

      // Rows from top to bottom: preset toolbar, NURBS heading and fields, a separator, the
      // checkboxes, the SubD group, and a stretching filler. The Mesh-only button row is appended
      // after the filler so it sits at the bottom.
      var layout = new TableLayout
      {
        Spacing = new Size(5, 17),
        Rows = {
                new TableRow(new TableCell(CreatePresetToolbar(), true)),
                new TableRow(new TableCell(nurbs_meshing_group, true)),
                new TableRow(new TableCell(layout_nurbs,true)),
                new TableRow(new TableCell(new LabelSeparator(), false)),
                new TableRow(new TableCell(layout_misc, false)),

                new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog) {
                  Rows = {
                  new LabelSeparator { Text = subd_slider },
                  new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog) {
                    Padding = new Padding(12, 0, 0, 20),
                    Rows = {
                      new TableRow(new TableCell(new TableLayout(new TableRow( new TableCell(slider_radio, false), null ))) ),
                      new TableRow(new TableCell(SliderTickLabels.CreateLayout(slider_label, slider_adaptive))),
                      null,}}}},
                new TableRow(new TableCell(null, true)) { ScaleHeight = true},
      }
      };
      {
        // Only the Mesh style carries its own Restore Defaults and mode toggle inside the detailed
        // page.
        if (ViewModel.PageStyle == PageStyle.Mesh)
        {
          var restore_defaults_button = new Button { Text = Localization.LocalizeString("Restore Defaults", 3112) };
          restore_defaults_button.Click += (_, _) => OnDefaults();
          var stash = new TableLayout { Spacing = new Size(8, 8) };
          stash.Rows.Add(
            new TableRow(
              new TableCell(restore_defaults_button),
              new TableCell(null, true),
              new TableCell(CreateDetailedSimpleDetailedButton(), true))
            );
          layout.Rows.Add(new TableRow(new TableCell(stash, true)));
        }
      }
      layout.Spacing = new Size(5, 17);
      var page = new RhinoTableLayout(
          RhinoLayout.PaddingType.RhinoPanel,
          RhinoLayout.SpacingType.Dialog)
      {
        Padding = HostUtils.RunningOnWindows ? new Padding(0, 0, 0, 10) : new Padding(6, 10, 6, 10),
        Rows =
        {
          layout
        }
      };
      m_content_page = page;
      if (HostUtils.RunningOnOSX)
      {
        // On macOS the detailed page is fixed at 440 pixels wide. For the Mesh style,
        // OnMeshingParametersChanged also centers it in a 900-pixel wrapper.
        page.Width = 440;
      }
      return page;
    }

    /// <summary>
    /// Rebuilds the whole Content from the view model instead of updating controls in place: the
    /// detailed page when Detailed is set, otherwise the STL page or the simple page. On macOS with
    /// the Mesh style the page is centered between two stretching cells in a 900-pixel wrapper.
    /// Afterwards the title is updated to match the mode, and the view-model values are pushed into
    /// the new controls.
    /// </summary>
    private void OnMeshingParametersChanged()
    {
      if (ViewModel.Detailed)
      {
        if (HostUtils.RunningOnOSX && ViewModel.PageStyle == PageStyle.Mesh)
        {
          var page = new RhinoTableLayout(
            RhinoLayout.PaddingType.RhinoPanel,
            RhinoLayout.SpacingType.Panel)
          {
            Rows =
          {
            new TableRow(new TableCell(null, true), new TableCell(DetailedPage(), false), new TableCell(null, true)),
          }
          };
          page.Width = 900;
          Content = page;
        }
        else
        {
          Content = DetailedPage();
        }
      }
      else
      {
        if (HostUtils.RunningOnOSX && ViewModel.PageStyle == PageStyle.Mesh)
        {
          var page = new RhinoTableLayout(
          RhinoLayout.PaddingType.RhinoPanel,
          RhinoLayout.SpacingType.Panel)
          {
            Rows =
          {
            new TableRow(new TableCell(null, true), new TableCell(SimplePage(), false), new TableCell(null, true)),
          }
          };
          page.Width = 900;
          Content = page;
        }
        else
        {
          // The STL page is chosen only in simple mode; detailed mode uses the full detailed page
          // for STL too.
          Content = (PageStyle.Stl == ViewModel.PageStyle) ? StlPage() : SimplePage();
        }
      }
      SetTitle();
      // Destination mode copies view-model values into the controls. Nothing is refreshed while
      // m_content_page is still null.
      m_content_page?.UpdateBindings(BindingUpdateMode.Destination);
    }

    /// <summary>
    /// Flips the mode and carries the relative tolerance across, so both modes show the same
    /// density. Entering simple mode sets the slider to RelativeTolerance times 100, truncated
    /// (0.555 becomes 55); entering detailed mode sets Density straight to RelativeTolerance. The
    /// STL style skips both transfers.
    /// </summary>
    private void SimpleDetailedChanged()
    {
      ViewModel.Detailed = !ViewModel.Detailed;
      if (!ViewModel.Detailed && PageStyle.Stl != ViewModel.PageStyle)
      {
        ViewModel.NurbsMeshingSliderPosition = (int)(ViewModel.MeshParameters.RelativeTolerance * 100.0);
      }
      if (ViewModel.Detailed && PageStyle.Stl != ViewModel.PageStyle)
      {
        ViewModel.Density = ViewModel.MeshParameters.RelativeTolerance;
      }
      // Runs on every switch, for every style, before the page is rebuilt.
      ViewModel.SetMpSubDFromSubDSliderPosition();

      // Must come last so the new page binds to the values updated above.
      OnMeshingParametersChanged();
    }

    // SetTitle for command
    public void SetTitle()
    {
      // Properties uses the render-mesh titles; Mesh, ParamsOnly and PerObject share the plain
      // titles; Stl and Analysis ignore the mode. Any other style leaves the title unchanged.
      switch (ViewModel.PageStyle)
      {
        case PageStyle.Properties:
          if (ViewModel.Detailed)
            SetTitle(Localization.LocalizeString("Detailed Render Mesh Settings", 4964));
          else
            SetTitle(Localization.LocalizeString("Simple Render Mesh Settings", 4965));
          break;

        case PageStyle.Mesh:
        case PageStyle.ParamsOnly:
        case PageStyle.PerObject:
          if (ViewModel.Detailed)
            SetTitle(Localization.LocalizeString("Detailed Mesh Settings", 4966));
          else
            SetTitle(Localization.LocalizeString("Simple Mesh Settings", 4967));
          break;

        case PageStyle.Stl:
          SetTitle(Localization.LocalizeString("STL Mesh Export Settings", 4968));
          break;

        case PageStyle.Analysis:
          SetTitle(Localization.LocalizeString("Analysis Mesh Settings", 4969));
          break;

        default:
          break;
      }
    }

    // Set title of dialog
    private void SetTitle(string str)
    {
      Forms.CommandDialog dialog = null;
      // Walks up the parent chain to the nearest CommandDialog. When the panel has no such
      // ancestor, as during construction, the title is left unchanged.
      for (var e = Parent; dialog == null && e != null; e = e.Parent)
      {
        dialog = e as Forms.CommandDialog;
      }
      if (dialog != null)
      {
        dialog.Title = str;
      }
    }

    #region IOptionsPage
    /// <summary>
    /// Page styles other than Mesh and Properties (the document's page) are reset before the edited
    /// values are committed by Set. The preview is always turned off afterwards, and the method
    /// always returns true.
    /// </summary>
    public bool OnApply()
    {
      if (ViewModel.PageStyle != PageStyle.Mesh && ViewModel.PageStyle != PageStyle.Properties)
        ViewModel.Reset();

      ViewModel.Set();
      ViewModel.TurnPreviewOff();
      return true;
    }
    public void OnCancel()
    {
      // Set first, before Reset and TurnPreviewOff run. Unlike OnApply, cancelling resets the view
      // model for every style.
      ViewModel.CancelAnalysisPreviewChanges = true;
      ViewModel.Reset();
      ViewModel.TurnPreviewOff();
    }
    public void OnDefaults()
    {
      ViewModel.Defaults();
      // The page is rebuilt after Defaults so the controls show the restored values.
      OnMeshingParametersChanged();
    }
    public bool OnHidePage()
    {
      ViewModel.TurnPreviewOff();
      return true;
    }
    public bool OnShowPage()
    {
      return true;
    }

    #endregion

    /// <summary>
    /// Command-line counterpart of the page. A main prompt holds four yes/no toggles and an
    /// AdvancedOptions entry that opens a second prompt of numeric options. Values stay in the
    /// option objects until the user presses Enter at the main prompt; only then are they copied to
    /// the view model and committed through OnApply. Cancel or ExitRhino at either prompt returns
    /// at once and leaves the view model untouched.
    /// </summary>
    public Commands.Result RunScript(RhinoDoc doc, Commands.RunMode mode)
    {
      var no_value = Localization.LocalizeCommandOptionValue("No", 1506);
      var yes_value = Localization.LocalizeCommandOptionValue("Yes", 1507);

      var get_main = new GetOption();
      get_main.SetCommandPrompt(Localization.LocalizeString("Choose detailed option", 1448));
      int advanced_index = get_main.AddOption(Localization.LocalizeCommandOptionName("AdvancedOptions", 1492));
      var opt_jagged = new OptionToggle(ViewModel.JaggedSeams, no_value, yes_value);
      get_main.AddOptionToggle(Localization.LocalizeCommandOptionName("JaggedSeams", 1493), ref opt_jagged);
      var opt_pack = new OptionToggle(ViewModel.PackTextures, no_value, yes_value);
      get_main.AddOptionToggle(Localization.LocalizeCommandOptionName("PackTextures", 1494), ref opt_pack);
      var opt_refine = new OptionToggle(ViewModel.RefineMesh, no_value, yes_value);
      get_main.AddOptionToggle(Localization.LocalizeCommandOptionName("Refine", 1495), ref opt_refine);
      var opt_simple_planes = new OptionToggle(ViewModel.SimplePlanes, no_value, yes_value);
      get_main.AddOptionToggle(Localization.LocalizeCommandOptionName("SimplePlane", 1496), ref opt_simple_planes);
      get_main.AcceptNothing(true);

      var get_advanced = new GetOption();
      get_advanced.SetCommandPrompt(Localization.LocalizeString("Choose advanced option", 1449));
      var opt_angle = new OptionDouble(ViewModel.MaximumAngle);
      get_advanced.AddOptionDouble(Localization.LocalizeCommandOptionName("Angle", 1497), ref opt_angle, Localization.LocalizeString("Maximum angle", 1450));
      var opt_aspect = new OptionDouble(ViewModel.MaximumAspectRatio);
      get_advanced.AddOptionDouble(Localization.LocalizeCommandOptionName("AspectRatio", 1498), ref opt_aspect, Localization.LocalizeString("Maximum aspect ratio", 1451));
      var opt_distance = new OptionDouble(ViewModel.MaxDistanceEdgeToSurface);
      get_advanced.AddOptionDouble(Localization.LocalizeCommandOptionName("Distance", 1499), ref opt_distance, Localization.LocalizeString("Maximum distance from edge to surface", 1452));
      // Density is the only double option with bounds, 0 to 1.
      var opt_density = new OptionDouble(ViewModel.Density, 0.0, 1.0);
      get_advanced.AddOptionDouble(Localization.LocalizeCommandOptionName("Density", 1500), ref opt_density, Localization.LocalizeString("Relative percentage distance tolerance", 1453));
      var opt_grid = new OptionInteger(ViewModel.MinimumInitialGridQuads);
      get_advanced.AddOptionInteger(Localization.LocalizeCommandOptionName("Grid", 1501), ref opt_grid, Localization.LocalizeString("Minimum initial grid quads", 1454));
      var opt_max_edge = new OptionDouble(ViewModel.MaximumEdgeLength);
      get_advanced.AddOptionDouble(Localization.LocalizeCommandOptionName("MaxEdgeLength", 1502), ref opt_max_edge, Localization.LocalizeString("Maximum edge length", 1455));
      var opt_min_edge = new OptionDouble(ViewModel.MinimumEdgeLength);
      get_advanced.AddOptionDouble(Localization.LocalizeCommandOptionName("MinEdgeLength", 1503), ref opt_min_edge, Localization.LocalizeString("Minimum edge length", 1456));
      // The subdivision level is limited to 1 through 5, matching the slider range.
      var opt_subd_level = new OptionInteger(ViewModel.SubDAdaptiveSliderPosition, 1, 5);
      get_advanced.AddOptionInteger(Localization.LocalizeCommandOptionName("SubdivisionLevel", 1504), ref opt_subd_level, Localization.LocalizeString("Subdivision Level", 1457));
      get_advanced.AcceptNothing(true);

      while (true)
      {
        var res = get_main.Get();
        if (res == GetResult.Nothing)
          break;
        if (res == GetResult.Cancel)
          return Commands.Result.Cancel;
        if (res == GetResult.ExitRhino)
          return Commands.Result.ExitRhino;
        // A toggle choice updates its OptionToggle in place and the loop prompts again. Only
        // AdvancedOptions enters the inner prompt.
        if (res != GetResult.Option || advanced_index != get_main.OptionIndex())
          continue;

        while (true)
        {
          var advanced_res = get_advanced.Get();
          // Enter at the advanced prompt returns to the main prompt instead of ending the command.
          if (advanced_res == GetResult.Nothing)
            break;
          if (advanced_res == GetResult.Cancel)
            return Commands.Result.Cancel;
          if (advanced_res == GetResult.ExitRhino)
            return Commands.Result.ExitRhino;
        }
      }

      // Reached only when the main prompt ends with Nothing. The option values are copied here,
      // including any that were not touched.
      ViewModel.JaggedSeams = opt_jagged.CurrentValue;
      ViewModel.PackTextures = opt_pack.CurrentValue;
      ViewModel.RefineMesh = opt_refine.CurrentValue;
      ViewModel.SimplePlanes = opt_simple_planes.CurrentValue;
      ViewModel.MaximumAngle = opt_angle.CurrentValue;
      ViewModel.MaximumAspectRatio = opt_aspect.CurrentValue;
      ViewModel.MaxDistanceEdgeToSurface = opt_distance.CurrentValue;
      ViewModel.Density = opt_density.CurrentValue;
      ViewModel.MinimumInitialGridQuads = opt_grid.CurrentValue;
      ViewModel.MaximumEdgeLength = opt_max_edge.CurrentValue;
      ViewModel.MinimumEdgeLength = opt_min_edge.CurrentValue;
      ViewModel.SubDAdaptiveSliderPosition = opt_subd_level.CurrentValue;

      // Commits through the same OnApply path as the dialog's OK button.
      return OnApply() ? Commands.Result.Success : Commands.Result.Failure;
    }

    #region IHelp
    public string HelpUrl => HelpUrlString();
    /// <summary>
    /// Picks a relative help topic from PageStyle. Detailed and simple modes share the same topics
    /// except Stl, whose simple mode points at the STL export options section. Styles not listed,
    /// Mesh and ParamsOnly among them, fall back to the Mesh command topic.
    /// </summary>
    public string HelpUrlString()
    {
      string helpUrl;
      if (ViewModel.Detailed)
      {
        switch (ViewModel.PageStyle)
        {
          case PageStyle.PerObject: helpUrl = "information/polygonmeshsettings.htm"; break;
          case PageStyle.Analysis: helpUrl = "information/analysismeshoptions.htm"; break;
          case PageStyle.Properties: helpUrl = "documentproperties/mesh.htm"; break;
          case PageStyle.Stl: helpUrl = "information/polygonmeshsettings.htm#Detailed"; break;
          default: helpUrl = "commands/mesh.htm"; break;
        }
      }
      else
      {
        switch (ViewModel.PageStyle)
        {
          case PageStyle.PerObject: helpUrl = "information/polygonmeshsettings.htm"; break;
          case PageStyle.Analysis: helpUrl = "information/analysismeshoptions.htm"; break;
          case PageStyle.Properties: helpUrl = "documentproperties/mesh.htm"; break;
          case PageStyle.Stl: helpUrl = "fileio/stereolithography_stl_import_export.htm#STL_Mesh_Export_Options"; break;
          default: helpUrl = "commands/mesh.htm"; break;
        }
      }
      return helpUrl;
    }
    #endregion

    /// <summary>
    /// The topic is computed each time help is opened, so it follows the current mode.
    /// </summary>
    public void OnHelp() => RhinoHelp.Show(HelpUrl);

    /// <summary>
    /// Used only by StlPage. It clears m_preview_button first and returns null for ParamsOnly, so
    /// the field never keeps an earlier page's button.
    /// </summary>
    private Button PreviewButton()
    {
      m_preview_button = null;
      if (PageStyle.ParamsOnly != ViewModel.PageStyle)
      {
        var btn = new Button { Text = Localization.LocalizeString("Preview", 1460) };
        btn.Click += (_, _) => PreviewClicked();
        m_preview_button = btn;
      }
      return m_preview_button;
    }
    private void PreviewClicked()
    {
      // Moving focus to the button first makes any edit box using OnEnterOrLoseFocus commit its
      // typed value before the preview is built.
      if (null != m_preview_button)
        m_preview_button.Focus();
      ViewModel.PreviewMeshes();
    }
  }
}
