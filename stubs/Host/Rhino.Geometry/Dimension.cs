// Stand-in for the CAD host's dimension geometry.
namespace Rhino.Geometry
{
  public class Dimension
  {
  }
}
