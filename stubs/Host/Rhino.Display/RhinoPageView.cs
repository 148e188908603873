// Stand-in for the CAD host's layout view.
namespace Rhino.Display
{
  public class RhinoPageView : RhinoView
  {
  }
}
