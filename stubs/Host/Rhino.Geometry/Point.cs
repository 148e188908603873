// Stand-in for the CAD host's point object geometry.
namespace Rhino.Geometry
{
  public class Point : GeometryBase
  {
    public Point(Point3d location) { Location = location; }
    public Point3d Location { get; set; }
  }
}
