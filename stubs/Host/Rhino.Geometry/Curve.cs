// Stand-in for the CAD host's curve.
namespace Rhino.Geometry
{
  public class Curve : GeometryBase
  {
  }
}
