// Stand-in for the CAD host's circle.
namespace Rhino.Geometry
{
  public struct Circle
  {
    public Circle(Point3d center, double radius) { Plane = new Plane(center, Vector3d.ZAxis); Radius = radius; }
    public Circle(Plane plane, double radius) { Plane = plane; Radius = radius; }
    /// <summary>A circle in the plane, moved to the given center.</summary>
    public Circle(Plane plane, Point3d center, double radius) { var p = plane; p.Origin = center; Plane = p; Radius = radius; }
    public Plane Plane { get; set; }
    public double Radius { get; set; }
    public Point3d Center => Plane.Origin;
  }
}
