/*
 * Defines the rows of the layouts tree: an abstract base, page rows and group rows. Each item
 * stores only serial numbers or an Id and looks up its document, page view or group on every
 * access, so properties become null or -1 once the underlying object is gone. DisplayName and
 * DisplayDescription are snapshots copied from the live Name and Description at construction, and
 * they keep those values until set again.
 */
using Rhino.Resources;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
namespace Rhino.UI.DialogPanels;

abstract class LayoutTreeGridItem : TreeGridItem
{
  static Size g_size = new Size(16, 16);

  uint m_document_serial_number;

  public uint DocumentSerialNumber => m_document_serial_number;
  public RhinoDoc? Document => RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
  /// <summary>
  /// The icon is looked up by ResourceId at 16x16 each time it is read.
  /// </summary>
  public Image? Icon => Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceId, g_size);
  public string? DisplayName { get; set; }
  public string? DisplayDescription { get; set; }

  public void SetDisplayName() => DisplayName = Name;
  public void SetDisplayDescription() => DisplayDescription = Description;
  protected void SetDocumentSerialNumber(uint documentSerialNumber) => m_document_serial_number = documentSerialNumber;


  public abstract string? ResourceId { get; }
  public abstract string? Name { get; }
  public abstract string? DisplayNumber { get; }
  public abstract string? DisplaySize { get; }
  public abstract string? Description { get; }
  public abstract bool SupportsDoubleClick { get; }
  public abstract bool SupportsNameEdit { get; }
  public abstract bool SupportsDescriptionEdit { get;  }

}

class PageItem : LayoutTreeGridItem
{
  public static PageItem? Create(RhinoPageView pageView)
  {
    return Create(pageView, false);
  }
  /// <summary>
  /// Builds the row with one DetailItem child per detail view, in the order GetDetailViews returns
  /// them; returns null for a null page view.
  /// </summary>
  public static PageItem? Create(RhinoPageView pageView, bool expand)
  {
    if (null != pageView)
    {
      var pageItem = new PageItem(pageView)
      {
        Expanded = expand
      };

      var detailObjects = pageView.GetDetailViews();
      foreach (var detailObject in detailObjects)
      {
        var detailItem = new DetailItem(pageView, detailObject);
        pageItem.Children.Add(detailItem);
      }

      return pageItem;
    }

    return null;
  }

  public PageItem(RhinoPageView pageView)
  {
    if (null != pageView)
    {
      PageViewSerialNumber = pageView.RuntimeSerialNumber;
      this.Expanded = false;
      SetDocumentSerialNumber(pageView.Document.RuntimeSerialNumber);
      SetDisplayName();
      SetDisplayDescription();
    }
  }

  static readonly StandardPage[] g_standardPages = StandardPage.GetRhinoPDFPageSizes().ToArray();

  /// <summary>
  /// Pages directly under the system group get the plain layouts icon; pages under any other parent
  /// get the grouped icon.
  /// </summary>
  public override string? ResourceId => !InSystemGroup ? ResourceIds.Svg_GroupedLayout16x16Svg : ResourceIds.Svg_Layouts16x16Svg;

  public override string? Name => PageView?.PageName;

  public override string? DisplayNumber
  {
    get
    {
      // Page numbers are zero-based, so PageNumber 0 shows as "1"; -1, meaning no page view, gives
      // null.
      var number = PageNumber;
      if (number >= 0)
      {
        number++;
        return number.ToString();
      }
      return null;
    }
  }

  public override string? DisplaySize => PageView?.PaperName;

  public override string? Description => PageView?.Description;

  public override bool SupportsDoubleClick => true;
  public override bool SupportsNameEdit => true;
  public override bool SupportsDescriptionEdit => true;

  public uint PageViewSerialNumber { get; private set; }
  public RhinoPageView? PageView => RhinoView.FromRuntimeSerialNumber(PageViewSerialNumber) as RhinoPageView;
  public int PageNumber => PageView?.PageNumber ?? -1;

  public bool IsActiveLayout
  {
    get
    {
      var rc = false;
      var pageView = PageView;
      if (null != pageView)
      {
        var doc = pageView.Document;
        if (null != doc)
        {
          var activeView = doc.Views.ActiveView;
          if (null != activeView)
          {
            rc = (activeView.RuntimeSerialNumber == pageView.RuntimeSerialNumber);
          }
        }    
      }
      return rc;
    }
  }

  public bool PageIsActive
  {
    get
    {
      var rc = false;
      var pageView = PageView;
      if (null != pageView)
      {
        rc = pageView.PageIsActive;
      }
      return rc;
    }
  }

  /// <summary>
  /// Does nothing when the page is already active; otherwise it passes Guid.Empty to
  /// SetActiveDetail and then redraws the document's views.
  /// </summary>
  public void SetPageActive()
  {
    var pageView = PageView;
    if (null != pageView && !pageView.PageIsActive)
    {
      pageView.SetActiveDetail(Guid.Empty);
      Document?.Views.Redraw();
    }
  }

  /// <summary>
  /// Returns null when the parent is not a GroupItem, including when there is no parent.
  /// </summary>
  public GroupItem? GroupItem
  {
    get
    {
      var parent = Parent;
      if(null != parent)
      {
        return parent as GroupItem;
      }
      return null;
    }
  }

  public bool InSystemGroup
  {
    get
    {
      var parent = Parent;
      if (null != parent && parent is SystemGroupItem)
      {
        return true;
      }
      return false;
    }
  }

  /// <summary>
  /// True for any parent other than a system group, including no parent at all.
  /// </summary>
  public bool InGroup => !InSystemGroup;

  public override string ToString() => Name;

  /// <summary>
  /// Sorts ascending with -1 after valid numbers; whenever a is -1 the result is 1, whatever b is.
  /// </summary>
  public static int ComparePageNumbers(PageItem a, PageItem b)
  {
    if (a.PageNumber == -1)
    {
      return 1;
    }
    if (b.PageNumber == -1)
    {
      return -1;
    }
    return a.PageNumber.CompareTo(b.PageNumber);
  }

  public static int ComparePageNames(PageItem a, PageItem b)
  {
    return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
  }
}

class GroupItem : LayoutTreeGridItem
{
  /// <summary>
  /// Copies the Id, the expanded flag and the document serial from the group; a null group leaves
  /// Id empty and the serial at 0.
  /// </summary>
  public GroupItem(PageViewGroup group)
  {
    if (null != group)
    {
      Id = group.Id;
      this.Expanded = group.IsExpanded;
      SetDocumentSerialNumber(group.ModelSerialNumber);
      SetDisplayName();
      SetDisplayDescription();
    }
  }

  public override string? ResourceId => ResourceIds.Svg_LayoutGroups16x16Svg;
  public override string? Name => PageGroup?.Name;
  public override string? DisplayNumber => null;
  public override string? DisplaySize => null;
  public override string? Description => PageGroup?.Description;
  public override bool SupportsDoubleClick => false;
  public override bool SupportsNameEdit => true;
  public override bool SupportsDescriptionEdit => true;

  public Guid Id { get; private set; }
  public virtual int Index => PageGroup?.Index ?? -1;
  public virtual int SortIndex => PageGroup?.SortIndex ?? -1;

  /// <summary>
  /// The group is found by Id in the document on every access; when it is gone, Index and SortIndex
  /// fall back to -1 and GetMembers returns an empty array.
  /// </summary>
  public virtual PageViewGroup? PageGroup => Document?.PageViewGroups.FindId(Id);

  public virtual RhinoPageView[] GetMembers() => PageGroup?.GetMembers() ?? Array.Empty<RhinoPageView>();

  /// <summary>
  /// Rescans the group's current members on every call.
  /// </summary>
  public bool IsMember(uint pageViewSerialNumber) => -1 != Array.FindIndex(GetMembers(), x => x.RuntimeSerialNumber == pageViewSerialNumber);

  public bool IsSystemGroupItem => this is SystemGroupItem;
}
