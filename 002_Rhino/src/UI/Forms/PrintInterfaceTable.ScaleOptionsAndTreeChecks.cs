/*
 * Builds two sections of the print dialog as Eto layouts: the view and scale section, and the
 * linetype and line width section. Their controls bind through the data context to
 * PrintOptionsViewModel properties, so they only work once that model is the data context. The
 * file also keeps the check state of the layout groups tree in a static dictionary keyed per item.
 * RefreshLayoutGroupsTree refills the tree and seeds the keys from the model's page list. A click
 * in the Print column toggles a row and its children, and SyncLayoutGroupsChecks then recomputes
 * the group rows and writes the result back to the model's PageViewItems before pagination and the
 * file name preview are rebuilt. The dictionary and grid fields are static, so their state lasts
 * across dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using Rhino.UI.Forms.ViewModels;
using Rhino.UI.ObjectProperties;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// The view and output scale section (view, view area, layouts to print with their groups and
  /// file names, scale), the linetype and line width section, and the layout tree's checks.
  /// </summary>
  internal partial class PrintInterfaceTable : TableLayout
  {
    /// <summary>The options column's width the user last dragged the splitter to, for the session.</summary>
    static int m_left_panel_width;

    /// <summary>Check state of the layout tree rows by check key; a page counts as printed when one
    /// of its rows is checked.</summary>
    static readonly Dictionary<string, bool> m_layout_groups_checks = new Dictionary<string, bool>();

    /// <summary>
    /// The section has three stacked blocks: the source (single view or layouts), the layouts
    /// block, and the scale block. Every control reads and writes the model through data-context
    /// bindings, so the returned panel needs a PrintOptionsViewModel as its data context.
    /// </summary>
    static Panel ViewAndOutputScaleOptionsPanel(bool selectedObjectsOnly)
    {
      var spacing = new Size(8, 8);

      var view_radio = new RadioButton { Text = LOC.STR("View") };
      view_radio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.SingleViewPrint);
      var view_list = new DropDown();
      view_list.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.ViewAndLayoutNames);
      view_list.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.SelectedViewIndex);
      view_list.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.SingleViewPrint);

      // Passing view_radio puts both radios in one group, so checking one clears the other, which
      // matches SingleViewPrint and MultipleLayouts being each other's negation. Enabled is bound
      // to DisableLayouts, which is true when any view is a page view.
      var layouts_radio = new RadioButton(view_radio) { Text = LOC.STR("Layouts") };
      layouts_radio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.MultipleLayouts);
      layouts_radio.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.DisableLayouts);

      var source_panel = new TableLayout { Spacing = spacing }
        .WithRow(view_radio, new TableCell(view_list, true));

      // The printed area of a model view; a selection sets its own area, so the choice is left out.
      if (!selectedObjectsOnly)
      {
        var viewport_radio = new RadioButton { Text = LOC.STR("Viewport") };
        viewport_radio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.Viewport);
        var extents_radio = new RadioButton(viewport_radio) { Text = LOC.STR("Extents") };
        extents_radio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.Extents);
        var window_radio = new RadioButton(viewport_radio) { Text = LOC.STR("Window") };
        window_radio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.Window);
        var window_button = new Button { Text = LOC.STR("Set...") };
        var area_panel = new Panel();
        // The corner pick is started through PushPickButton, with area_panel passed by reference
        // to GetPrintWindow.
        window_button.Click += (sender, args) =>
        {
          EtoExtensions.PushPickButton(area_panel, (s, e) => GetPrintWindow(ref area_panel));
        };
        area_panel.Content = new TableLayout { Spacing = spacing, Padding = new Padding(RadioTextIndent, 0, 0, 0) }
          .WithRow(viewport_radio, extents_radio, window_radio, window_button, null);
        // The whole area row is disabled while layouts are printed, because page views always
        // capture their viewport area.
        area_panel.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.SingleViewPrint);
        source_panel.WithRow(new TableCell(area_panel, true), null);
      }

      source_panel.WithRow(layouts_radio, null);

      var layouts_host = CreateLayoutGroupsTreeHost();
      var separate_files = new CheckBox { Text = LOC.STR("Save pages as separate files") };
      separate_files.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.MultiFileExportEnabled);
      // Each toggle also calls RefreshNamePartChecks, in addition to the MultiFileExportEnabled
      // binding.
      separate_files.CheckedChanged += (sender, args) => RefreshNamePartChecks();

      var name_parts = CreateNamePartsGrid();
      var move_up = new Button { Text = LOC.STR("Up") };
      move_up.Click += (sender, args) => MoveSelectedNamePart(-1);
      var move_down = new Button { Text = LOC.STR("Down") };
      move_down.Click += (sender, args) => MoveSelectedNamePart(1);
      var file_name_preview = new Label { Wrap = WrapMode.Character };
      file_name_preview.BindDataContext(c => c.Text, (PrintOptionsViewModel m) => m.FilenamePreview);

      var name_parts_panel = new TableLayout { Spacing = spacing }
        .WithRow(new TableCell(name_parts, true), new TableLayout { Spacing = spacing }.WithRow(move_up).WithRow(move_down).WithRow(new TableCell()))
        .WithRow(new TableCell(file_name_preview, true), null);
      // The parts grid, the Up/Down buttons and the preview sit inside layouts_panel. They are
      // visible only when both MultipleLayouts and MultiFileExportEnabled hold.
      name_parts_panel.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.MultiFileExportEnabled);

      var layouts_panel = new TableLayout { Spacing = spacing, Padding = new Padding(RadioTextIndent, 0, 0, 0) }
        .WithRow(layouts_host)
        .WithRow(separate_files)
        .WithRow(name_parts_panel);
      layouts_panel.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.MultipleLayouts);
      // Separate files are a PDF choice.
      separate_files.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.SelectedPrinter.IsRhinoPdf);

      var scale_to_fit = new CheckBox { Text = LOC.STR("Scale to fit") };
      scale_to_fit.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.ScaleToFit);
      // MinValue 0.001 keeps the stepper above zero, matching OnPaperValue and InModelValue, which
      // ignore values of zero or less.
      var on_paper = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 2, MinValue = 0.001, Width = 65, WantReturn = true, ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging }
        .BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.OnPaperValue);
      var on_paper_units = new DropDown().BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.PaperUnitStrings);
      on_paper_units.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.OnPaperUnitsSelectedIndex);
      var in_model = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 2, MinValue = 0.001, Width = 65, WantReturn = true, ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging }
        .BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.InModelValue);
      // The model side has no unit choice. The label shows the document's model unit name, and
      // ModelScale reads the in-model value in those units.
      var in_model_units = new Label { VerticalAlignment = VerticalAlignment.Center };
      in_model_units.BindDataContext(c => c.Text, (PrintOptionsViewModel m) => m.ModelUnitsName);
      var scale_values = new TableLayout { Spacing = spacing, Padding = new Padding(RadioTextIndent, 0, 0, 0) }
        .WithRow(new Label { Text = LOC.STR("On paper"), VerticalAlignment = VerticalAlignment.Center }, on_paper, on_paper_units, null)
        .WithRow(new Label { Text = LOC.STR("In model"), VerticalAlignment = VerticalAlignment.Center }, in_model, in_model_units, null);
      // Disabled while Scale to fit is checked, since ScaleValuesEnabled is its negation.
      scale_values.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.ScaleValuesEnabled);

      var scale_panel = new TableLayout { Spacing = spacing, Padding = new Padding(0, GroupGap, 0, 0) }
        .WithRow(new Label { Text = LOC.STR("Scale") })
        .WithRow(scale_to_fit)
        .WithRow(scale_values);

      var root = new TableLayout { Spacing = new Size(0, 6), Padding = new Padding(0, 4, 0, 4) }
        .WithRow(source_panel)
        .WithRow(layouts_panel)
        .WithRow(scale_panel);
      return new Panel { Content = root };
    }

    /// <summary>
    /// The grid is created and wired to its mouse and drag handlers only on the first call. Later
    /// calls reuse the same static grid, so handlers are never attached twice; they only reload the
    /// rows and the file name preview.
    /// </summary>
    static GridView CreateNamePartsGrid()
    {
      if (m_name_parts_grid == null)
      {
        m_name_parts_grid = new GridView { AllowDrop = true, ShowHeader = false, Height = 110 };
        m_name_parts_grid.Columns.Add(new GridColumn
        {
          DataCell = new ImageViewCell { Binding = Binding.Property<FileNamePartRow, Image>(r => r.Checked ? NamePartCheckImage : null) },
          Width = 24,
          Editable = false
        });
        m_name_parts_grid.Columns.Add(new GridColumn
        {
          DataCell = new TextBoxCell { Binding = Binding.Property<FileNamePartRow, string>(r => r.Name) },
          Expand = true,
          Editable = false
        });
        m_name_parts_grid.MouseDown += OnNamePartsGridMouseDown;
        m_name_parts_grid.MouseMove += OnNamePartsGridMouseMove;
        m_name_parts_grid.MouseUp += OnNamePartsGridMouseUp;
        m_name_parts_grid.DragOver += OnNamePartsGridDragOver;
        m_name_parts_grid.DragDrop += OnNamePartsGridDragDrop;
      }
      ReloadFileNamePartRows();
      // When there is no model yet, the preview is left as it is.
      ViewModel?.CreateFilenamePreviewString();
      return m_name_parts_grid;
    }

    /// <summary>
    /// Stepper and Text are local factories, so each call makes a fresh control and no control is
    /// shared between rows.
    /// </summary>
    static Panel LineTypesAndLineWidthsOptionsPanel()
    {
      var spacing = new Size(8, 8);
      var pattern_radio = new RadioButton { Text = LOC.STR("Match pattern definition") };
      pattern_radio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.MatchPatternDefinition);
      var viewport_radio = new RadioButton(pattern_radio) { Text = LOC.STR("Match viewport display") };
      viewport_radio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.MatchViewportDisplay);

      // MinValue 0 lets the stepper reach zero, but LineWidthScale and TextDotFontSize ignore
      // values not above zero and keep their previous value. PointObjectsSize and ArrowHeadSize
      // accept zero.
      NumericUpDownWithUnitParsing Stepper() => new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 2, Increment = 0.1, MinValue = 0, Width = 65, WantReturn = true, ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging };
      Label Text(string text) => new Label { Text = text, VerticalAlignment = VerticalAlignment.Center };

      var scale = Stepper().BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.LineWidthScale);
      // The drop-down binds the index rather than the width, so the model maps the index back to a
      // width when capturing.
      var default_width = new DropDown().BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.DefaultLineWidthList);
      default_width.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.DefaultLineWidthSelectedIndex);
      var point_size = Stepper().BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.PointObjectsSize);
      var arrow_size = Stepper().BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.ArrowHeadSize);
      var dot_size = Stepper().BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.TextDotFontSize);

      var linetype_panel = new TableLayout { Spacing = new Size(0, 5) }
        .WithRow(Text(LOC.STR("Linetype")))
        .WithRow(pattern_radio)
        .WithRow(viewport_radio);
      var width_panel = new TableLayout { Spacing = spacing, Padding = new Padding(0, GroupGap, 0, 0) }
        .WithRow(Text(LOC.STR("Line width scale")), scale, null)
        .WithRow(Text(LOC.STR("Default line width")), default_width, Text(LOC.STR("mm")))
        .WithRow(Text(LOC.STR("Point objects")), point_size, Text(LOC.STR("mm")))
        .WithRow(Text(LOC.STR("Arrowhead size")), arrow_size, Text(LOC.STR("mm")))
        .WithRow(Text(LOC.STR("Text dot font size")), dot_size, Text(LOC.STR("pt")));
      return new Panel { Content = new TableLayout { Padding = new Padding(0, 4, 0, 4) }.WithRow(linetype_panel).WithRow(width_panel) };
    }

    #region layout tree checks
    /// <summary>
    /// Groups get "G:" plus the group id. Pages get "P:" plus the owning group id (Guid.Empty when
    /// ungrouped), a colon and the page view serial number, so one layout shown under two groups
    /// gets two keys. Example: page view 12 inside a group gives "P:", that group's id, ":" and
    /// "12". Any other item type maps to the empty string.
    /// </summary>
    static string GetLayoutGroupsCheckKey(LayoutTreeGridItem item)
    {
      if (item is GroupItem group)
        return "G:" + group.Id.ToString();
      if (item is PageItem page)
        return "P:" + (page.GroupItem?.Id ?? Guid.Empty).ToString() + ":" + page.PageViewSerialNumber.ToString();
      return string.Empty;
    }

    /// <summary>
    /// A null key, or one never stored, reads as unchecked.
    /// </summary>
    static bool GetLayoutGroupsChecked(string key)
    {
      return key != null && m_layout_groups_checks.TryGetValue(key, out bool value) && value;
    }

    /// <summary>
    /// Compares by reference against each bucket's Pages, so only the PageItem instances held by
    /// the current buckets match. Null buckets, or buckets without pages, count as no match.
    /// </summary>
    static bool IsLayoutGroupsPageInPagination(PageItem page_item)
    {
      return page_item != null && m_layout_groups_pagination_buckets != null &&
             m_layout_groups_pagination_buckets.Any(b => b?.Pages != null && b.Pages.Contains(page_item));
    }

    /// <summary>
    /// Depth-first search. A page is returned only if its own key is checked; for a group, children
    /// are searched in order and the first checked page wins. The group's own check is never
    /// consulted, and any other item type yields null.
    /// </summary>
    static PageItem GetFirstPrintablePageItem(LayoutTreeGridItem item)
    {
      if (item is PageItem page)
        return GetLayoutGroupsChecked(GetLayoutGroupsCheckKey(page)) ? page : null;
      if (item is GroupItem group)
      {
        foreach (var child in group.Children.OfType<LayoutTreeGridItem>())
        {
          var found = GetFirstPrintablePageItem(child);
          if (found != null)
            return found;
        }
      }
      return null;
    }

    /// <summary>
    /// Refills the tree from the document's layouts and groups. A page row starts checked when its
    /// layout is checked in the page list; a group is checked when all its pages are.
    /// </summary>
    static void RefreshLayoutGroupsTree()
    {
      // Without the tree or a model there is nothing to fill.
      if (m_layout_groups_tree == null || ViewModel == null)
        return;
      var doc = RhinoDoc.FromRuntimeSerialNumber(ViewModel.DocumentSerialNumber);
      m_layout_groups_tree_items.Fill(doc, new FilteredViews(ViewModel.DocumentSerialNumber));
      // Cleared before the rows are built, because CreateLayoutGroupsRow stores a fresh check for
      // every key; keys of removed items therefore do not survive a refresh.
      m_layout_groups_checks.Clear();

      var rows = new TreeGridItemCollection();
      foreach (var item in m_layout_groups_tree_items.OfType<LayoutTreeGridItem>())
        rows.Add(CreateLayoutGroupsRow(item));
      // The flag is true only while DataStore is being replaced, so code that runs during that
      // assignment can tell the change came from here.
      m_layout_groups_internal_selection_change = true;
      m_layout_groups_tree.DataStore = rows;
      m_layout_groups_internal_selection_change = false;
      RebuildLayoutGroupsPagination(true);
    }

    static PrintLayoutTreeGridItem CreateLayoutGroupsRow(LayoutTreeGridItem item)
    {
      var row = new PrintLayoutTreeGridItem(new PrintLayoutTreeGridItem.Row
      {
        LayoutItem = item,
        DisplayName = item.DisplayName ?? item.Name,
        ItemImage = item is GroupItem ? m_layout_groups_group_image : (item is PageItem p && p.InGroup ? m_layout_groups_grouped_page_image : m_layout_groups_page_image),
        CheckKey = GetLayoutGroupsCheckKey(item)
      });
      row.Expanded = item.Expanded;
      if (item is PageItem page)
      {
        // A page row starts from its layout's Checked flag in PageViewItems. A page with no
        // matching item starts unchecked.
        var pvi = ViewModel.PageViewItems.FirstOrDefault(c => c.RuntimeSerialNumber == page.PageViewSerialNumber);
        m_layout_groups_checks[row.RowData.CheckKey] = pvi != null && pvi.Checked;
      }
      else if (item is GroupItem group)
      {
        // Children are built first so their keys exist before the group's check is derived. A
        // group with no children starts unchecked because Any() is false.
        foreach (var child in group.Children.OfType<LayoutTreeGridItem>())
          row.Children.Add(CreateLayoutGroupsRow(child));
        var child_keys = row.Children.OfType<PrintLayoutTreeGridItem>().Select(c => c.RowData.CheckKey).ToList();
        m_layout_groups_checks[row.RowData.CheckKey] = child_keys.Any() && child_keys.All(GetLayoutGroupsChecked);
      }
      row.CheckImage = GetLayoutGroupsChecked(row.RowData.CheckKey) ? m_layout_groups_small_check_image : null;
      return row;
    }

    /// <summary>
    /// Sets the row and every descendant to the same state. Ancestor group rows are corrected
    /// afterwards by SyncLayoutGroupsChecks.
    /// </summary>
    static void SetLayoutGroupsRowChecked(PrintLayoutTreeGridItem row, bool is_checked)
    {
      m_layout_groups_checks[row.RowData.CheckKey] = is_checked;
      row.CheckImage = is_checked ? m_layout_groups_small_check_image : null;
      foreach (var child in row.Children.OfType<PrintLayoutTreeGridItem>())
        SetLayoutGroupsRowChecked(child, is_checked);
    }

    /// <summary>Groups follow their pages and the page list follows the rows.</summary>
    static void SyncLayoutGroupsChecks()
    {
      if (!(m_layout_groups_tree?.DataStore is TreeGridItemCollection rows))
        return;
      // Post-order: children are synced before their group, so nested groups take their state from
      // already-updated subgroups. Page rows return early and keep their stored check.
      void SyncGroups(PrintLayoutTreeGridItem row)
      {
        var children = row.Children.OfType<PrintLayoutTreeGridItem>().ToList();
        if (!(row.RowData.LayoutItem is GroupItem))
          return;
        children.ForEach(SyncGroups);
        bool all = children.Any() && children.All(c => GetLayoutGroupsChecked(c.RowData.CheckKey));
        m_layout_groups_checks[row.RowData.CheckKey] = all;
        row.CheckImage = all ? m_layout_groups_small_check_image : null;
      }
      foreach (var row in rows.OfType<PrintLayoutTreeGridItem>())
        SyncGroups(row);
      // Example: layout 7 shown under groups A and B has two keys, so checking only the row under
      // A still marks layout 7 checked.
      foreach (var pvi in ViewModel.PageViewItems)
        pvi.Checked = m_layout_groups_checks.Any(c => c.Value && c.Key.StartsWith("P:") && c.Key.EndsWith(":" + pvi.RuntimeSerialNumber.ToString()));
    }

    static void OnLayoutGroupsTreeMouseUp(object sender, MouseEventArgs args)
    {
      // Only the primary button acts, and nothing happens without a model.
      if ((args.Buttons & MouseButtons.Primary) == 0 || ViewModel == null)
        return;
      var cell = m_layout_groups_tree.GetCellAt(args.Location);
      // Only a click in the Print column toggles a row.
      if (cell?.Column == null || m_layout_groups_tree.Columns.IndexOf(cell.Column) != 1)
        return;
      if (!(cell.Item is PrintLayoutTreeGridItem row))
        return;
      SetLayoutGroupsRowChecked(row, !GetLayoutGroupsChecked(row.RowData.CheckKey));
      // Order matters here. The page items must be synced before GetPaginationCollection reads
      // their Checked flags, and ReloadData repaints the check images set above.
      SyncLayoutGroupsChecks();
      m_layout_groups_tree.ReloadData();
      ViewModel.GetPaginationCollection();
      RebuildLayoutGroupsPagination(true);
      ViewModel.CreateFilenamePreviewString();
      SetDialogOkButtonState();
    }

    /// <summary>The name column takes the width the fixed columns leave.</summary>
    static void OnLayoutGroupsTreeSizeChanged(object sender, EventArgs args)
    {
      if (m_layout_groups_tree == null || m_layout_groups_tree.Columns.Count < 4)
        return;
      // Columns after the first are fixed width; the name column gets the rest minus 4 pixels, and
      // is left alone when that is 100 or less. Example: a tree 500 wide with fixed columns
      // totalling 180 gives 316.
      int fixed_width = m_layout_groups_tree.Columns.Skip(1).Sum(c => c.Width);
      int width = m_layout_groups_tree.Width - fixed_width - 4;
      if (width > 100)
        m_layout_groups_tree.Columns[0].Width = width;
    }

    static void UpdateLayoutGroupsPaginationButtonStates()
    {
      // Group buttons move between buckets and page buttons move within the current bucket; each
      // is enabled only if there is somewhere to go. Example: 3 buckets at index 0 disables both
      // group back buttons and enables both group forward ones. Buttons not created yet are
      // skipped.
      int buckets = m_layout_groups_pagination_buckets?.Count ?? 0;
      int pages = GetCurrentLayoutGroupsPaginationBucket()?.Pages?.Count ?? 0;
      bool group_back = buckets > 0 && m_layout_groups_selected_bucket_index > 0;
      bool group_forward = buckets > 0 && m_layout_groups_selected_bucket_index < buckets - 1;
      bool page_back = pages > 0 && m_layout_groups_selected_page_index > 0;
      bool page_forward = pages > 0 && m_layout_groups_selected_page_index < pages - 1;
      if (m_layout_groups_btn_group_skip_back != null) m_layout_groups_btn_group_skip_back.Enabled = group_back;
      if (m_layout_groups_btn_group_page_back != null) m_layout_groups_btn_group_page_back.Enabled = group_back;
      if (m_layout_groups_btn_group_page_forward != null) m_layout_groups_btn_group_page_forward.Enabled = group_forward;
      if (m_layout_groups_btn_group_skip_forward != null) m_layout_groups_btn_group_skip_forward.Enabled = group_forward;
      if (m_layout_groups_btn_page_skip_back != null) m_layout_groups_btn_page_skip_back.Enabled = page_back;
      if (m_layout_groups_btn_page_back != null) m_layout_groups_btn_page_back.Enabled = page_back;
      if (m_layout_groups_btn_page_forward != null) m_layout_groups_btn_page_forward.Enabled = page_forward;
      if (m_layout_groups_btn_page_skip_forward != null) m_layout_groups_btn_page_skip_forward.Enabled = page_forward;
    }
    #endregion
  }
}
