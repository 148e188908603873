// Stand-in for the CAD host's detail object on a layout.
namespace Rhino.DocObjects
{
  public class DetailViewObject : RhinoObject
  {
    public DetailViewObject() { ObjectType = ObjectType.Detail; }
    readonly Rhino.Display.RhinoViewport m_viewport = new Rhino.Display.RhinoViewport { ViewportType = Rhino.Display.ViewportType.DetailViewport };
    /// <summary>The detail's viewport; it has the detail object's id (the library finds the detail by it).</summary>
    public Rhino.Display.RhinoViewport Viewport { get { m_viewport.Id = Id; return m_viewport; } }
    public Rhino.Display.RhinoPageView ParentPageView { get; set; }
    public Rhino.Geometry.DetailView DetailGeometry => Geometry as Rhino.Geometry.DetailView;
    public bool CommitViewportChanges() => CommitChanges();
    /// <summary>Setting it makes this detail (or, with false, the page) the active one of its page view.</summary>
    public bool IsActive { get => ParentPageView != null && ParentPageView.ActiveDetailId == Id; set => ParentPageView?.SetActiveDetail(value ? Id : System.Guid.Empty); }
    public string DescriptiveTitle => string.IsNullOrEmpty(Name) ? "Detail" : Name;
  }
}
