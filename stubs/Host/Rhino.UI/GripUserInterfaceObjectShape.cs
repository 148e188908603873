// Stand-in for the CAD host's shapes of a view-interface grip.
namespace Rhino.UI
{
  public enum GripUserInterfaceObjectShape
  {
    Rectangle = 0,
    Triangle = 1,
  }
}
