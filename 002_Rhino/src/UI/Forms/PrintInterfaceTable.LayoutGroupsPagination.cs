/*
 * Drives the layout-groups part of the print dialog: a tree grid of layouts and layout groups, a
 * pagination model over the checked pages, and drag-and-drop reordering of file-name parts.
 * CreateLayoutGroupsTreeHost builds or refreshes the tree. RebuildLayoutGroupsPagination turns the
 * tree's root items into buckets (one per root group with checked pages, one per checked root
 * page), copies that order into the view model and restores a selection. Selecting a page clamps
 * the indices, updates the preview serial number and the status labels. All state is held in
 * static fields, so every instance of the class shares one tree and one pagination position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto;
using Rhino;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Resources;
using Rhino.UI.Forms.ViewModels;

namespace Rhino.UI.Forms
{
  internal partial class PrintInterfaceTable : TableLayout
  {
    /// <summary>
    /// Buckets in the order of the tree's root items. RebuildLayoutGroupsPagination replaces the
    /// whole list. BuildLayoutGroupsPaginationBuckets returns a list in every case, so the field
    /// stays non-null, and several methods call Any() on it directly.
    /// </summary>
    static List<LayoutGroupsPaginationBucket> m_layout_groups_pagination_buckets = new List<LayoutGroupsPaginationBucket>();
    /// <summary>
    /// Index into m_layout_groups_pagination_buckets, or -1 when there are no buckets.
    /// </summary>
    static int m_layout_groups_selected_bucket_index;
    /// <summary>
    /// Page index inside the selected bucket, not across all buckets; see
    /// GetCurrentLayoutGroupsPaginationFlatIndex for the flattened position.
    /// </summary>
    static int m_layout_groups_selected_page_index;

    /// <summary>
    /// Moves the dropped file-name part to the drop position in ViewModel.MultiFileNamePartOrder,
    /// then refreshes the rows and the file-name preview.
    /// </summary>
    static void OnNamePartsGridDragDrop(object sender, DragEventArgs args)
    {
      // Cleared first so that every early return below still ends the drag state.
      m_name_part_dragging = false;

      // The payload is the enum member name written under NamePartDragDataType; text that does not
      // parse is ignored.
      string drag_value = args.Data?.GetString(NamePartDragDataType);
      if (string.IsNullOrEmpty(drag_value) || ViewModel == null)
        return;

      if (!Enum.TryParse(drag_value, out Rhino.UI.Forms.ViewModels.PrintFileNamePart dragged_part))
        return;

      var drag_info = m_name_parts_grid.GetDragInfo(args);
      if (drag_info == null)
        return;

      // Makes a drop onto a row count as an insert position, so InsertIndex is a slot between
      // rows.
      drag_info.RestrictToInsert();
      int insert_index = drag_info.InsertIndex;
      if (insert_index < 0)
        return;

      var new_order = new List<Rhino.UI.Forms.ViewModels.PrintFileNamePart>(ViewModel.MultiFileNamePartOrder);
      int old_index = new_order.IndexOf(dragged_part);
      if (old_index < 0)
        return;

      new_order.RemoveAt(old_index);

      // The insert index was measured before the removal. Example: order [A,B,C,D] with A dragged
      // to slot 3 (between C and D): after removal [B,C,D], the index drops to 2 and the result is
      // [B,C,A,D].
      if (insert_index > old_index)
        insert_index--;
      // Clamps to the end so List.Insert never receives an index past Count.
      if (insert_index > new_order.Count)
        insert_index = new_order.Count;

      new_order.Insert(insert_index, dragged_part);
      // Assigns a new list rather than editing the existing one, so the view model receives the
      // reordered list through its setter.
      ViewModel.MultiFileNamePartOrder = new_order;

      // The rows are reloaded before the preview string is rebuilt from the new order.
      ReloadFileNamePartRows();
      ViewModel.CreateFilenamePreviewString();
    }

    /// <summary>
    /// Returns the panel that hosts the tree grid. The table and panel are created once and reused,
    /// but their height is set again on every call.
    /// </summary>
    static Control CreateLayoutGroupsTreeHost()
    {
      CreateTreeGrid();

      // With no page view items, LeftPanelMinimumWidth is used as the height.
      int panel_height = LeftPanelMinimumWidth;
      if (ViewModel?.PageViewItems != null)
      {
        // 26 pixels per page view item, kept between 300 and 600. For example, 5 items give 130,
        // raised to 300; 30 items give 780, cut to 600.
        panel_height = ViewModel.PageViewItems.Count * 26;
        if (panel_height < 300) panel_height = 300;
        if (panel_height > 600) panel_height = 600;
      }

      if (m_layout_groups_tree != null)
        m_layout_groups_tree.Height = panel_height;

      if (m_layout_groups_tree_host_table == null)
      {
        m_layout_groups_tree_host_table = new TableLayout
        {
          Padding = Padding.Empty,
          Spacing = Size.Empty
        };

        m_layout_groups_tree_host_table.Rows.Add(
          new TableRow(new TableCell(m_layout_groups_tree, true)) { ScaleHeight = true });
      }

      m_layout_groups_tree_host_table.Height = panel_height;

      if (m_layout_groups_tree_host_panel == null)
      {
        m_layout_groups_tree_host_panel = new Panel
        {
          Content = m_layout_groups_tree_host_table
        };
      }

      m_layout_groups_tree_host_panel.Height = panel_height;
      return m_layout_groups_tree_host_panel;
    }

    /// <summary>
    /// Builds the tree grid on the first call; later calls only refresh its contents.
    /// </summary>
    static void CreateTreeGrid()
    {
      if (m_layout_groups_tree != null)
      {
        RefreshLayoutGroupsTree();
        return;
      }

      // Icons are loaded once and kept in static fields for all later rebuilds.
      if (m_layout_groups_check_image == null)
        m_layout_groups_check_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CheckmarkPng, new Size(16, 16));
      if (m_layout_groups_small_check_image == null)
        m_layout_groups_small_check_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CheckmarkPng, new Size(12, 12));
      if (m_layout_groups_page_image == null)
        m_layout_groups_page_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_Layouts16x16Svg, new Size(16, 16));
      if (m_layout_groups_grouped_page_image == null)
        m_layout_groups_grouped_page_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_GroupedLayout16x16Svg, new Size(16, 16));
      if (m_layout_groups_group_image == null)
        m_layout_groups_group_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_LayoutGroups16x16Svg, new Size(16, 16));

      // The pagination builder and the root lookup read root items from this collection.
      m_layout_groups_tree_items = new LayoutItemCollection();

      m_layout_groups_tree = new TreeGridView
      {
        AllowColumnReordering = false,
        AllowDrop = false,
        AllowEmptySelection = true,
        AllowMultipleSelection = true,
        Border = BorderType.Line,
        GridLines = GridLines.Horizontal,
        ShowHeader = true
      };

      // Bound columns: image and name from the row data, then print mark, number and size read
      // from cell indices 1 to 3.
      m_layout_groups_tree.Columns.Add(new GridColumn
      {
        DataCell = new ImageTextCell
        {
          ImageBinding = Binding.Property<PrintLayoutTreeGridItem, Image>(r => r.RowData.ItemImage),
          TextBinding = Binding.Property<PrintLayoutTreeGridItem, string>(r => r.RowData.DisplayName)
        },
        AutoSize = false,
        Editable = false,
        Resizable = true,
        Expand = false,
        HeaderText = Localization.LocalizeString("Layout", 1900),
        Width = 180
      });

      m_layout_groups_tree.Columns.Add(new GridColumn
      {
        DataCell = new ImageViewCell(1),
        AutoSize = false,
        Editable = false,
        Resizable = false,
        HeaderText = Localization.LocalizeString("Print", 3149),
        Width = 42
      });

      m_layout_groups_tree.Columns.Add(new GridColumn
      {
        DataCell = new TextBoxCell(2),
        AutoSize = false,
        Editable = false,
        Resizable = false,
        HeaderText = Localization.LocalizeString("No.", 2384),
        Width = 45
      });

      m_layout_groups_tree.Columns.Add(new GridColumn
      {
        DataCell = new TextBoxCell(3),
        AutoSize = false,
        Editable = false,
        Resizable = false,
        HeaderText = Localization.LocalizeString("Size", 1901),
        Width = 110
      });

      // Mouse-up, size and selection handlers are attached once, because this code runs only when
      // the grid is first created.
      m_layout_groups_tree.MouseUp += OnLayoutGroupsTreeMouseUp;
      m_layout_groups_tree.SizeChanged += OnLayoutGroupsTreeSizeChanged;
      m_layout_groups_tree.SelectedItemsChanged += OnLayoutGroupsTreeSelectedItemsChanged;

      // Fills the newly created grid.
      RefreshLayoutGroupsTree();
    }

    /// <summary>
    /// Turns a user's tree selection into a preview change and, when the page is part of the
    /// pagination, into a pagination position.
    /// </summary>
    static void OnLayoutGroupsTreeSelectedItemsChanged(object sender, EventArgs args)
    {
      // Set while code changes the selection itself, so programmatic selection does not feed back
      // into pagination.
      if (m_layout_groups_internal_selection_change)
        return;

      if (ViewModel?.PageViewItems == null || m_layout_groups_tree == null)
        return;

      var item = m_layout_groups_tree.SelectedItem as PrintLayoutTreeGridItem;
      if (item?.RowData?.LayoutItem == null)
        return;

      PageItem page_item = item.RowData.LayoutItem as PageItem;
      if (page_item == null)
        return;

      // The preview follows the clicked page even when that page is not checked for printing.
      ViewModel.PreviewPageViewSerialNumber = page_item.PageViewSerialNumber;

      if (IsLayoutGroupsPageInPagination(page_item))
      {
        SelectLayoutGroupsPaginationFromTreeItem(page_item);
      }
      else
      {
        // Pages outside the pagination only refresh the view model's summary strings.
        ViewModel.GetLayoutPaginationString();
        ViewModel.GetSelectedLayoutsString();
      }

      // Re-evaluates the dialog's OK button after any handled selection.
      SetDialogOkButtonState();
    }

    /// <summary>
    /// Rebuilds the buckets from the tree's check state. When preserve_selection is true, it tries
    /// to keep the same bucket (by key) and the same page (by serial number).
    /// </summary>
    static void RebuildLayoutGroupsPagination(bool preserve_selection)
    {
      // Key and serial are captured before the list is replaced, because indices into the old list
      // mean nothing in the new one.
      string previous_bucket_key = string.Empty;
      uint previous_page_serial = 0;

      if (preserve_selection)
      {
        var current_bucket = GetCurrentLayoutGroupsPaginationBucket();
        if (current_bucket != null)
          previous_bucket_key = current_bucket.BucketKey;

        var current_page = GetCurrentLayoutGroupsPaginationPage();
        if (current_page != null)
          previous_page_serial = current_page.PageViewSerialNumber;
      }

      m_layout_groups_pagination_buckets = BuildLayoutGroupsPaginationBuckets();
      // Keeps the view model's ordered page list in step with the new buckets before any selection
      // is made.
      SyncOrderedMultipleLayoutPageSelectionsFromPagination();

      if (!m_layout_groups_pagination_buckets.Any())
      {
        m_layout_groups_selected_bucket_index = -1;
        m_layout_groups_selected_page_index = -1;
        UpdateLayoutGroupsPaginationUi();
        return;
      }

      // Restores the bucket by key. The page falls back to index 0 if the previous page is no
      // longer in that bucket.
      if (preserve_selection && !string.IsNullOrEmpty(previous_bucket_key))
      {
        for (int i = 0; i < m_layout_groups_pagination_buckets.Count; i++)
        {
          var bucket = m_layout_groups_pagination_buckets[i];
          if (!string.Equals(bucket.BucketKey, previous_bucket_key, StringComparison.Ordinal))
            continue;

          m_layout_groups_selected_bucket_index = i;
          m_layout_groups_selected_page_index = 0;

          if (previous_page_serial != 0)
          {
            for (int p = 0; p < bucket.Pages.Count; p++)
            {
              if (bucket.Pages[p].PageViewSerialNumber == previous_page_serial)
              {
                m_layout_groups_selected_page_index = p;
                break;
              }
            }
          }

          UpdateLayoutGroupsPaginationUi();
          return;
        }
      }

      // Without a restorable bucket, the tree's current selection picks the position; the tree is
      // not reselected because it is the source.
      var selected_tree_item = m_layout_groups_tree?.SelectedItem as PrintLayoutTreeGridItem;
      if (selected_tree_item?.RowData?.LayoutItem != null &&
          TryGetLayoutGroupsPaginationTargetFromTreeItem(
            selected_tree_item.RowData.LayoutItem,
            out int bucket_index,
            out int page_index))
      {
        SelectLayoutGroupsPaginationPage(bucket_index, page_index, select_tree_item: false);
        return;
      }

      // Final fallback: first page of the first bucket. Only the labels update here; the preview
      // serial number is left unchanged.
      m_layout_groups_selected_bucket_index = 0;
      m_layout_groups_selected_page_index = 0;
      UpdateLayoutGroupsPaginationUi();
    }

    /// <summary>
    /// Writes every paginated page to the view model in bucket-then-page order, each with its group
    /// id. Standalone pages and system groups carry Guid.Empty.
    /// </summary>
    static void SyncOrderedMultipleLayoutPageSelectionsFromPagination()
    {
      if (ViewModel == null)
        return;

      var ordered = new List<OrderedLayoutPageSelection>();
      if (m_layout_groups_pagination_buckets != null)
      {
        foreach (var bucket in m_layout_groups_pagination_buckets)
        {
          if (bucket?.Pages == null)
            continue;

          foreach (var page in bucket.Pages)
          {
            // Pages with serial number 0 are left out of the ordered list.
            if (page == null || page.PageViewSerialNumber == 0)
              continue;

            ordered.Add(new OrderedLayoutPageSelection
            {
              PageViewSerialNumber = page.PageViewSerialNumber,
              PageViewGroupId = bucket.GroupId
            });
          }
        }
      }

      ViewModel.OrderedMultipleLayoutPageSelections = ordered;
    }

    /// <summary>
    /// Position of the selected page across all buckets combined. Example: bucket sizes 3, 2 and 4
    /// with bucket 2, page 1 selected give 3 + 2 + 1 = 6. Returns -1 when there are no buckets or
    /// an index is negative.
    /// </summary>
    static int GetCurrentLayoutGroupsPaginationFlatIndex()
    {
      if (m_layout_groups_pagination_buckets == null || !m_layout_groups_pagination_buckets.Any())
        return -1;

      if (m_layout_groups_selected_bucket_index < 0 ||
          m_layout_groups_selected_bucket_index >= m_layout_groups_pagination_buckets.Count)
        return -1;

      if (m_layout_groups_selected_page_index < 0)
        return -1;

      int flat = 0;
      for (int i = 0; i < m_layout_groups_selected_bucket_index; i++)
        flat += m_layout_groups_pagination_buckets[i]?.Pages?.Count ?? 0;

      return flat + m_layout_groups_selected_page_index;
    }

    /// <summary>
    /// Only root items of the tree collection start buckets; nested groups are flattened into their
    /// root group's bucket.
    /// </summary>
    static List<LayoutGroupsPaginationBucket> BuildLayoutGroupsPaginationBuckets()
    {
      var buckets = new List<LayoutGroupsPaginationBucket>();
      if (m_layout_groups_tree_items == null)
        return buckets;

      foreach (var item in m_layout_groups_tree_items.OfType<LayoutTreeGridItem>())
      {
        AddLayoutGroupsPaginationBuckets(item, buckets);
      }

      return buckets;
    }

    /// <summary>
    /// A group adds one bucket holding its checked pages, if it has any; a checked page adds a
    /// one-page bucket. Other item types add nothing.
    /// </summary>
    static void AddLayoutGroupsPaginationBuckets(LayoutTreeGridItem item, List<LayoutGroupsPaginationBucket> buckets)
    {
      if (item == null)
        return;

      GroupItem group_item = item as GroupItem;
      if (group_item != null)
      {
        var pages = new List<PageItem>();
        CollectCheckedLayoutGroupsPages(group_item, pages);
        if (pages.Any())
        {
          // BucketKey uses the same check key as the tree, which lets
          // TryGetLayoutGroupsPaginationTargetFromTreeItem find a bucket from a root item's key.
          buckets.Add(new LayoutGroupsPaginationBucket
          {
            BucketKey = GetLayoutGroupsCheckKey(group_item),
            GroupName = group_item.DisplayName,
            GroupId = (group_item is SystemGroupItem) ? Guid.Empty : group_item.Id,
            HasGroupContext = true,
            Pages = pages
          });
        }
        // A group with no checked pages produces no bucket and is skipped by pagination.
        return;
      }

      PageItem page_item = item as PageItem;
      if (page_item != null)
      {
        if (!GetLayoutGroupsChecked(GetLayoutGroupsCheckKey(page_item)))
          return;

        buckets.Add(new LayoutGroupsPaginationBucket
        {
          BucketKey = GetLayoutGroupsCheckKey(page_item),
          GroupName = string.Empty,
          GroupId = Guid.Empty,
          HasGroupContext = false,
          Pages = new List<PageItem> { page_item }
        });
      }
    }

    /// <summary>
    /// Depth-first walk in child order. Only the check state of pages is tested; the check state of
    /// groups is never read here.
    /// </summary>
    static void CollectCheckedLayoutGroupsPages(LayoutTreeGridItem item, List<PageItem> pages)
    {
      if (item == null)
        return;

      PageItem page_item = item as PageItem;
      if (page_item != null)
      {
        if (GetLayoutGroupsChecked(GetLayoutGroupsCheckKey(page_item)))
          pages.Add(page_item);

        return;
      }

      GroupItem group_item = item as GroupItem;
      if (group_item != null)
      {
        foreach (var child in group_item.Children.OfType<LayoutTreeGridItem>())
        {
          CollectCheckedLayoutGroupsPages(child, pages);
        }
      }
    }

    /// <summary>
    /// Moves pagination to a tree page only when that page is checked into a bucket; the tree
    /// selection itself is left alone.
    /// </summary>
    static void SelectLayoutGroupsPaginationFromTreeItem(LayoutTreeGridItem item)
    {
      PageItem page_item = item as PageItem;
      if (page_item == null)
        return;

      if (!IsLayoutGroupsPageInPagination(page_item))
        return;

      if (!TryGetLayoutGroupsPaginationTargetFromTreeItem(item, out int bucket_index, out int page_index))
        return;

      SelectLayoutGroupsPaginationPage(bucket_index, page_index, select_tree_item: false);
    }

    /// <summary>
    /// Maps a tree item to bucket and page indices. The bucket comes from the item's root, and the
    /// page comes from the item itself or, for a group, from GetFirstPrintablePageItem. Both
    /// outputs are -1 on failure.
    /// </summary>
    static bool TryGetLayoutGroupsPaginationTargetFromTreeItem(
      LayoutTreeGridItem item,
      out int bucket_index,
      out int page_index)
    {
      bucket_index = -1;
      page_index = -1;

      if (item == null || !m_layout_groups_pagination_buckets.Any())
        return false;

      LayoutTreeGridItem top = FindTopLevelLayoutGroupsItem(item);
      if (top == null)
        return false;

      string bucket_key = GetLayoutGroupsCheckKey(top);
      bucket_index = m_layout_groups_pagination_buckets.FindIndex(c =>
        string.Equals(c.BucketKey, bucket_key, StringComparison.Ordinal));
      if (bucket_index < 0)
        return false;

      var bucket = m_layout_groups_pagination_buckets[bucket_index];
      if (bucket == null || !bucket.Pages.Any())
        return false;

      PageItem page_item = null;
      if (item is PageItem item_page)
      {
        page_item = item_page;
      }
      else
      {
        page_item = GetFirstPrintablePageItem(item);
      }

      if (page_item == null)
        return false;

      // Pages are matched by serial number, not by reference.
      page_index = bucket.Pages.FindIndex(c => c.PageViewSerialNumber == page_item.PageViewSerialNumber);
      if (page_index < 0)
        return false;

      return true;
    }

    /// <summary>
    /// Linear search over the roots, with a recursive containment test, compared by reference.
    /// Returns null if the item is not in the tree.
    /// </summary>
    static LayoutTreeGridItem FindTopLevelLayoutGroupsItem(LayoutTreeGridItem target)
    {
      if (target == null || m_layout_groups_tree_items == null)
        return null;

      foreach (var root in m_layout_groups_tree_items.OfType<LayoutTreeGridItem>())
      {
        if (ReferenceEquals(root, target))
          return root;

        if (LayoutGroupsItemContains(root, target))
          return root;
      }

      return null;
    }

    /// <summary>
    /// True if target is anywhere below parent. Only groups have children, so a page parent always
    /// gives false.
    /// </summary>
    static bool LayoutGroupsItemContains(LayoutTreeGridItem parent, LayoutTreeGridItem target)
    {
      if (parent == null || target == null)
        return false;

      GroupItem group_item = parent as GroupItem;
      if (group_item == null)
        return false;

      foreach (var child in group_item.Children.OfType<LayoutTreeGridItem>())
      {
        if (ReferenceEquals(child, target))
          return true;

        if (LayoutGroupsItemContains(child, target))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Clamps the bucket index into range (unlike SelectLayoutGroupsPaginationPage), selects its
    /// first page and reselects the tree.
    /// </summary>
    static void SelectLayoutGroupsPaginationGroup(int bucket_index)
    {
      if (!m_layout_groups_pagination_buckets.Any())
        return;

      if (bucket_index < 0)
        bucket_index = 0;

      if (bucket_index >= m_layout_groups_pagination_buckets.Count)
        bucket_index = m_layout_groups_pagination_buckets.Count - 1;

      SelectLayoutGroupsPaginationPage(bucket_index, 0, select_tree_item: true);
    }

    /// <summary>
    /// An out-of-range bucket index is rejected, while an out-of-range page index is clamped to the
    /// bucket's first or last page.
    /// </summary>
    static void SelectLayoutGroupsPaginationPage(int bucket_index, int page_index, bool select_tree_item = true)
    {
      if (!m_layout_groups_pagination_buckets.Any())
        return;

      if (bucket_index < 0 || bucket_index >= m_layout_groups_pagination_buckets.Count)
        return;

      var bucket = m_layout_groups_pagination_buckets[bucket_index];
      if (bucket == null || !bucket.Pages.Any())
        return;

      if (page_index < 0)
        page_index = 0;

      if (page_index >= bucket.Pages.Count)
        page_index = bucket.Pages.Count - 1;

      // The indices are stored before the null-page check, so the labels reflect the requested
      // position either way.
      m_layout_groups_selected_bucket_index = bucket_index;
      m_layout_groups_selected_page_index = page_index;

      PageItem selected_page = bucket.Pages[page_index];
      if (selected_page == null)
      {
        UpdateLayoutGroupsPaginationUi();
        return;
      }

      // The page's serial number is matched against each page view item's RuntimeSerialNumber.
      int page_view_item_index = FindPageViewItemIndex(selected_page.PageViewSerialNumber);
      ViewModel.PreviewPageViewSerialNumber = selected_page.PageViewSerialNumber;

      // The selected page view index is applied only when a matching item exists.
      if (page_view_item_index >= 0)
      {
        ApplySelectedPageViewIndex(page_view_item_index);
      }

      // Callers reacting to a tree selection pass false, since the tree already shows that page.
      if (select_tree_item)
      {
        TrySelectLayoutTreePage(bucket.BucketKey, selected_page.PageViewSerialNumber);
      }

      UpdateLayoutGroupsPaginationUi();
    }

    /// <summary>
    /// Returns the first matching index, or -1 when there is no match or no item list.
    /// </summary>
    static int FindPageViewItemIndex(uint runtime_serial_number)
    {
      if (ViewModel?.PageViewItems == null)
        return -1;

      for (int i = 0; i < ViewModel.PageViewItems.Count; i++)
      {
        var item = ViewModel.PageViewItems[i];
        if (item != null && item.RuntimeSerialNumber == runtime_serial_number)
          return i;
      }

      return -1;
    }

    /// <summary>
    /// Returns null when there are no buckets or the stored index is out of range, for example -1
    /// after an empty rebuild.
    /// </summary>
    static LayoutGroupsPaginationBucket GetCurrentLayoutGroupsPaginationBucket()
    {
      if (!m_layout_groups_pagination_buckets.Any())
        return null;

      if (m_layout_groups_selected_bucket_index < 0 ||
          m_layout_groups_selected_bucket_index >= m_layout_groups_pagination_buckets.Count)
        return null;

      return m_layout_groups_pagination_buckets[m_layout_groups_selected_bucket_index];
    }

    /// <summary>
    /// Returns null unless both stored indices point to an existing page.
    /// </summary>
    static PageItem GetCurrentLayoutGroupsPaginationPage()
    {
      var bucket = GetCurrentLayoutGroupsPaginationBucket();
      if (bucket == null || !bucket.Pages.Any())
        return null;

      if (m_layout_groups_selected_page_index < 0 ||
          m_layout_groups_selected_page_index >= bucket.Pages.Count)
        return null;

      return bucket.Pages[m_layout_groups_selected_page_index];
    }

    /// <summary>
    /// Shows the group row only for buckets built from a group, and the page row whenever a bucket
    /// is selected. Button states are refreshed on every path.
    /// </summary>
    static void UpdateLayoutGroupsPaginationUi()
    {
      var bucket = GetCurrentLayoutGroupsPaginationBucket();
      var page = GetCurrentLayoutGroupsPaginationPage();

      if (m_layout_groups_group_pagination_panel != null)
        m_layout_groups_group_pagination_panel.Visible = bucket != null && bucket.HasGroupContext;

      if (m_layout_groups_page_pagination_panel != null)
        m_layout_groups_page_pagination_panel.Visible = bucket != null;

      if (bucket == null || page == null)
      {
        if (m_layout_groups_group_status_label != null)
          m_layout_groups_group_status_label.Text = string.Empty;

        if (m_layout_groups_page_status_label != null)
          m_layout_groups_page_status_label.Text = string.Empty;

        UpdateLayoutGroupsPaginationButtonStates();
        return;
      }

      if (bucket.HasGroupContext)
      {
        if (m_layout_groups_group_status_label != null)
        {
          // The count appears only when there is more than one bucket. For example, the second of
          // three buckets reads "Group: Name (2 of 3)".
          if (m_layout_groups_pagination_buckets.Count > 1)
          {
            m_layout_groups_group_status_label.Text =
              string.Format(
                "Group: {0} ({1} of {2})",
                bucket.GroupName,
                m_layout_groups_selected_bucket_index + 1,
                m_layout_groups_pagination_buckets.Count);
          }
          else
          {
            m_layout_groups_group_status_label.Text = "Group: " + bucket.GroupName;
          }
        }
      }
      else if (m_layout_groups_group_status_label != null)
      {
        m_layout_groups_group_status_label.Text = string.Empty;
      }

      if (m_layout_groups_page_status_label != null)
      {
        string page_name = GetLayoutGroupsPaginationPageName(page);
        // The same rule applies to pages: a single-page bucket shows only the name.
        if (bucket.Pages.Count > 1)
        {
          m_layout_groups_page_status_label.Text =
            string.Format(
              "Page: {0} ({1} of {2})",
              page_name,
              m_layout_groups_selected_page_index + 1,
              bucket.Pages.Count);
        }
        else
        {
          m_layout_groups_page_status_label.Text = "Page: " + page_name;
        }
      }

      UpdateLayoutGroupsPaginationButtonStates();
    }
    /// <summary>
    /// Prefers the view model's page view name for the page's serial number and falls back to the
    /// tree item's display name when that name is missing or blank.
    /// </summary>
    static string GetLayoutGroupsPaginationPageName(PageItem page)
    {
      if (page == null)
        return string.Empty;

      PageViewItem page_view_item = ViewModel?.PageViewItems?.FirstOrDefault(
        c => c != null && c.RuntimeSerialNumber == page.PageViewSerialNumber);

      if (page_view_item != null && !string.IsNullOrWhiteSpace(page_view_item.PageViewName))
        return page_view_item.PageViewName;

      return page.DisplayName;
    }
  }
}
