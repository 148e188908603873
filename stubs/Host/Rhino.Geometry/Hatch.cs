// Stand-in for the CAD host's hatch geometry.
namespace Rhino.Geometry
{
  public class Hatch
  {
  }
}
