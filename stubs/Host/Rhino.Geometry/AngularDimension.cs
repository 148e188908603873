// Stand-in for the CAD host's angular dimension geometry.
namespace Rhino.Geometry
{
  public class AngularDimension : Dimension
  {
  }
}
