// Stand-in for the CAD host's polyline.
namespace Rhino.Geometry
{
  public class Polyline
  {
  }
}
