// Stand-in for the CAD host's polyline curve.
namespace Rhino.Geometry
{
  public class PolylineCurve : Curve
  {
    readonly Polyline m_points;
    public PolylineCurve() { m_points = new Polyline(); }
    public PolylineCurve(System.Collections.Generic.IEnumerable<Point3d> points) { m_points = new Polyline(points); }
    /// <summary>Parameters run 0..n-1 over the n points, one unit per segment.</summary>
    public Interval Domain => new Interval(0, System.Math.Max(0, m_points.Count - 1));
    public Polyline ToPolyline() => new Polyline(m_points);
    /// <summary>Closest point on the segments, as a segment-index-based parameter.</summary>
    public bool ClosestPoint(Point3d testPoint, out double t)
    {
      t = 0;
      if (m_points.Count < 2) return false;
      double best = double.MaxValue;
      for (int i = 0; i + 1 < m_points.Count; i++)
      {
        var line = new Line(m_points[i], m_points[i + 1]);
        var s = System.Math.Max(0, System.Math.Min(1, line.ClosestParameter(testPoint)));
        var d = line.PointAt(s).DistanceTo(testPoint);
        if (d < best) { best = d; t = i + s; }
      }
      return true;
    }
  }
}
