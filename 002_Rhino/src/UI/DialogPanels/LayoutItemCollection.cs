/*
 * Builds and queries the layouts panel tree, in which top-level group rows hold page rows and page
 * rows hold detail rows. Fill rebuilds the tree from a document, with the system group first and
 * then the document's page view groups in sorted order, optionally limited to a FilteredViews set.
 * The row-finding methods walk VisibleItems, which yields rows in display order, so their results
 * change whenever items are expanded or collapsed. AddDetailObject and DeleteDetailObject patch
 * detail rows in place without a refill.
 */
using Rhino.UI.Internal.TabPanels;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using System.Collections;

namespace Rhino.UI.DialogPanels;

class LayoutItemCollection : TreeGridItemCollection
{
  public void Fill(RhinoDoc doc, FilteredViews filteredViews)
  {
    // Clearing first means GetOrAddSystemGroup below always creates a fresh system group.
    Clear();

    if (null != doc && null != filteredViews)
    {
      // Filtering applies only when the filter matched at least one view; a text that matched
      // nothing leaves Count at 0, so every page is listed.
      var hasFilterText = filteredViews.Count > 0;

      if (doc.Views.PageViewCount > 0 || doc.PageViewGroups.Count > 0)
      {
        var systemGroup = GetOrAddSystemGroup(doc);
        foreach (var pageView in systemGroup.GetMembers())
        {
          if (hasFilterText && !filteredViews.IsVisible(pageView.RuntimeSerialNumber))
          {
            continue;
          }
          var pageItem = PageItem.Create(pageView);
          systemGroup.Children.Add(pageItem);
        }
        // While filtering, a group that still has pages is expanded so the matches are visible.
        if (hasFilterText && systemGroup.Count > 0)
        {
          systemGroup.SetExpanded(true);
        }

        if (doc.PageViewGroups.Count > 0)
        {
          foreach (var groupIndex in doc.PageViewGroups.GetSorted())
          {
            // Indices from GetSorted are range-checked before indexing, and deleted or reference
            // groups are skipped below.
            if (groupIndex < 0 || groupIndex >= doc.PageViewGroups.Count)
            {
              continue;
            }
            var group = doc.PageViewGroups[groupIndex];
            if (null == group || group.IsDeleted || group.IsReference)
            {
              continue;
            }
            var groupItem = new GroupItem(group);
            foreach (var pageView in groupItem.GetMembers())
            {
              if (hasFilterText && !filteredViews.IsVisible(pageView.RuntimeSerialNumber))
              {
                continue;
              }

              var pageItem = PageItem.Create(pageView);
              groupItem.Children.Add(pageItem);
            }
            if (hasFilterText && groupItem.Count > 0)
            {
              groupItem.Expanded = true;
            }
            // The group row is added even when the filter removed all of its pages.
            Add(groupItem);
          }
        }
      }
    }
  }

  public int RowCount => this.GetExpandedRowCount(-1);

  public SystemGroupItem? SystemGroup
  {
    get
    {
      foreach (var item in this)
      {
        if (item is not null && item is SystemGroupItem sgi)
        {
          return sgi;
        }
      }
      return null;
    }
  }

  /// <summary>
  /// Returns the existing system group, or creates and appends one for the document; returns null
  /// only when doc is null.
  /// </summary>
  public SystemGroupItem? GetOrAddSystemGroup(RhinoDoc doc)
  {
    if (null != doc)
    {
      var systemGroup = SystemGroup;
      if (null == systemGroup)
      {
        systemGroup = SystemGroupItem.Create(doc.RuntimeSerialNumber);
        Add(systemGroup);
      }
      return systemGroup;
    }

    return null;
  }

  public GroupItem[] AllGroupItems()
  {
    var rc = new List<GroupItem>(Count);
    foreach (var item in this)
    {
      if (item is not null)
      {
        if (item is GroupItem gi)
        {
          rc.Add(gi);
        }
      }
    }
    return rc.ToArray();
  }

  /// <summary>
  /// Gathers the PageItem children of every top-level GroupItem in tree order; detail rows are not
  /// included.
  /// </summary>
  public PageItem[] AllPageItems()
  {
    var rc = new List<PageItem>(Count);
    foreach (var item in this)
    {
      if (item is not null)
      {
        if (item is GroupItem gi)
        {
          if (gi.Count > 0)
          {
            foreach (var ti in gi.Children)
            {
              if (ti is PageItem pi)
              {
                rc.Add(pi);
              }
            }
          }
        }
      }
    }
    return rc.ToArray();
  }

  /// <summary>
  /// Takes page views from the system group's page rows only, sorted by PageNumber; the result is
  /// empty when there is no system group or it has no children.
  /// </summary>
  public RhinoPageView[] AllPageViews()
  {
    var sys_group = SystemGroup;
    if(null != sys_group && sys_group.Count>0)
    {
      var pvList = sys_group.Children.OfType<PageItem>().Select(x=>x.PageView).ToList();
      if(pvList.Count > 1)
      {
        pvList.Sort((x,y)=>x.PageNumber.CompareTo(y.PageNumber));
      }
      return pvList.ToArray();
    }
    return Array.Empty<RhinoPageView>();
  }

  /// <summary>
  /// Places the new group row right after the top-level row whose Id matches sibling, or appends it
  /// when sibling is the last item. With a null sibling it appends and returns RowCount - 1;
  /// otherwise it returns the row from FindGroupItemRow. A null group returns -1.
  /// </summary>
  public int InsertGroupItem(PageViewGroup group, PageViewGroup sibling)
  {
    if (null == group)
    {
      return -1;
    }

    var new_row = new GroupItem(group);

    if (null == sibling)
    {
      Add(new_row);
      return RowCount - 1;
    }

    var insert_index = 0;
    for (int i = 0; i < Count; i++)
    {
      var group_item = this[i] as GroupItem;
      if (sibling.Id == group_item.Id)
      {
        insert_index = i;
        break;
      }
    }

    if (insert_index >= 0 && insert_index < Count - 1)
    {
      Insert(insert_index + 1, new_row);
    }
    else
    {
      Add(new_row);
    }

    return FindGroupItemRow(new_row.Id);
  }


  public GroupItem? FindGroupItem(Guid groupId)
  {
    if (!groupId.IsEmpty())
    {
      foreach (var item in this)
      {
        if (item is GroupItem gi && gi.Id == groupId)
        {
          return gi;
        }
      }
    }
    return null;
  }

  /// <summary>
  /// Yields rows in display order. Example: group A is expanded with pages P1 and P2, P1 is
  /// expanded with one detail D, and group B follows. The rows are then A=0, P1=1, D=2, P2=3 and
  /// B=4.
  /// </summary>
  private IEnumerable<LayoutTreeGridItem> VisibleItems()
  {
    foreach (var item in this)
    {
      if (item is GroupItem gi)
      {
        yield return gi;
        if (gi.Expanded)
        {
          foreach (var child in gi.Children)
          {
            if (child is PageItem pi)
            {
              yield return pi;
              if (pi.Expanded)
              {
                foreach (var detail_child in pi.Children)
                {
                  if (detail_child is DetailItem di)
                  {
                    yield return di;
                  }
                }
              }
            }
          }
        }
      }
    }
  }

  public int FindGroupItemRow(Guid groupId)
  {
    int rc = -1;

    foreach (var item in VisibleItems())
    {
      rc++;

      if (item is GroupItem gi && groupId == gi.Id)
      {
        return rc;
      }
    }

    return -1;
  }

  public PageItem? FindPageItem(Guid groupId, uint pageSerialNumber)
  {
    foreach (var item in this)
    {
      if (item is GroupItem gi && gi.Id == groupId)
      {
        foreach (var child in gi.Children)
        {
          if (child is PageItem pi && pi.PageViewSerialNumber == pageSerialNumber)
          {
            return pi;
          }
        }
      }
    }
    return null;
  }

  /// <summary>
  /// A page row matches only when the enclosing group row, tracked in currentGroup, has groupId, so
  /// the same serial under another group is passed over.
  /// </summary>
  public int FindPageItemRow(Guid groupId, uint pageSerialNumber)
  {
    int rc = -1;

    GroupItem? currentGroup = null;

    foreach (var item in VisibleItems())
    {
      rc++;

      if (item is GroupItem gi)
      {
        currentGroup = gi;
      }
      else if (item is PageItem pi && currentGroup != null && currentGroup.Id == groupId && pi.PageViewSerialNumber == pageSerialNumber)
      {
        return rc;
      }
    }

    return -1;
  }

  public int PageItemRow(PageItem pageItem) => LayoutItemRow(pageItem);

  /// <summary>
  /// Collects every PageItem with this serial across all top-level groups, so the result can hold
  /// more than one item.
  /// </summary>
  public PageItem[] PageItems(uint pageViewSerialNumber)
  {
    var rc = new List<PageItem>();

    foreach (var item in this)
    {
      if (item is GroupItem gi)
      {
        foreach (var child in gi.Children)
        {
          if (child is PageItem pi && pi.PageViewSerialNumber == pageViewSerialNumber)
          {
            rc.Add(pi);
          }
        }
      }
    }

    return rc.ToArray();
  }

  /// <summary>
  /// Items with no visible row are dropped, so the result can be shorter than the input.
  /// </summary>
  public int[] PageItemRows(IEnumerable<PageItem> pageItems)
  {
    List<int> rc = new List<int>(Count);

    foreach (var pageItem in pageItems)
    {
      var row = PageItemRow(pageItem);
      if (row >= 0)
      {
        rc.Add(row);
      }
    }

    return rc.ToArray();
  }

  /// <summary>
  /// Detail items are rejected up front, even though VisibleItems yields them; other items are
  /// matched by reference.
  /// </summary>
  public int LayoutItemRow(LayoutTreeGridItem layoutItem)
  {
    if (null == layoutItem || layoutItem is DetailItem)
    {
      return -1;
    }

    int rc = -1;

    foreach (var item in VisibleItems())
    {
      rc++;

      if (item == layoutItem)
      {
        return rc;
      }
    }

    return -1;
  }

  public int[] LayoutItemRows(IEnumerable<LayoutTreeGridItem> layoutItems)
  {
    List<int> rc = new List<int>(Count);

    foreach (var layoutItem in layoutItems)
    {
      var row = LayoutItemRow(layoutItem);
      if (row >= 0)
      {
        rc.Add(row);
      }
    }

    return rc.ToArray();
  }

  /// <summary>
  /// Returns the indices of the non-system groups, read live from each PageViewGroup, so a group
  /// that is no longer found reports -1.
  /// </summary>
  public int[] GroupItemIndices
  {
    get
    {
      List<int> rc = new List<int>();
      foreach (var item in this)
      {
        if (item is not null)
        {
          if (item is GroupItem gi)
          {
            if (!gi.IsSystemGroupItem)
            {
              rc.Add(gi.Index);
            }
          }
        }
      }
      return rc.ToArray();
    }
  }


  /// <summary>
  /// Inserts the new detail's row at the position the detail has in its page's detail list.
  /// Example: the page now has 3 details, its row has 2, and the new detail is at index 1, so the
  /// row goes in at index 1. Returns the number of page rows changed, or 0 when the detail, its
  /// page or its index cannot be found.
  /// </summary>
  public int AddDetailObject(DetailViewObject detailObject)
  {
    if (null == detailObject)
    {
      return 0;
    }

    var pageView = detailObject.ParentPageView;
    if (null == pageView)
    {
      return 0;
    }

    var detailObjects = pageView.GetDetailViews();
    if (null == detailObjects || detailObjects.Length == 0)
    {
      return 0;
    }

    var detailId = detailObject.Id;

    var detailIndex = Array.FindIndex(detailObjects, x => x.Id == detailId);
    if (detailIndex < 0)
    {
      return 0;
    }

    var pageSerialNumber = pageView.RuntimeSerialNumber;
    int rc = 0;
    foreach (var item in this)
    {
      if (item is GroupItem gi)
      {
        foreach (var child in gi.Children)
        {
          // Page rows that already hold as many details as the page are skipped, and the break
          // limits the insert to one page row per group.
          if (child is PageItem pi && pi.PageViewSerialNumber == pageSerialNumber && pi.Count != detailObjects.Length)
          {
            var detailItem = new DetailItem(pageView, detailObject);
            pi.Children.Insert(detailIndex, detailItem);
            rc++;
            break;
          }
        }
      }
    }

    return rc;
  }

  public int DeleteDetailObject(Guid detailId)
  {
    int rc = 0;
    foreach (var item in this)
    {
      if (item is GroupItem gi)
      {
        foreach (var child in gi.Children)
        {
          if (child is PageItem pi)
          {
            foreach (var detailChild in pi.Children)
            {
              if (detailChild is DetailItem di && di.DetailId == detailId)
              {
                pi.Children.Remove(di);
                rc++;
                // Breaking right after Remove stops enumerating pi.Children once it has been
                // modified; the return value counts removals across all page rows.
                break;
              }
            }
          }
        }
      }
    }
    return rc;
  }
}

/// <summary>
/// Records the selected group or page by identity rather than by row number. PageViewSerialNumber
/// stays 0 for a group, a null item or any other item type, which is what IsGroupItem tests.
/// </summary>
class SelectionState
{
  public Guid PageGroupId { get; private set; } = Guid.Empty;
  public uint PageViewSerialNumber { get; private set; }

  public SelectionState(LayoutTreeGridItem layoutItem)
  {
    if (null != layoutItem)
    {
      if (layoutItem is GroupItem groupItem)
      {
        PageGroupId = groupItem.Id;
      }
      else if (layoutItem is PageItem pageItem)
      {
        PageGroupId = pageItem.GroupItem.Id;
        PageViewSerialNumber = pageItem.PageViewSerialNumber;
      }
    }
  }

  public bool IsGroupItem => (0 == PageViewSerialNumber);
}

/// <summary>
/// Expanded is copied only when the page row has detail children; otherwise it stays false.
/// </summary>
class PageViewExpandedState
{
  public Guid PageGroupId { get; private set; } = Guid.Empty;
  public uint PageViewSerialNumber { get; private set; }
  public bool Expanded { get; private set; }

  public PageViewExpandedState(LayoutTreeGridItem layoutItem)
  {
    if (null != layoutItem)
    {
      if (layoutItem is PageItem pageItem)
      {
        PageGroupId = pageItem.GroupItem.Id;
        PageViewSerialNumber = pageItem.PageViewSerialNumber;
        if (pageItem.Count > 0)
        {
          Expanded = pageItem.Expanded;
        }
      }
    }
  }
}
