// Stand-in for the CAD host's base of geometry.
namespace Rhino.Geometry
{
  public abstract class GeometryBase
  {
  }
}
