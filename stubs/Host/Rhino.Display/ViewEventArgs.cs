// Stand-in for the CAD host's view event data.
namespace Rhino.Display
{
  public class ViewEventArgs : System.EventArgs
  {
    public ViewEventArgs(RhinoView view) { View = view; }
    public RhinoView View { get; }
  }
}
