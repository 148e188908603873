// Stand-in for the CAD host's single precision 2-D point.
namespace Rhino.Geometry
{
  public struct Point2f
  {
    public Point2f(float x, float y) { X = x; Y = y; }
    public Point2f(double x, double y) { X = (float)x; Y = (float)y; }
    public float X { get; set; }
    public float Y { get; set; }
  }
}
