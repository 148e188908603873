// Stand-in for the CAD host's 2-D point.
namespace Rhino.Geometry
{
  public struct Point2d
  {
    public Point2d(double x, double y) { X = x; Y = y; }
    public double X { get; set; }
    public double Y { get; set; }
  }
}
