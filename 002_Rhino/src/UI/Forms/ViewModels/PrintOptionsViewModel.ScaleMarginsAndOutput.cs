/*
 * Holds the print settings as bindable properties: source view, view area, output scale, margins
 * and offset, line widths, visibility flags, layout pages and multi-file names. Each setter goes
 * through SetProperty and invalidates the preview only on a change, and it raises dependent
 * properties where one choice enables or negates another. The output methods turn this state into
 * results. PagesToPrint picks the pages in order, and BuildPrintFileOptions pairs each page with
 * its file name parts and, when asked, a ViewCaptureSettings. That ViewCaptureSettings comes from
 * BuildViewCaptureSettings, which takes the sheet size from PaperSizeMm. Margins are kept in
 * millimetres and converted to the chosen unit only at the property boundary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Eto.Forms;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI.Controls;

namespace Rhino.UI.Forms.ViewModels
{
  /// <summary>
  /// View, scale, margins, line widths, visibility and layout pages of the print view model, and
  /// the capture settings built from them.
  /// </summary>
  internal partial class PrintOptionsViewModel
  {
    #region view and output scale
    /// <summary>
    /// SelectedViewIndex indexes both the names shown in the drop-down and m_views, so the two
    /// lists must stay parallel.
    /// </summary>
    private readonly List<RhinoView> m_views = new List<RhinoView>();
    private List<ImageListItem> m_view_and_layout_names = new List<ImageListItem>();
    public List<ImageListItem> ViewAndLayoutNames
    {
      get => m_view_and_layout_names;
      private set => SetProperty(value, ref m_view_and_layout_names, nameof(ViewAndLayoutNames));
    }

    private int m_selected_view_index = -1;
    public int SelectedViewIndex
    {
      get => m_selected_view_index;
      set
      {
        // The two Enable properties are raised and the preview redrawn only when SetProperty
        // reports a change.
        if (!SetProperty(value, ref m_selected_view_index, nameof(SelectedViewIndex)))
          return;
        RaisePropertyChanged(nameof(EnableUseLayoutSizeControls));
        RaisePropertyChanged(nameof(EnableOrientationControls));
        InvalidatePreview();
      }
    }

    /// <summary>
    /// An index of -1 or past the end gives null, so there is no view until one is chosen.
    /// </summary>
    public RhinoView SelectedView => m_views.ElementAtOrDefault(m_selected_view_index);

    private bool m_multiple_layouts;
    /// <summary>Print the checked layouts, one page each, instead of the one selected view.</summary>
    public bool MultipleLayouts
    {
      get => m_multiple_layouts;
      set
      {
        if (!SetProperty(value, ref m_multiple_layouts, nameof(MultipleLayouts)))
          return;
        RaisePropertyChanged(nameof(SingleViewPrint));
        RaisePropertyChanged(nameof(EnableUseLayoutSizeControls));
        RaisePropertyChanged(nameof(EnableOrientationControls));
        InvalidatePreview();
      }
    }

    /// <summary>
    /// Setting either side writes through MultipleLayouts, so notification and preview invalidation
    /// happen in one place.
    /// </summary>
    public bool SingleViewPrint { get => !m_multiple_layouts; set => MultipleLayouts = !value; }

    /// <summary>True when the document has layouts that can be printed together.</summary>
    public bool DisableLayouts => m_views.OfType<RhinoPageView>().Any();

    private ViewCaptureSettings.ViewArea m_view_area = ViewCaptureSettings.ViewArea.Viewport;
    private void SetViewArea(bool on, ViewCaptureSettings.ViewArea area) =>
      SetRadioChoice(on, ref m_view_area, area, nameof(Viewport), nameof(Extents), nameof(Window));
    /// <summary>
    /// All three radio properties read the single m_view_area, so exactly one of them is true at a
    /// time.
    /// </summary>
    public bool Viewport { get => m_view_area == ViewCaptureSettings.ViewArea.Viewport; set => SetViewArea(value, ViewCaptureSettings.ViewArea.Viewport); }
    public bool Extents { get => m_view_area == ViewCaptureSettings.ViewArea.Extents; set => SetViewArea(value, ViewCaptureSettings.ViewArea.Extents); }
    public bool Window { get => m_view_area == ViewCaptureSettings.ViewArea.Window; set => SetViewArea(value, ViewCaptureSettings.ViewArea.Window); }

    private Point2d m_window_corner0, m_window_corner1;
    /// <summary>Asks for two corners in the selected view; the rectangle becomes the printed area.</summary>
    public void GetPrintWindow(bool keepCurrentWindow = false)
    {
      // The stored window is reused when asked for and the corners differ in X or Y; a zero-size
      // window forces a new pick.
      if (keepCurrentWindow && (m_window_corner0.X != m_window_corner1.X || m_window_corner0.Y != m_window_corner1.Y))
      {
        Window = true;
        return;
      }
      var corners = new Point2d[2];
      for (int i = 0; i < 2; i++)
      {
        using (var gp = new Rhino.Input.Custom.GetPoint())
        {
          gp.SetCommandPrompt(i == 0 ? LOC.STR("First corner of print window") : LOC.STR("Second corner of print window"));
          // Cancelling, or any result other than a point, at either corner leaves the corners and
          // the view area unchanged.
          if (gp.Get() != Rhino.Input.GetResult.Point)
            return;
          // Only X and Y of the picked point are kept.
          corners[i] = new Point2d(gp.Point().X, gp.Point().Y);
        }
      }
      m_window_corner0 = corners[0];
      m_window_corner1 = corners[1];
      // The field is set directly rather than through Window, so all three radio properties are
      // raised here by hand.
      m_view_area = ViewCaptureSettings.ViewArea.Window;
      RaisePropertyChanged(nameof(Viewport));
      RaisePropertyChanged(nameof(Extents));
      RaisePropertyChanged(nameof(Window));
      InvalidatePreview();
    }

    private bool m_scale_to_fit = true;
    public bool ScaleToFit
    {
      get => m_scale_to_fit;
      set
      {
        if (!SetProperty(value, ref m_scale_to_fit, nameof(ScaleToFit)))
          return;
        RaisePropertyChanged(nameof(ScaleValuesEnabled));
        InvalidatePreview();
      }
    }
    public bool ScaleValuesEnabled => !m_scale_to_fit;

    private double m_on_paper_value = 1, m_in_model_value = 1;
    private int m_on_paper_units_index;
    /// <summary>
    /// Values of zero or less are dropped without notice and the previous value stays, which keeps
    /// ModelScale's ratio positive.
    /// </summary>
    public double OnPaperValue { get => m_on_paper_value; set { if (value > 0 && SetProperty(value, ref m_on_paper_value, nameof(OnPaperValue))) InvalidatePreview(); } }
    public double InModelValue { get => m_in_model_value; set { if (value > 0 && SetProperty(value, ref m_in_model_value, nameof(InModelValue))) InvalidatePreview(); } }
    /// <summary>Paper units of the scale: the first three entries of the size units.</summary>
    public List<string> PaperUnitStrings => CustomPaperSizeUnitList.Take(3).ToList();
    public int OnPaperUnitsSelectedIndex { get => m_on_paper_units_index; set { if (SetProperty(value, ref m_on_paper_units_index, nameof(OnPaperUnitsSelectedIndex))) InvalidatePreview(); } }
    /// <summary>
    /// Falls back to millimetres when there is no document.
    /// </summary>
    public string ModelUnitsName => Localization.UnitSystemName(Doc?.ModelUnitSystem ?? UnitSystem.Millimeters, true, false, false);

    /// <summary>Paper length per model length, both in millimetres.</summary>
    private double ModelScale
    {
      get
      {
        // The unit index is clamped to 0..2, the three entries PaperUnitStrings offers. Example:
        // with millimetres on paper, 1 on paper and 100 in a metre model gives 1 / 100000 =
        // 0.00001. A model length that is not positive gives 1.
        var paper = g_size_units[Math.Max(0, Math.Min(m_on_paper_units_index, 2))];
        double paper_mm = m_on_paper_value * RhinoMath.UnitScale(paper, UnitSystem.Millimeters);
        double model_mm = m_in_model_value * RhinoMath.UnitScale(Doc?.ModelUnitSystem ?? UnitSystem.Millimeters, UnitSystem.Millimeters);
        return model_mm > 0 ? paper_mm / model_mm : 1;
      }
    }
    #endregion

    #region margins and position
    /// <summary>
    /// Margins and offsets offer only these two units, and every index into this array is clamped
    /// to 0..1.
    /// </summary>
    private static readonly UnitSystem[] g_margin_units = { UnitSystem.Millimeters, UnitSystem.Inches };
    private double m_margin_left, m_margin_top, m_margin_right, m_margin_bottom; // millimetres
    private int m_margins_units_index;
    private Control m_margin_table;

    /// <summary>
    /// Listed in g_margin_units order, so the selected index maps straight across.
    /// </summary>
    public List<string> MarginsSelectionList => g_margin_units.Select(u => Localization.UnitSystemName(u, true, false, false)).ToList();
    public int MarginsListSelectedIndex
    {
      get => m_margins_units_index;
      set
      {
        if (!SetProperty(value, ref m_margins_units_index, nameof(MarginsListSelectedIndex)))
          return;
        // Switching units changes no stored value, only how it reads, so all four margins are
        // raised.
        RaiseMargins();
      }
    }

    /// <summary>
    /// This is the factor from millimetres to the display unit. Example: with inches chosen, a
    /// stored 25.4 mm reads as 25.4 × (1/25.4) = 1, and typing 1 stores 1 / (1/25.4) = 25.4 mm.
    /// </summary>
    private double MarginScale => RhinoMath.UnitScale(UnitSystem.Millimeters, g_margin_units[Math.Max(0, Math.Min(m_margins_units_index, 1))]);
    private void SetMargin(ref double member, double value, string name)
    {
      // A negative value is reported through RaiseInvalidPropertyValue and nothing is stored.
      if (value < 0) { RaiseInvalidPropertyValue(name); return; }
      if (SetProperty(value / MarginScale, ref member, name))
        InvalidatePreview();
    }
    private void RaiseMargins()
    {
      RaisePropertyChanged(nameof(MarginLeft));
      RaisePropertyChanged(nameof(MarginTop));
      RaisePropertyChanged(nameof(MarginRight));
      RaisePropertyChanged(nameof(MarginBottom));
      InvalidatePreview();
    }
    public double MarginLeft { get => m_margin_left * MarginScale; set => SetMargin(ref m_margin_left, value, nameof(MarginLeft)); }
    public double MarginTop { get => m_margin_top * MarginScale; set => SetMargin(ref m_margin_top, value, nameof(MarginTop)); }
    public double MarginRight { get => m_margin_right * MarginScale; set => SetMargin(ref m_margin_right, value, nameof(MarginRight)); }
    public double MarginBottom { get => m_margin_bottom * MarginScale; set => SetMargin(ref m_margin_bottom, value, nameof(MarginBottom)); }

    /// <summary>The four margin fields around the sheet; built once, bound to this model through
    /// the data context of the panel that shows it.</summary>
    public Control GetMarginTable
    {
      get
      {
        // Built on the first read and cached, so every later read returns the same control.
        if (m_margin_table != null)
          return m_margin_table;
        NumericUpDownWithUnitParsing Field(System.Linq.Expressions.Expression<Func<PrintOptionsViewModel, double>> property)
        {
          var stepper = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 2, MinValue = 0, Width = 70, WantReturn = true, ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging };
          stepper.BindDataContext(c => c.Value, property);
          return stepper;
        }
        var table = new TableLayout { Spacing = new Eto.Drawing.Size(6, 6) };
        table.Rows.Add(new TableRow(null, new Label { Text = LOC.STR("Top") }, Field(m => m.MarginTop), null));
        table.Rows.Add(new TableRow(new Label { Text = LOC.STR("Left") }, Field(m => m.MarginLeft), Field(m => m.MarginRight), new Label { Text = LOC.STR("Right") }));
        table.Rows.Add(new TableRow(null, new Label { Text = LOC.STR("Bottom") }, Field(m => m.MarginBottom), null));
        m_margin_table = table;
        return m_margin_table;
      }
    }

    /// <summary>
    /// Image output ignores margins, because BuildViewCaptureSettings applies them only while this
    /// is true.
    /// </summary>
    public bool MarginsEnabled => !SelectedPrinter.ShowImageControls;

    /// <summary>Keeps the top and left margins and moves the right or bottom one so the printed
    /// area has the selected viewport's aspect ratio.</summary>
    public Command MatchViewPortAspectRatioCmd => new Command((s, e) =>
    {
      var view = SelectedView;
      // Nothing happens without a view, or with a zero-height viewport where the aspect is
      // undefined.
      if (view == null || view.MainViewport.Size.Height <= 0)
        return;
      PaperSizeMm(view, out double w, out double h);
      double aspect = view.MainViewport.Size.Width / (double)view.MainViewport.Size.Height;
      double area_w = w - m_margin_left - m_margin_right;
      double area_h = h - m_margin_top - m_margin_bottom;
      // A sheet already used up by the margins is left alone.
      if (area_w <= 0 || area_h <= 0)
        return;
      // Example: a 210 × 297 mm sheet with 10 mm margins leaves 190 × 277. A 1000 × 500 viewport
      // has aspect 2, and 190/277 is less, so the bottom margin becomes 297 − 10 − 95 = 192,
      // leaving 190 × 95.
      if (area_w / area_h > aspect)
        m_margin_right = w - m_margin_left - area_h * aspect;
      else
        m_margin_bottom = h - m_margin_top - area_w / aspect;
      RaiseMargins();
    });

    /// <summary>Sets the margins to the smallest the printer allows (none for PDF and images).</summary>
    public Command MatchMaximumPrintableAreaCmd => new Command((s, e) =>
    {
      double l = 0, t = 0, r = 0, b = 0;
      // With no selected page size the call is skipped and all four margins become zero.
      SelectedPrinter.SelectedPageSize?.GetMargins(Portrait, out l, out t, out r, out b);
      m_margin_left = l; m_margin_top = t; m_margin_right = r; m_margin_bottom = b;
      RaiseMargins();
    });

    private bool m_centered = true;
    public bool CenteredCheckBox
    {
      get => m_centered;
      set
      {
        if (!SetProperty(value, ref m_centered, nameof(CenteredCheckBox)))
          return;
        RaisePropertyChanged(nameof(OffsetValuesEnabled));
        InvalidatePreview();
      }
    }
    public bool OffsetValuesEnabled => !m_centered;

    /// <summary>
    /// The selected index is cast straight to ViewCaptureSettings.AnchorLocation when capturing, so
    /// this list's order must follow that enum.
    /// </summary>
    public List<string> OffsetXyFromSelectionList => new List<string> { LOC.STR("Lower left"), LOC.STR("Upper left"), LOC.STR("Lower right"), LOC.STR("Upper right") };
    private int m_offset_from_index, m_offset_units_index;
    private double m_offset_x, m_offset_y;
    public int OffsetXyFromSelectedIndex { get => m_offset_from_index; set { if (SetProperty(value, ref m_offset_from_index, nameof(OffsetXyFromSelectedIndex))) InvalidatePreview(); } }
    /// <summary>
    /// Offsets are kept in the chosen unit, not millimetres, and converted when capturing, so
    /// changing the unit reinterprets the same number.
    /// </summary>
    public double OffsetX { get => m_offset_x; set { if (SetProperty(value, ref m_offset_x, nameof(OffsetX))) InvalidatePreview(); } }
    public double OffsetY { get => m_offset_y; set { if (SetProperty(value, ref m_offset_y, nameof(OffsetY))) InvalidatePreview(); } }
    public List<string> OffsetXyUnitSelectionList => MarginsSelectionList;
    public int OffsetXyUnitSelectedIndex { get => m_offset_units_index; set { if (SetProperty(value, ref m_offset_units_index, nameof(OffsetXyUnitSelectedIndex))) InvalidatePreview(); } }
    #endregion

    #region linetypes and line widths
    private bool m_match_pattern_definition = true;
    public bool MatchPatternDefinition
    {
      get => m_match_pattern_definition;
      set
      {
        if (!SetProperty(value, ref m_match_pattern_definition, nameof(MatchPatternDefinition)))
          return;
        RaisePropertyChanged(nameof(MatchViewportDisplay));
        InvalidatePreview();
      }
    }
    /// <summary>
    /// Both radios share one field, and writing either goes through MatchPatternDefinition.
    /// </summary>
    public bool MatchViewportDisplay { get => !m_match_pattern_definition; set => MatchPatternDefinition = !value; }

    private double m_line_width_scale = 1, m_point_size = 0.5, m_arrow_size = 2, m_text_dot_size = 10;
    /// <summary>
    /// An index into g_default_line_widths, clamped to its range when capturing.
    /// </summary>
    private int m_default_line_width_index = 2;
    /// <summary>
    /// LineWidthScale and TextDotFontSize reject zero and below, while the point and arrowhead
    /// sizes reject only negatives; a rejected value leaves the old one in place.
    /// </summary>
    public double LineWidthScale { get => m_line_width_scale; set { if (value > 0 && SetProperty(value, ref m_line_width_scale, nameof(LineWidthScale))) InvalidatePreview(); } }
    public List<string> DefaultLineWidthList => g_default_line_widths.Select(d => d.ToString(CultureInfo.CurrentCulture)).ToList();
    public int DefaultLineWidthSelectedIndex { get => m_default_line_width_index; set { if (SetProperty(value, ref m_default_line_width_index, nameof(DefaultLineWidthSelectedIndex))) InvalidatePreview(); } }
    public double PointObjectsSize { get => m_point_size; set { if (value >= 0 && SetProperty(value, ref m_point_size, nameof(PointObjectsSize))) InvalidatePreview(); } }
    public double ArrowHeadSize { get => m_arrow_size; set { if (value >= 0 && SetProperty(value, ref m_arrow_size, nameof(ArrowHeadSize))) InvalidatePreview(); } }
    public double TextDotFontSize { get => m_text_dot_size; set { if (value > 0 && SetProperty(value, ref m_text_dot_size, nameof(TextDotFontSize))) InvalidatePreview(); } }
    #endregion

    #region visibility
    /// <summary>
    /// Locked objects are drawn by default; every other flag starts off.
    /// </summary>
    private bool m_background_color, m_background_bitmap, m_wallpaper, m_lights, m_clipping_planes, m_only_selected, m_locked_objects = true, m_grid, m_grid_axes, m_margins;
    private void SetShow(bool value, ref bool member, string name) { if (SetProperty(value, ref member, name)) InvalidatePreview(); }
    public bool BackgroundColor { get => m_background_color; set => SetShow(value, ref m_background_color, nameof(BackgroundColor)); }
    public bool BackgroundBitmap { get => m_background_bitmap; set => SetShow(value, ref m_background_bitmap, nameof(BackgroundBitmap)); }
    public bool Wallpaper { get => m_wallpaper; set => SetShow(value, ref m_wallpaper, nameof(Wallpaper)); }
    public bool Lights { get => m_lights; set => SetShow(value, ref m_lights, nameof(Lights)); }
    public bool ClippingPlanes { get => m_clipping_planes; set => SetShow(value, ref m_clipping_planes, nameof(ClippingPlanes)); }
    public bool OnlySelectedObjects { get => m_only_selected; set => SetShow(value, ref m_only_selected, nameof(OnlySelectedObjects)); }
    public bool LockedObjects { get => m_locked_objects; set => SetShow(value, ref m_locked_objects, nameof(LockedObjects)); }
    public bool Grid { get => m_grid; set => SetShow(value, ref m_grid, nameof(Grid)); }
    public bool GridAxes { get => m_grid_axes; set => SetShow(value, ref m_grid_axes, nameof(GridAxes)); }
    public bool Margins { get => m_margins; set => SetShow(value, ref m_margins, nameof(Margins)); }

    /// <summary>Where notes and the file name are printed, in ViewCaptureSettings.TextLocation order.</summary>
    public List<string> TextOptions => new List<string> { LOC.STR("None"), LOC.STR("Top left"), LOC.STR("Top right"), LOC.STR("Bottom left"), LOC.STR("Bottom right") };
    private int m_notes_location, m_filename_location;
    public int NotesTextOptionsSelectedIndex { get => m_notes_location; set { if (SetProperty(value, ref m_notes_location, nameof(NotesTextOptionsSelectedIndex))) InvalidatePreview(); } }
    public int FilenameTextOptionsSelectedIndex { get => m_filename_location; set { if (SetProperty(value, ref m_filename_location, nameof(FilenameTextOptionsSelectedIndex))) InvalidatePreview(); } }
    #endregion

    #region layouts
    private ObservableCollection<PageViewItem> m_page_view_items = new ObservableCollection<PageViewItem>();
    public ObservableCollection<PageViewItem> PageViewItems
    {
      get => m_page_view_items;
      // A null collection is replaced by an empty one, so readers never see null.
      set => SetProperty(value ?? new ObservableCollection<PageViewItem>(), ref m_page_view_items, nameof(PageViewItems));
    }

    private IEnumerable<int> m_selected_layouts = new int[0];
    public IEnumerable<int> SelectedLayouts
    {
      get => m_selected_layouts;
      set
      {
        if (SetProperty(value ?? new int[0], ref m_selected_layouts, nameof(SelectedLayouts)))
          InvalidatePreview();
      }
    }

    /// <summary>The checked layouts in page order; the pages printed when no ordered selection exists.</summary>
    public List<PageViewItem> PaginationList { get; private set; } = new List<PageViewItem>();
    private int m_selected_pagination_index = -1;
    public int SelectedPaginationIndex { get => m_selected_pagination_index; set => SetProperty(value, ref m_selected_pagination_index, nameof(SelectedPaginationIndex)); }

    public void GetPaginationCollection()
    {
      // Keeps the same page selected across rebuilds by reference: it maps to its new index, or to
      // -1 if it is no longer checked. With no earlier selection, the first page is chosen, or -1
      // when none is checked.
      var current = PaginationList.ElementAtOrDefault(m_selected_pagination_index);
      PaginationList = m_page_view_items.Where(p => p.Checked).OrderBy(p => p.PageNumber).ToList();
      SelectedPaginationIndex = current == null ? (PaginationList.Any() ? 0 : -1) : PaginationList.IndexOf(current);
      RaisePropertyChanged(nameof(PaginationList));
      GetLayoutPaginationString();
      GetSelectedLayoutsString();
    }

    private string m_layout_pagination_text = string.Empty;
    public string LayoutPaginationText { get => m_layout_pagination_text; private set => SetProperty(value, ref m_layout_pagination_text, nameof(LayoutPaginationText)); }
    /// <summary>"n of m" for the page shown among the pages to print.</summary>
    public void GetLayoutPaginationString()
    {
      // Example: index 1 among 4 pages reads "2 of 4".
      LayoutPaginationText = m_selected_pagination_index < 0 || !PaginationList.Any()
        ? string.Empty
        : string.Format(CultureInfo.CurrentCulture, "{0} of {1}", m_selected_pagination_index + 1, PaginationList.Count);
    }

    private string m_selected_layouts_text = string.Empty;
    public string SelectedLayoutsText { get => m_selected_layouts_text; private set => SetProperty(value, ref m_selected_layouts_text, nameof(SelectedLayoutsText)); }
    /// <summary>The checked page numbers, runs joined: "1-3, 5".</summary>
    public void GetSelectedLayoutsString()
    {
      var numbers = m_page_view_items.Where(p => p.Checked).Select(p => p.PageNumber).OrderBy(n => n).ToList();
      var parts = new List<string>();
      for (int i = 0; i < numbers.Count; i++)
      {
        int start = numbers[i];
        // A run extends while the next number is exactly one more. Example: 2, 4, 5 gives "2" and
        // then "4-5". A repeated number ends a run, so 1, 1, 2 gives "1, 1-2".
        while (i + 1 < numbers.Count && numbers[i + 1] == numbers[i] + 1)
          i++;
        parts.Add(start == numbers[i] ? start.ToString(CultureInfo.CurrentCulture) : string.Format(CultureInfo.CurrentCulture, "{0}-{1}", start, numbers[i]));
      }
      SelectedLayoutsText = string.Join(", ", parts);
    }

    private uint m_preview_page_view_serial_number;
    public uint PreviewPageViewSerialNumber
    {
      get => m_preview_page_view_serial_number;
      set
      {
        if (SetProperty(value, ref m_preview_page_view_serial_number, nameof(PreviewPageViewSerialNumber)))
          InvalidatePreview();
      }
    }

    private int m_preview_selection_ordered_index = -1;
    public int PreviewSelectionOrderedIndex { get => m_preview_selection_ordered_index; set => SetProperty(value, ref m_preview_selection_ordered_index, nameof(PreviewSelectionOrderedIndex)); }

    /// <summary>The pages to print, in the order the layout groups tree gives them.</summary>
    public List<OrderedLayoutPageSelection> OrderedMultipleLayoutPageSelections { get; set; } = new List<OrderedLayoutPageSelection>();
    #endregion

    #region file names
    private bool m_multi_file_export, m_include_page_number = true, m_include_group_name, m_include_group_page_number, m_include_page_name;
    private List<PrintFileNamePart> m_name_part_order = new List<PrintFileNamePart>(PrintFileOptions.DefaultNamePartOrder);

    /// <summary>Each page goes to its own file when several layouts are printed to PDF.</summary>
    public bool MultiFileExportEnabled
    {
      get => m_multi_file_export;
      // Every file-name switch funnels through ForceNamePartsAndPreview, which may turn the page
      // number back on.
      set { if (SetProperty(value, ref m_multi_file_export, nameof(MultiFileExportEnabled))) ForceNamePartsAndPreview(); }
    }
    public bool MultiFileIncludePageNumber { get => m_include_page_number; set { if (SetProperty(value, ref m_include_page_number, nameof(MultiFileIncludePageNumber))) ForceNamePartsAndPreview(); } }
    public bool MultiFileIncludeGroupName { get => m_include_group_name; set { if (SetProperty(value, ref m_include_group_name, nameof(MultiFileIncludeGroupName))) ForceNamePartsAndPreview(); } }
    public bool MultiFileIncludeGroupPageNumber { get => m_include_group_page_number; set { if (SetProperty(value, ref m_include_group_page_number, nameof(MultiFileIncludeGroupPageNumber))) ForceNamePartsAndPreview(); } }
    public bool MultiFileIncludePageName { get => m_include_page_name; set { if (SetProperty(value, ref m_include_page_name, nameof(MultiFileIncludePageName))) ForceNamePartsAndPreview(); } }

    public List<PrintFileNamePart> MultiFileNamePartOrder
    {
      get => m_name_part_order;
      // A null order resets to a new copy of the default order.
      set => SetProperty(value ?? new List<PrintFileNamePart>(PrintFileOptions.DefaultNamePartOrder), ref m_name_part_order, nameof(MultiFileNamePartOrder));
    }

    /// <summary>Separate files need a part that tells pages apart; without the page name or the
    /// group page number that is the page number, which then cannot be turned off.</summary>
    public bool PageNumberFileSuffixForced => m_multi_file_export && !m_include_page_name && !m_include_group_page_number;

    private void ForceNamePartsAndPreview()
    {
      // Writes the field directly rather than through the property, so ForceNamePartsAndPreview is
      // not re-entered. The page number is only ever switched on here, never off.
      if (PageNumberFileSuffixForced && !m_include_page_number)
      {
        m_include_page_number = true;
        RaisePropertyChanged(nameof(MultiFileIncludePageNumber));
      }
      RaisePropertyChanged(nameof(PageNumberFileSuffixForced));
      CreateFilenamePreviewString();
    }

    private string m_filename_preview = string.Empty;
    public string FilenamePreview { get => m_filename_preview; private set => SetProperty(value, ref m_filename_preview, nameof(FilenamePreview)); }

    /// <summary>The file name the previewed page gets, as written by a multi-file export.</summary>
    public void CreateFilenamePreviewString()
    {
      // Built without capture settings, since only names are needed; no pages to print gives an
      // empty preview.
      var options = BuildPrintFileOptions(false);
      if (!options.Any())
      {
        FilenamePreview = string.Empty;
        return;
      }
      var names = PrintFileOptions.ComposeFileNames(options, null, ".pdf");
      // Falls back to the first name when the preview index is unset or outside the composed
      // names.
      int index = m_preview_selection_ordered_index >= 0 && m_preview_selection_ordered_index < names.Length ? m_preview_selection_ordered_index : 0;
      FilenamePreview = names[index];
    }
    #endregion

    #region output
    /// <summary>The pages to print with their group, in print order.</summary>
    private List<OrderedLayoutPageSelection> PagesToPrint()
    {
      // A non-empty ordered selection from the layout groups tree wins; otherwise the checked
      // layouts are taken in page order with no group.
      if (OrderedMultipleLayoutPageSelections != null && OrderedMultipleLayoutPageSelections.Any())
        return OrderedMultipleLayoutPageSelections;
      return m_page_view_items.Where(p => p.Checked).OrderBy(p => p.PageNumber)
        .Select(p => new OrderedLayoutPageSelection { PageViewSerialNumber = p.RuntimeSerialNumber, PageViewGroupId = Guid.Empty }).ToList();
    }

    private List<PrintFileOptions> BuildPrintFileOptions(bool withCaptureSettings)
    {
      var list = new List<PrintFileOptions>();
      var doc = Doc;
      Guid previous_group = Guid.Empty;
      int group_page = 0;
      foreach (var selection in PagesToPrint())
      {
        var page = RhinoView.FromRuntimeSerialNumber(selection.PageViewSerialNumber) as RhinoPageView;
        // Pages whose view no longer exists are skipped and do not advance the group page count.
        if (page == null)
          continue;
        // Counts pages within consecutive runs of the same group. Example: groups A, A, none, A, B
        // give 1, 2, 0, 1, 1, because the ungrouped page resets the previous group.
        group_page = selection.PageViewGroupId == Guid.Empty ? 0 : (selection.PageViewGroupId == previous_group ? group_page + 1 : 1);
        previous_group = selection.PageViewGroupId;
        // PageNumber here is one more than the page view's own number. GroupName is empty for
        // ungrouped pages and null when the group id is no longer found.
        list.Add(new PrintFileOptions
        {
          IncludeFilePrefix = SelectedPrinter.IncludePrefix,
          PrefixString = SelectedPrinter.FileNamePrefix,
          OpenAfterSave = SelectedPrinter.OpenAfterSave,
          EnableMultiFileSaving = m_multi_file_export,
          UsePageNumber = m_include_page_number,
          UsePageName = m_include_page_name,
          UseGroupPageNumber = m_include_group_page_number,
          UseGroupName = m_include_group_name,
          PageName = page.PageName,
          PageNumber = page.PageNumber + 1,
          GroupName = selection.PageViewGroupId == Guid.Empty ? string.Empty : doc?.PageViewGroups.FindId(selection.PageViewGroupId)?.Name,
          GroupPageNumber = group_page,
          NamePartOrder = new List<PrintFileNamePart>(m_name_part_order),
          Vcs = withCaptureSettings ? BuildViewCaptureSettings(page, false, true) : null,
        });
      }
      return list;
    }

    /// <summary>One entry per page to print, with its file-name parts and capture settings.</summary>
    public List<PrintFileOptions> GetPrintFileOptions() => BuildPrintFileOptions(true);

    /// <summary>One (page name, capture settings) pair per page to print.</summary>
    public List<KeyValuePair<string, ViewCaptureSettings>> GetVcsPages()
    {
      // Pages whose capture settings could not be built, because the sheet size or resolution was
      // not positive, are dropped.
      return BuildPrintFileOptions(true).Where(o => o.Vcs != null)
        .Select(o => new KeyValuePair<string, ViewCaptureSettings>(o.PageName, o.Vcs)).ToList();
    }

    /// <summary>
    /// Capture settings of the page shown: the previewed layout when several are printed,
    /// otherwise the selected view.
    /// </summary>
    /// <param name="forceRaster">Capture as raster even when vector output is chosen.</param>
    /// <param name="includeMargins">Apply the margins; false captures the whole sheet.</param>
    public ViewCaptureSettings BuildViewCaptureSettings(bool forceRaster, bool includeMargins)
    {
      RhinoView view = SelectedView;
      // With several layouts, the previewed page view wins, then the first listed page whose view
      // still exists, and only then the selected view. The result is null when none resolves.
      if (m_multiple_layouts)
      {
        var preview = RhinoView.FromRuntimeSerialNumber(m_preview_page_view_serial_number)
          ?? PaginationList.Select(p => RhinoView.FromRuntimeSerialNumber(p.RuntimeSerialNumber)).FirstOrDefault(v => v != null);
        if (preview != null)
          view = preview;
      }
      return view == null ? null : BuildViewCaptureSettings(view, forceRaster, includeMargins);
    }

    private ViewCaptureSettings BuildViewCaptureSettings(RhinoView view, bool forceRaster, bool includeMargins)
    {
      PaperSizeMm(view, out double width_mm, out double height_mm);
      double dpi = SelectedPrinter.ShowImageControls ? m_image_resolution : m_resolution;
      // A sheet size or resolution that is not positive yields null rather than settings.
      if (width_mm <= 0 || height_mm <= 0 || dpi <= 0)
        return null;
      // Media is the sheet in pixels at the chosen resolution. Example: 210 mm at 300 dpi is 210 /
      // 25.4 × 300 ≈ 2480.3, rounded to 2480.
      var media = new System.Drawing.Size((int)Math.Round(width_mm / 25.4 * dpi), (int)Math.Round(height_mm / 25.4 * dpi));
      // Page views always capture their viewport area, so Extents and Window apply only to model
      // views. Raster output is used when forced, when vector output is off, or for image output.
      // Anchor and text locations are casts of list indexes, offsets become millimetres through
      // the clamped unit index, and the printer's ScaleX multiplies the line width scale only for
      // third-party printers.
      var vcs = new ViewCaptureSettings(view, media, dpi)
      {
        OutputColor = m_color_mode,
        RasterMode = forceRaster || !m_vector_output || SelectedPrinter.ShowImageControls,
        ViewAreaMode = view is RhinoPageView ? ViewCaptureSettings.ViewArea.Viewport : m_view_area,
        WindowCorner0 = m_window_corner0,
        WindowCorner1 = m_window_corner1,
        ScaleToFit = m_scale_to_fit,
        ModelScale = ModelScale,
        Centered = m_centered,
        OffsetAnchor = (ViewCaptureSettings.AnchorLocation)m_offset_from_index,
        OffsetX = m_offset_x * RhinoMath.UnitScale(g_margin_units[Math.Max(0, Math.Min(m_offset_units_index, 1))], UnitSystem.Millimeters),
        OffsetY = m_offset_y * RhinoMath.UnitScale(g_margin_units[Math.Max(0, Math.Min(m_offset_units_index, 1))], UnitSystem.Millimeters),
        DrawBackground = m_background_color,
        DrawBackgroundBitmap = m_background_bitmap,
        DrawWallpaper = m_wallpaper,
        DrawLights = m_lights,
        DrawClippingPlanes = m_clipping_planes,
        DrawSelectedObjectsOnly = m_only_selected,
        DrawLockedObjects = m_locked_objects,
        DrawGrid = m_grid,
        DrawAxis = m_grid_axes,
        DrawMargins = m_margins,
        LinetypeScaleMatchesDefinition = m_match_pattern_definition,
        WireThicknessScale = m_line_width_scale * (SelectedPrinter.IsThirdPartyPrinter ? SelectedPrinter.ScaleX : 1.0),
        DefaultPrintWidthMillimeters = g_default_line_widths[Math.Max(0, Math.Min(m_default_line_width_index, g_default_line_widths.Length - 1))],
        PointSizeMillimeters = m_point_size,
        ArrowheadSizeMillimeters = m_arrow_size,
        TextDotPointSize = m_text_dot_size,
        NotesLocation = (ViewCaptureSettings.TextLocation)m_notes_location,
        FileNameLocation = (ViewCaptureSettings.TextLocation)m_filename_location,
      };
      // Margins are passed in millimetres, as stored; callers wanting the whole sheet, and image
      // output, skip them.
      if (includeMargins && MarginsEnabled)
        vcs.SetMargins(UnitSystem.Millimeters, m_margin_left, m_margin_top, m_margin_right, m_margin_bottom);
      // Every build overwrites the printer's Vcs, so after a multi-page build it holds the last
      // page's settings.
      SelectedPrinter.Vcs = vcs;
      return vcs;
    }

    /// <summary>Width and height of the printed sheet in millimetres, orientation applied.</summary>
    private void PaperSizeMm(RhinoView view, out double width, out double height)
    {
      if (SelectedPrinter.ShowImageControls)
      {
        // Example: with pixels as the unit, 1000 at 100 dpi is 1000 × 25.4 / 100 = 254 mm. The
        // resolution is floored at 1 so the division never uses zero.
        var units = g_size_units[Math.Max(0, Math.Min(m_image_units_index, g_size_units.Length - 1))];
        // Pixels are turned into length through the image resolution.
        double scale = units == UnitSystem.None ? 25.4 / Math.Max(1, m_image_resolution) : RhinoMath.UnitScale(units, UnitSystem.Millimeters);
        width = m_image_width * scale;
        height = m_image_height * scale;
        return;
      }
      // With the layout size option on, a page view's own size is used, converted from the
      // document's page units, and orientation is not applied.
      if (UsesLayoutPageSize && view is RhinoPageView page)
      {
        double scale = RhinoMath.UnitScale(page.Document?.PageUnitSystem ?? UnitSystem.Millimeters, UnitSystem.Millimeters);
        width = page.PageWidth * scale;
        height = page.PageHeight * scale;
        return;
      }
      var size = SelectedPrinter.SelectedPageSize;
      double w, h;
      if (size != null && size.IsCustomDimensionInput)
      {
        var units = g_size_units[Math.Max(0, Math.Min(m_custom_units_index, g_size_units.Length - 1))];
        // Custom sizes given in pixels are converted the same way, using the print resolution
        // floored at 1.
        double scale = units == UnitSystem.None ? 25.4 / Math.Max(1, m_resolution) : RhinoMath.UnitScale(units, UnitSystem.Millimeters);
        w = m_custom_width * scale;
        h = m_custom_height * scale;
      }
      else
      {
        // Without a page size both sides are 0, which makes BuildViewCaptureSettings return null.
        w = size?.WidthMm ?? 0;
        h = size?.HeightMm ?? 0;
      }
      // Orientation only decides which side is the width. Example: a 297 × 210 size in portrait
      // gives 210 wide and 297 high.
      double short_side = Math.Min(w, h), long_side = Math.Max(w, h);
      width = Portrait ? short_side : long_side;
      height = Portrait ? long_side : short_side;
    }
    #endregion
  }
}
