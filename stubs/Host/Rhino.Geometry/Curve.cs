// Stand-in for the CAD host's curve.
namespace Rhino.Geometry
{
  public class Curve : GeometryBase
  {
    /// <summary>A curve through the points (no geometry kernel here: the curve carries no shape).</summary>
    public static Curve CreateInterpolatedCurve(System.Collections.Generic.IEnumerable<Point3d> points, int degree) => new Curve();
    public double GetLength() => 0.0;
    public bool IsClosed { get; set; }
  }
}
