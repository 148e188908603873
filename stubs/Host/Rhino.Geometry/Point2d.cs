// Stand-in for the CAD host's 2-D point.
namespace Rhino.Geometry
{
  public struct Point2d
  {
    public Point2d(double x, double y) { X = x; Y = y; }
    public Point2d(Point3d point) { X = point.X; Y = point.Y; }
    public double X { get; set; }
    public double Y { get; set; }
    public static Point2d operator +(Point2d point, Vector2d vector) => new Point2d(point.X + vector.X, point.Y + vector.Y);
    public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
    public double DistanceTo(Point2d other) => System.Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y));
    public static Point2d Origin => new Point2d(0, 0);
    public static Point2d Unset => new Point2d(RhinoMath.UnsetValue, RhinoMath.UnsetValue);
  }
}
