// Stand-in for the CAD host's ordinate dimension geometry.
namespace Rhino.Geometry
{
  public class OrdinateDimension : Dimension
  {
  }
}
