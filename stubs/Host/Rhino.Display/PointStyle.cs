// Stand-in for the CAD host's point drawing styles.
namespace Rhino.Display
{
  public enum PointStyle
  {
    Simple = 0,
    ControlPoint = 1,
    ActivePoint = 2,
    RoundSimple = 3,
    RoundControlPoint = 4,
    RoundActivePoint = 5,
  }
}
