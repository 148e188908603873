// Stand-in for the CAD host's document view table.
namespace Rhino.Display
{
  public class ViewTable : System.Collections.Generic.IEnumerable<RhinoView>
  {
    readonly System.Collections.Generic.List<RhinoView> m_views = new System.Collections.Generic.List<RhinoView>();
    internal ViewTable(RhinoDoc doc) { Document = doc; }
    public RhinoDoc Document { get; }
    /// <summary>Adds a view to the document (the host creates its views this way).</summary>
    public RhinoView Add(string title) { var v = new RhinoView(); v.Document = Document; v.MainViewport.Name = title; m_views.Add(v); if (ActiveView == null) ActiveView = v; return v; }
    /// <summary>Adds a layout (page view) to the document.</summary>
    public RhinoPageView AddPageView(string title) { var v = new RhinoPageView { PageName = title }; v.Document = Document; v.MainViewport.Name = title; v.MainViewport.ViewportType = ViewportType.PageViewMainViewport; m_views.Add(v); return v; }
    public RhinoView ActiveView { get; set; }
    public bool RedrawEnabled { get; set; } = true;
    public void Redraw() { }
    public System.Collections.Generic.IEnumerator<RhinoView> GetEnumerator() => m_views.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    public RhinoView Find(System.Guid mainViewportId) => m_views.Find(v => v.MainViewport.Id == mainViewportId);
    public RhinoPageView[] GetPageViews() => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<RhinoPageView>(m_views));
    public int PageViewCount => GetPageViews().Length;
    public RhinoView[] GetViewList(ViewTypeFilter filter) => m_views.FindAll(v => (filter & (v is RhinoPageView ? ViewTypeFilter.Page : ViewTypeFilter.Model)) != 0).ToArray();
    /// <summary>The stand-in reads no files: nothing is imported.</summary>
    public RhinoPageView ImportPageView(string path, System.Guid viewId, string name) => null;
  }
}
