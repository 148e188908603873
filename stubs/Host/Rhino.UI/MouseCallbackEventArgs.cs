// Stand-in for the CAD host's arguments of a mouse event in a view.
namespace Rhino.UI
{
  public class MouseCallbackEventArgs : System.EventArgs
  {
    public MouseCallbackEventArgs(Rhino.Display.RhinoView view) { View = view; }
    public Rhino.Display.RhinoView View { get; }
  }
}
