// Stand-in for the CAD host's light geometry.
namespace Rhino.Geometry
{
  public class Light
  {
  }
}
