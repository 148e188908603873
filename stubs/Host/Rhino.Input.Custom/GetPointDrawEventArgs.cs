// Stand-in for the CAD host's point-getter dynamic draw event data.
namespace Rhino.Input.Custom
{
  public class GetPointDrawEventArgs : System.EventArgs
  {
    public Rhino.Display.DisplayPipeline Display { get; set; }
    public Rhino.Display.RhinoViewport Viewport { get; set; }
    public Rhino.Geometry.Point3d CurrentPoint { get; set; }
  }
}
