// Stand-in for the CAD host's center mark geometry.
namespace Rhino.Geometry
{
  public class Centermark : Dimension
  {
  }
}
