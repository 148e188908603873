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
    public bool IsValid => From.IsValid && To.IsValid && From.DistanceTo(To) > 0;
    public double ClosestParameter(Point3d testPoint) { var d = To - From; var l2 = d.X * d.X + d.Y * d.Y + d.Z * d.Z; return l2 == 0 ? 0 : ((testPoint.X - From.X) * d.X + (testPoint.Y - From.Y) * d.Y + (testPoint.Z - From.Z) * d.Z) / l2; }
  }
}
