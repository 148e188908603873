// Stand-in for the CAD host's linear dimension geometry.
namespace Rhino.Geometry
{
  public class LinearDimension : Dimension
  {
  }
}
