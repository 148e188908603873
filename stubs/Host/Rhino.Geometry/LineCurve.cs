// Stand-in for the CAD host's line segment curve.
namespace Rhino.Geometry
{
  public class LineCurve : Curve
  {
    public LineCurve(Line line) { Line = line; }
    public Line Line { get; }
  }
}
