// Stand-in for the CAD host's circular arc (kept as its three points, no geometry kernel).
namespace Rhino.Geometry
{
  public struct Arc
  {
    public Arc(Point3d startPoint, Point3d pointOnInterior, Point3d endPoint) { StartPoint = startPoint; MidPoint = pointOnInterior; EndPoint = endPoint; }
    public Point3d StartPoint { get; }
    public Point3d MidPoint { get; }
    public Point3d EndPoint { get; }
    public bool IsValid => StartPoint.IsValid && MidPoint.IsValid && EndPoint.IsValid && StartPoint != EndPoint;
  }
}
