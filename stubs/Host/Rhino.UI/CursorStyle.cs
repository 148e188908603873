// Stand-in for the CAD host's mouse cursor styles of the view.
namespace Rhino.UI
{
  public enum CursorStyle
  {
    Default = 0,
  }
}
