// Stand-in for the CAD host's plane.
namespace Rhino.Geometry
{
  public struct Plane
  {
    /// <summary>
    /// The host makes the Y axis perpendicular to X, but this stub only unitizes both vectors, so a
    /// skewed pair of directions gives a skewed plane.
    /// </summary>
    public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
    {
      Origin = origin; XAxis = xDirection; YAxis = yDirection; XAxis.Unitize(); YAxis.Unitize();
      ZAxis = Vector3d.CrossProduct(XAxis, YAxis); ZAxis.Unitize();
    }
    public Plane(Plane other) { Origin = other.Origin; XAxis = other.XAxis; YAxis = other.YAxis; ZAxis = other.ZAxis; }
    public Plane(Point3d origin, Vector3d normal)
    {
      Origin = origin; ZAxis = normal; ZAxis.Unitize();
      XAxis = System.Math.Abs(ZAxis.Z) < 0.9 ? Vector3d.CrossProduct(Vector3d.ZAxis, ZAxis) : Vector3d.XAxis; XAxis.Unitize();
      YAxis = Vector3d.CrossProduct(ZAxis, XAxis);
    }
    public Point3d Origin;
    public Vector3d XAxis;
    public Vector3d YAxis;
    public Vector3d ZAxis;
    public Vector3d Normal => ZAxis;
    public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
    public static Plane Unset => new Plane { Origin = Point3d.Unset, XAxis = Vector3d.Unset, YAxis = Vector3d.Unset, ZAxis = Vector3d.Unset };
    public bool IsValid => Origin.IsValid && XAxis.IsValid && YAxis.IsValid;
    public Point3d PointAt(double u, double v) => Origin + XAxis * u + YAxis * v;
    public bool ClosestParameter(Point3d p, out double s, out double t) { var d = p - Origin; s = d * XAxis; t = d * YAxis; return true; }
    public Point3d ClosestPoint(Point3d p) { ClosestParameter(p, out var s, out var t); return PointAt(s, t); }
  }
}
