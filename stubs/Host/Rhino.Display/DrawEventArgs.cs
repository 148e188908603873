// Stand-in for the CAD host's draw event data.
namespace Rhino.Display
{
  public class DrawEventArgs : System.EventArgs
  {
    public DisplayPipeline Display { get; set; }
    public RhinoViewport Viewport { get; set; }
    public Rhino.RhinoDoc RhinoDoc { get; set; }
  }
}
