// Stand-in for the CAD host's 2-D vector.
namespace Rhino.Geometry
{
  public struct Vector2d
  {
    public Vector2d(double x, double y) { X = x; Y = y; }
    public double X { get; set; }
    public double Y { get; set; }
    public double Length => System.Math.Sqrt(X * X + Y * Y);
    public bool Unitize() { var l = Length; if (l <= 0) return false; X /= l; Y /= l; return true; }
    public static double operator *(Vector2d a, Vector2d b) => a.X * b.X + a.Y * b.Y;
    public static Vector2d Zero => new Vector2d(0, 0);
    /// <summary>Turns the vector by the angle (radians) counter-clockwise.</summary>
    public bool Rotate(double angleRadians) { var c = System.Math.Cos(angleRadians); var s = System.Math.Sin(angleRadians); var x = X * c - Y * s; Y = X * s + Y * c; X = x; return true; }
  }
}
