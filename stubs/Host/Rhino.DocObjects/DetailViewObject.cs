// Stand-in for the CAD host's detail object on a layout.
namespace Rhino.DocObjects
{
  public class DetailViewObject : RhinoObject
  {
    public DetailViewObject() { ObjectType = ObjectType.Detail; }
    public Rhino.Display.RhinoViewport Viewport { get; } = new Rhino.Display.RhinoViewport { ViewportType = Rhino.Display.ViewportType.DetailViewport };
    public Rhino.Display.RhinoPageView ParentPageView { get; set; }
    public Rhino.Geometry.DetailView DetailGeometry => Geometry as Rhino.Geometry.DetailView;
    public bool CommitViewportChanges() => CommitChanges();
    /// <summary>Setting it makes this detail (or, with false, the page) the active one of its page view.</summary>
    public bool IsActive { get => ParentPageView != null && ParentPageView.ActiveDetailId == Id; set => ParentPageView?.SetActiveDetail(value ? Id : System.Guid.Empty); }
    public string DescriptiveTitle => string.IsNullOrEmpty(Name) ? "Detail" : Name;
  }
}
