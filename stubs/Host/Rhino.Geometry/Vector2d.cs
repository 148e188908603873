// Stand-in for the CAD host's 2-D vector.
namespace Rhino.Geometry
{
  public struct Vector2d
  {
    public Vector2d(double x, double y) { X = x; Y = y; }
    public double X { get; set; }
    public double Y { get; set; }
    public double Length => System.Math.Sqrt(X * X + Y * Y);
  }
}
