// Stand-in for the CAD host's mouse states.
namespace Rhino.UI
{
  public enum MouseState
  {
  }
}
