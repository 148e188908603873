// Stand-in for the CAD host's polyline curve.
namespace Rhino.Geometry
{
  public class PolylineCurve
  {
  }
}
