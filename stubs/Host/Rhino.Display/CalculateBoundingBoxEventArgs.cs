// Stand-in for the CAD host's display conduit bounding box event data.
namespace Rhino.Display
{
  public class CalculateBoundingBoxEventArgs
  {
    public Rhino.Geometry.BoundingBox BoundingBox { get; private set; } = Rhino.Geometry.BoundingBox.Empty;
    public void IncludeBoundingBox(Rhino.Geometry.BoundingBox box) { var b = BoundingBox; b.Union(box); BoundingBox = b; }
    public Rhino.RhinoDoc RhinoDoc { get; set; }
    public RhinoViewport Viewport { get; set; }
  }
}
