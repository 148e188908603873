// Stand-in for the CAD host's polyline.
namespace Rhino.Geometry
{
  public class Polyline : System.Collections.Generic.List<Point3d>
  {
    public Polyline() { }
    public Polyline(System.Collections.Generic.IEnumerable<Point3d> points) : base(points) { }
  }
}
