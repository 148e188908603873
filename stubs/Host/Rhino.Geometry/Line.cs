// Stand-in for the CAD host's line segment.
namespace Rhino.Geometry
{
  public struct Line
  {
    public Line(Point3d from, Point3d to) { From = from; To = to; }
    public Point3d From { get; set; }
    public Point3d To { get; set; }
    public double Length => From.DistanceTo(To);
    public Vector3d Direction => To - From;
    public Point3d PointAt(double t) => From + (To - From) * t;
  }
}
