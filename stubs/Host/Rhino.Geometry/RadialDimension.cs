// Stand-in for the CAD host's radial (radius/diameter) dimension geometry.
namespace Rhino.Geometry
{
  public class RadialDimension : Dimension
  {
  }
}
