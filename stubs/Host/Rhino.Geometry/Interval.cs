// Stand-in for the CAD host's numeric interval.
namespace Rhino.Geometry
{
  public struct Interval
  {
    public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
    public double T0 { get; set; }
    public double T1 { get; set; }
    public double Min => System.Math.Min(T0, T1);
    public double Max => System.Math.Max(T0, T1);
    public double Length => T1 - T0;
  }
}
