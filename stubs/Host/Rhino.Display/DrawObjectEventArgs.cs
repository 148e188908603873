// Stand-in for the CAD host's per-object draw event data.
namespace Rhino.Display
{
  public class DrawObjectEventArgs : DrawEventArgs
  {
    public Rhino.DocObjects.RhinoObject RhinoObject { get; set; }
    public bool DrawObject { get; set; } = true;
  }
}
