// Stand-in for the CAD host's 2-D path for the display pipeline.
namespace Rhino.Display
{
  public class Display2dPath : System.IDisposable
  {
    public enum PathFillRule { EvenOdd = 0, Winding = 1 }
    /// <summary>The figures kept as the calls that built them; nothing is drawn.</summary>
    public System.Collections.Generic.List<(string Call, object[] Args)> Segments { get; } = new System.Collections.Generic.List<(string, object[])>();
    public PathFillRule FillRule { get; set; }
    public bool IsEmpty => Segments.Count == 0;
    public void Clear() => Segments.Clear();
    public void MoveTo(Rhino.Geometry.Point2d point) => Segments.Add((nameof(MoveTo), new object[] { point }));
    public void LineTo(Rhino.Geometry.Point2d point) => Segments.Add((nameof(LineTo), new object[] { point }));
    public void CubicBezierTo(Rhino.Geometry.Point2d control1, Rhino.Geometry.Point2d control2, Rhino.Geometry.Point2d end) => Segments.Add((nameof(CubicBezierTo), new object[] { control1, control2, end }));
    public void QuadraticBezierTo(Rhino.Geometry.Point2d control, Rhino.Geometry.Point2d end) => Segments.Add((nameof(QuadraticBezierTo), new object[] { control, end }));
    public void CloseFigure() => Segments.Add((nameof(CloseFigure), new object[0]));
    public void AddPolyline(System.Collections.Generic.IEnumerable<Rhino.Geometry.Point2d> points) => Segments.Add((nameof(AddPolyline), new object[] { System.Linq.Enumerable.ToArray(points) }));
    public void AddRectangle(Rhino.Geometry.Point2d corner, float width, float height) => Segments.Add((nameof(AddRectangle), new object[] { corner, width, height }));
    public void AddEllipse(Rhino.Geometry.Point2d corner, float width, float height) => Segments.Add((nameof(AddEllipse), new object[] { corner, width, height }));
    public void AddArc(Rhino.Geometry.Point2d corner, float width, float height, float startAngle, float sweepAngle) => Segments.Add((nameof(AddArc), new object[] { corner, width, height, startAngle, sweepAngle }));
    /// <summary>
    /// This is only recorded here; the host transforms the figures already in the path.
    /// </summary>
    public void Transform(Rhino.Geometry.Transform xform) => Segments.Add((nameof(Transform), new object[] { xform }));
    /// <summary>
    /// Frees nothing here; the host's path releases unmanaged memory.
    /// </summary>
    public void Dispose() { }
  }
}
