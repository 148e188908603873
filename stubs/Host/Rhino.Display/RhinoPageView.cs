// Stand-in for the CAD host's layout view.
namespace Rhino.Display
{
  public class RhinoPageView : RhinoView
  {
    public string PageName { get; set; } = string.Empty;
    public double PageWidth { get; set; } = 297;
    public double PageHeight { get; set; } = 210;
    /// <summary>The detail objects on this layout.</summary>
    public Rhino.DocObjects.DetailViewObject[] GetDetailViews() => Document == null ? new Rhino.DocObjects.DetailViewObject[0] : System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(System.Linq.Enumerable.OfType<Rhino.DocObjects.DetailViewObject>(Document.Objects), d => ReferenceEquals(d.ParentPageView, this)));
    public static event System.EventHandler<PageViewSpaceChangeEventArgs> PageViewSpaceChange;
    public static event System.EventHandler<PageViewPropertiesChangeEventArgs> PageViewPropertiesChange;
    public bool PageIsActive { get; set; } = true;
    public System.Guid ActiveDetailId { get; set; }
    public int PageNumber { get; set; }
    public string Description { get; set; } = string.Empty;
    public string PaperName { get; set; } = string.Empty;
    readonly System.Collections.Generic.Dictionary<int, int> m_group_sort = new System.Collections.Generic.Dictionary<int, int>();
    public bool AddToPageViewGroup(int groupIndex) { if (m_group_sort.ContainsKey(groupIndex)) return false; m_group_sort[groupIndex] = m_group_sort.Count; return true; }
    public bool RemoveFromPageViewGroup(int groupIndex) => m_group_sort.Remove(groupIndex);
    public bool IsInPageViewGroup(int groupIndex) => m_group_sort.ContainsKey(groupIndex);
    public void SetPageViewGroupSortIndex(int groupIndex, int sortIndex) { if (m_group_sort.ContainsKey(groupIndex)) m_group_sort[groupIndex] = sortIndex; }
    /// <summary>The active detail's viewport, else the page's own.</summary>
    public override RhinoViewport ActiveViewport { get { foreach (var d in GetDetailViews()) if (d.Id == ActiveDetailId) return d.Viewport; return MainViewport; } }
    public bool SetActiveDetail(System.Guid detailId) { ActiveDetailId = detailId; PageIsActive = detailId == System.Guid.Empty; return true; }
    public void SetPageAsActive() { ActiveDetailId = System.Guid.Empty; PageIsActive = true; }
    /// <summary>
    /// Does nothing in this stub; the host's Close closes the layout view.
    /// </summary>
    public void Close() { }
  }
}
