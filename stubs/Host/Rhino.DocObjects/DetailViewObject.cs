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
    public bool IsActive => ParentPageView != null && ParentPageView.ActiveDetailId == Id;
    public string DescriptiveTitle => string.IsNullOrEmpty(Name) ? "Detail" : Name;
  }
}
