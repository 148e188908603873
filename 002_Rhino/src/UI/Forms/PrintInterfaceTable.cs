/*
 * Builds the main print and export panel: a horizontal splitter with a scrollable column of
 * collapsible option sections on the left, and on the right a preview with two pagination rows for
 * layout groups and pages. Three static accessors each cache one view model for printing, SVG
 * export and PDF export, building it on first use or when reset is requested. The constructor
 * stores the given view model in the static ViewModel property, builds the controls, and assigns
 * DataContext last so every BindDataContext call resolves against it. The pagination buttons,
 * labels and layout-group fields are static, so each new table overwrites the controls held by the
 * previous one. Every option section except Destination builds its content only when its expanded
 * state first changes.
 */
using System.Drawing.Printing;
using System.IO;
using Eto.Drawing;
using Eto.Forms;
using Eto;
using Rhino.UI.DialogPanels;
using Rhino;

#pragma warning disable 1591

namespace Rhino.UI.Forms
{
  partial class PrintInterfaceTable : TableLayout
  {
    /// <summary>
    /// Cached view models, one per output kind. They are static so they outlive any single table,
    /// and the GetViewModelFor methods below fill them on demand.
    /// </summary>
    private static ViewModels.PrintOptionsViewModel _printViewModel;
    private static ViewModels.PrintOptionsViewModel _svgExportViewModel;
    private static ViewModels.PrintOptionsViewModel _pdfExportViewModel;
    private Splitter m_splitter;
    private const int RadioTblLeftPadding = 0;
    /// <summary>
    /// Also used as the side length of the square pagination buttons and their icons, which are 20
    /// by 20.
    /// </summary>
    private const int RadioTextIndent = 20;
    private const int GroupGap = 12;
    private const int RadioSpacing = 5;
    /// <summary>
    /// Serves both as the left splitter panel's minimum size and as the floor applied when the
    /// remembered left panel width is restored.
    /// </summary>
    private const int LeftPanelMinimumWidth = 400;

    /// <summary>
    /// Returns the cached print model, or builds a new one when none exists or reset is true, so a
    /// reset drops any state held by the old model. Printing passes true as the second constructor
    /// argument, while the SVG and PDF accessors pass false.
    /// </summary>
    public static ViewModels.PrintOptionsViewModel GetViewModelForPrinting(PersistentSettings settings, bool reset)
    {
      if (_printViewModel == null || reset)
        _printViewModel = new ViewModels.PrintOptionsViewModel(settings, true);

      return _printViewModel;
    }

    public static ViewModels.PrintOptionsViewModel GetViewModelForSvg(PersistentSettings settings, bool reset)
    {
      if (_svgExportViewModel == null || reset)
        _svgExportViewModel = new ViewModels.PrintOptionsViewModel(settings, false);

      return _svgExportViewModel;
    }

    public static ViewModels.PrintOptionsViewModel GetViewModelForPdf(PersistentSettings settings, bool reset)
    {
      if (_pdfExportViewModel == null || reset)
        _pdfExportViewModel = new ViewModels.PrintOptionsViewModel(settings, false);

      return _pdfExportViewModel;
    }

    /// <summary>
    /// Clears only the print cache, so the next GetViewModelForPrinting call builds a fresh model
    /// even when reset is false. The SVG and PDF caches are untouched.
    /// </summary>
    public void ResetPrintViewModel()
    {
      _printViewModel = null;
    }

    public PrintInterfaceTable(ViewModels.PrintOptionsViewModel viewmodel)
    {
      // ViewModel is static, so this assignment changes the model seen by every instance. It has
      // to happen before the options table is built, because that call reads OnlySelectedObjects
      // and ShowHardwareDestinationControls from it.
      ViewModel = viewmodel;
      GetPageViewItemCollection();
      Spacing = new Size(10, 10);
      BackgroundColor = Color.FromArgb(0xFB);

      // Both flags are read once, here. Later changes to those view model properties do not
      // rebuild the option sections.
      var printOptionsTable = PrintOptionsTable(ViewModel.OnlySelectedObjects, ViewModel.ShowHardwareDestinationControls);

      var scrollable = new Scrollable
      {
        Content = printOptionsTable,
        Border = BorderType.None,
        Padding = new Padding(0, 0, 10, 10),
      };

      // Each icon is looked up once at the button size, and each image is shared by the matching
      // button in the group row and the page row.
      var buttonSize = new Size(RadioTextIndent, RadioTextIndent);
      var groupSkipBackButtonImage = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Resources.ResourceIds.Svg_PrintPageBackwardsSkipSvg, buttonSize);
      var groupBackButtonImage = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Resources.ResourceIds.Svg_PrintPageBackwardsSvg, buttonSize);
      var groupForwardButtonImage = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Resources.ResourceIds.Svg_PrintPageForwardSvg, buttonSize);
      var groupSkipForwardButtonImage = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Resources.ResourceIds.Svg_PrintPageForwardSkipSvg, buttonSize);
      m_layout_groups_btn_group_skip_back = new Button
      {
        Image = groupSkipBackButtonImage,
        Size = buttonSize
      };
      // The group row moves between pagination buckets, while the page row below moves within the
      // currently selected bucket.
      m_layout_groups_btn_group_skip_back.Click += (sender, args) => {
        SelectLayoutGroupsPaginationGroup(0);
      };
      m_layout_groups_btn_group_page_back = new Button
      {
        Image = groupBackButtonImage,
        Size = buttonSize
      };
      // The index is passed without clamping. From bucket 0 the call receives -1, and from the
      // last bucket it receives Count.
      m_layout_groups_btn_group_page_back.Click += (sender, args) => {
        SelectLayoutGroupsPaginationGroup(m_layout_groups_selected_bucket_index - 1);
      };
      m_layout_groups_btn_group_page_forward = new Button
      {
        Image = groupForwardButtonImage,
        Size = buttonSize
      };
      m_layout_groups_btn_group_page_forward.Click += (sender, args) => {
        SelectLayoutGroupsPaginationGroup(m_layout_groups_selected_bucket_index + 1);
      };
      m_layout_groups_btn_group_skip_forward = new Button
      {
        Image = groupSkipForwardButtonImage,
        Size = buttonSize
      };
      m_layout_groups_btn_group_skip_forward.Click += (sender, args) => {
        // With no buckets, Count - 1 evaluates to -1, and that value is passed on unchanged.
        SelectLayoutGroupsPaginationGroup(m_layout_groups_pagination_buckets.Count - 1);
      };
      m_layout_groups_btn_page_skip_back = new Button
      {
        Image = groupSkipBackButtonImage,
        Size = buttonSize
      };
      // All four page buttons keep the current bucket index and pass true as the third argument.
      m_layout_groups_btn_page_skip_back.Click += (sender, args) => {
        SelectLayoutGroupsPaginationPage(m_layout_groups_selected_bucket_index, 0, true);
      };
      m_layout_groups_btn_page_back = new Button
      {
        Image = groupBackButtonImage,
        Size = buttonSize
      };
      m_layout_groups_btn_page_back.Click += (sender, args) => {
        SelectLayoutGroupsPaginationPage(m_layout_groups_selected_bucket_index, m_layout_groups_selected_page_index - 1, true);
      };
      m_layout_groups_btn_page_forward = new Button
      {
        Image = groupForwardButtonImage,
        Size = buttonSize
      };
      m_layout_groups_btn_page_forward.Click += (sender, args) => {
        SelectLayoutGroupsPaginationPage(m_layout_groups_selected_bucket_index, m_layout_groups_selected_page_index + 1, true);
      };
      m_layout_groups_btn_page_skip_forward = new Button
      {
        Image = groupSkipForwardButtonImage,
        Size = buttonSize
      };
      // Needs the current bucket's page count, so it does nothing when
      // GetCurrentLayoutGroupsPaginationBucket returns null. For a bucket of 7 pages it selects
      // page 6.
      m_layout_groups_btn_page_skip_forward.Click += (sender, args) => {
        var bucket = GetCurrentLayoutGroupsPaginationBucket();
        if (bucket == null)
          return;
        SelectLayoutGroupsPaginationPage(m_layout_groups_selected_bucket_index, bucket.Pages.Count - 1, true);
      };
      m_layout_groups_group_status_label = new Label();
      m_layout_groups_page_status_label = new Label();

      // Each pagination panel holds a single row of four buttons followed by the status label. The
      // label's cell is the only one that scales horizontally, so it takes the leftover width.
      m_layout_groups_group_pagination_panel = new Panel()
      {
        Content = new TableLayout()
        {
          Spacing = new Size(4, 4)
        }
      };
      // This type test always matches because Content was just set to a TableLayout. It only
      // yields a typed reference for adding the row.
      if (m_layout_groups_group_pagination_panel.Content is TableLayout m_layout_groups_group_pagination_panelLayout)
      {
        m_layout_groups_group_pagination_panelLayout.Rows.Add(new TableRow(
          new TableCell(m_layout_groups_btn_group_skip_back),
          new TableCell(m_layout_groups_btn_group_page_back),
          new TableCell(m_layout_groups_btn_group_page_forward),
          new TableCell(m_layout_groups_btn_group_skip_forward),
          new TableCell(m_layout_groups_group_status_label, true)));
      }

      m_layout_groups_page_pagination_panel = new Panel()
      {
        Content = new TableLayout()
        {
          Spacing = new Size(4, 4)
        }
      };
      if (m_layout_groups_page_pagination_panel.Content is TableLayout m_layout_groups_page_pagination_panelLayout)
      {
        m_layout_groups_page_pagination_panelLayout.Rows.Add(new TableRow(
          new TableCell(m_layout_groups_btn_page_skip_back),
          new TableCell(m_layout_groups_btn_page_back),
          new TableCell(m_layout_groups_btn_page_forward),
          new TableCell(m_layout_groups_btn_page_skip_forward),
          new TableCell(m_layout_groups_page_status_label, true)));
      }

      var only_selected_lbl = new Label
      {
        Text = Localization.LocalizeString("Printing Only Selected Objects", 260),
        TextAlignment = Eto.Forms.TextAlignment.Center
      };
      only_selected_lbl.BindDataContext(c => c.Visible, (ViewModels.PrintOptionsViewModel m) => m.OnlySelectedObjects);

      // Stacks the group row above the page row. The whole navigator is shown only while the view
      // model reports MultipleLayouts.
      var layoutGroupsNavigatorRow = new TableLayout()
      { Spacing = new Size(4, 4) };
      layoutGroupsNavigatorRow.Rows.Add(new TableRow(
        new TableCell(m_layout_groups_group_pagination_panel, true)));
      layoutGroupsNavigatorRow.Rows.Add(new TableRow(
        new TableCell(m_layout_groups_page_pagination_panel, true)));

      layoutGroupsNavigatorRow.BindDataContext(c => c.Visible, (ViewModels.PrintOptionsViewModel m) => m.MultipleLayouts);

      var previewLabel = new DrawPreview();

      // The preview control is tied to the view model only through PreviewImageSerialNumber.
      previewLabel.BindDataContext(c => c.PreviewImageSerialNumber, (ViewModels.PrintOptionsViewModel m) => m.PreviewImageSerialNumber);

      var previewInterfaceTableLayout = new TableLayout { Spacing = new Size(10, 10) };
      previewInterfaceTableLayout.Rows.Add(new TableRow(new TableCell(layoutGroupsNavigatorRow)));
      previewInterfaceTableLayout.Rows.Add(new TableRow(new TableCell(only_selected_lbl)));
      // Only this row has ScaleHeight, so the preview receives all vertical space left after the
      // navigator and the selected-objects label.
      previewInterfaceTableLayout.Rows.Add(new TableRow(new TableCell(previewLabel, true)) { ScaleHeight = true });

      var leftPanel = new Panel { Content = scrollable };
      var rightPanel = new Panel { Content = previewInterfaceTableLayout };

      // Fixing Panel1 keeps the options column's width when the panel is resized, so the preview
      // side absorbs the change.
      m_splitter = new Splitter
      {
        Orientation = Orientation.Horizontal,
        FixedPanel = SplitterFixedPanel.Panel1,
        Panel1 = leftPanel,
        Panel2 = rightPanel
      };

      var splitter = m_splitter;
      splitter.Panel1MinimumSize = LeftPanelMinimumWidth;
      // With these minimums, MinimumContentWidth is 400 + 490 plus the splitter width.
      splitter.Panel2MinimumSize = 490;
      // Records a width only when it is 400 or more, so this handler never stores a smaller value
      // in m_left_panel_width.
      splitter.PositionChanged += (sender, args) =>
      {
        if (splitter.Position >= LeftPanelMinimumWidth)
          m_left_panel_width = splitter.Position;
      };
      // Queued with AsyncInvoke, so the position is applied after the constructor has returned. A
      // remembered width below the minimum is raised to it, so a stored 350 becomes 400.
      Application.Instance.AsyncInvoke(() =>
      {
        var width = m_left_panel_width;
        if (width < LeftPanelMinimumWidth)
          width = LeftPanelMinimumWidth;
        splitter.Position = width;
      });

      Rows.Add(new TableRow(new TableCell(splitter, true)) { ScaleHeight = true });
      // Assigned after all bindings are declared. The children inherit this context, and their
      // BindDataContext bindings resolve against it.
      DataContext = ViewModel;
    }

    /// <summary>
    /// The narrowest width that satisfies both splitter panel minimums. For example, with a 5-pixel
    /// splitter it is 400 + 490 + 5 = 895.
    /// </summary>
    public int MinimumContentWidth
    {
      get { return m_splitter.Panel1MinimumSize + m_splitter.Panel2MinimumSize + m_splitter.SplitterWidth; }
    }

    public static ViewModels.PrintOptionsViewModel ViewModel { get; set; }

    /// <summary>
    /// Static, so it reaches the view model only through bindings and its two arguments. The six
    /// expanders are stacked in a fixed order inside a 345-wide column with 10 pixels between them.
    /// </summary>
    static TableLayout PrintOptionsTable(bool selectedObjectsOnly, bool showPrinterDestinations)
    {
      var ex_destination = new Expander
      {
        Header = Localization.LocalizeString("Destination", 1587),
        Content = DestinationOptionsPanel(showPrinterDestinations)
      };
      ex_destination.BindDataContext(c => c.Expanded, (ViewModels.PrintOptionsViewModel m) => m.DestinationSettingsExpanderExpandedState);

      var ex_view_and_output_scale = new Expander
      {
        Header = Localization.LocalizeString("View and Output Scale", 1588),
      };
      // Content is created on the first ExpandedChanged and kept afterwards, because the null
      // check stops it from being rebuilt on later toggles. The other lazily filled sections below
      // follow the same pattern.
      ex_view_and_output_scale.ExpandedChanged += (sender, args) =>
      {
        if (ex_view_and_output_scale.Content == null)
          ex_view_and_output_scale.Content = ViewAndOutputScaleOptionsPanel(selectedObjectsOnly);
      };
      ex_view_and_output_scale.BindDataContext(c => c.Expanded, (ViewModels.PrintOptionsViewModel m) => m.ViewAndOutputScaleExpanderExpandedState);

      var ex_margins_and_position = new Expander
      {
        Header = Localization.LocalizeString("Margins and Position", 1589),
      };
      ex_margins_and_position.ExpandedChanged += (sender, args) =>
      {
        if (ex_margins_and_position.Content == null)
          ex_margins_and_position.Content = MarginsAndPositionsOptionsPanel();
      };
      ex_margins_and_position.BindDataContext(c => c.Expanded, (ViewModels.PrintOptionsViewModel m) => m.MarginsAndPositionExpanderExpandedState);

      var ex_linetypes_and_line_widths = new Expander
      {
        Header = Localization.LocalizeString("Linetypes and Line Widths", 1590),
      };
      ex_linetypes_and_line_widths.ExpandedChanged += (sender, args) =>
      {
        if (ex_linetypes_and_line_widths.Content == null)
          ex_linetypes_and_line_widths.Content = LineTypesAndLineWidthsOptionsPanel();
      };
      ex_linetypes_and_line_widths.BindDataContext(c => c.Expanded, (ViewModels.PrintOptionsViewModel m) => m.LinetypesAndLineWidthsExpanderExpandedState);

      var ex_visibility = new Expander
      {
        Header = Localization.LocalizeString("Visibility", 1591),
      };
      ex_visibility.ExpandedChanged += (sender, args) =>
      {
        if (ex_visibility.Content == null)
          ex_visibility.Content = VisibilityOptionsPanel();
      };
      ex_visibility.BindDataContext(c => c.Expanded, (ViewModels.PrintOptionsViewModel m) => m.VisibilityExpanderExpandedState);

      var ex_printer_details = new Expander
      {
        Header = Localization.LocalizeString("Printer Details", 3224),
      };
      ex_printer_details.ExpandedChanged += (sender, args) =>
      {
        if (ex_printer_details.Content == null)
          ex_printer_details.Content = PrinterDetailsPanel();
      };
      // The binding path goes through SelectedPrinter, so this section is visible only while the
      // selected printer is a third-party printer.
      ex_printer_details.BindDataContext(c => c.Visible, (ViewModels.PrintOptionsViewModel m) => m.SelectedPrinter.IsThirdPartyPrinter);
      ex_printer_details.BindDataContext(c => c.Expanded, (ViewModels.PrintOptionsViewModel m) => m.PrinterDetailsExpanderExpandedState);


      // Each expander is added directly as a row, and the order listed here is the order shown.
      var ioptions = new TableLayout()
      {
        Spacing = new Size(0, 10),
        Width = 345,
        Rows =
        {
          ex_destination,
          ex_view_and_output_scale,
          ex_margins_and_position,
          ex_linetypes_and_line_widths,
          ex_visibility,
          ex_printer_details,
        }
      };
      return ioptions;
    }

    /// <summary>
    /// Static like the view models, so these controls belong to whichever table was constructed
    /// most recently.
    /// </summary>
    private static Panel m_layout_groups_group_pagination_panel;
    private static Panel m_layout_groups_page_pagination_panel;
    private static Label m_layout_groups_group_status_label;
    private static Label m_layout_groups_page_status_label;
    private static Button m_layout_groups_btn_group_skip_back;
    private static Button m_layout_groups_btn_group_page_back;
    private static Button m_layout_groups_btn_group_page_forward;
    private static Button m_layout_groups_btn_group_skip_forward;
    private static Button m_layout_groups_btn_page_skip_back;
    private static Button m_layout_groups_btn_page_back;
    private static Button m_layout_groups_btn_page_forward;
    private static Button m_layout_groups_btn_page_skip_forward;

    #region Layout Groups

    /// <summary>
    /// Layout-group tree state, also static and therefore shared by all instances.
    /// </summary>
    static Panel m_layout_groups_tree_host_panel;
    static TableLayout m_layout_groups_tree_host_table;
    static TreeGridView m_layout_groups_tree;
    static LayoutItemCollection m_layout_groups_tree_items;
    static Image m_layout_groups_check_image;
    static Image m_layout_groups_page_image;
    static Image m_layout_groups_grouped_page_image;
    static Image m_layout_groups_group_image;
    static Image m_layout_groups_small_check_image;

    private static bool m_layout_groups_internal_selection_change;
    #endregion

    #region Print File Names

    /// <summary>
    /// Drag-and-drop data type string used for file name parts.
    /// </summary>
    const string NamePartDragDataType = "rhino.print.filenamepart";
    static GridView m_name_parts_grid;
    static Image m_name_part_check_image;
    static FileNamePartRow m_name_part_mouse_down_row;
    static PointF m_name_part_mouse_down_location;
    static bool m_name_part_dragging;
    #endregion

  }
}
