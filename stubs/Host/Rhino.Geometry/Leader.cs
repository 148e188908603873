// Stand-in for the CAD host's leader geometry.
namespace Rhino.Geometry
{
  public class Leader
  {
  }
}
