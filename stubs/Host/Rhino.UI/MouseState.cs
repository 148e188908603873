// Stand-in for the CAD host's mouse states.
namespace Rhino.UI
{
  public class MouseState
  {
    public Rhino.Display.RhinoView View { get; set; }
  }
}
