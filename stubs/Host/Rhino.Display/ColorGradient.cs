// Stand-in for the CAD host's colour gradient.
namespace Rhino.Display
{
  public class ColorGradient
  {
    public Rhino.Geometry.Point3d StartPoint { get; set; }
    public Rhino.Geometry.Point3d EndPoint { get; set; }
    public GradientType GradientType { get; set; }
    public double Repeat { get; set; }
    ColorStop[] m_stops = new ColorStop[0];
    public ColorStop[] GetColorStops() => (ColorStop[])m_stops.Clone();
    public void SetColorStops(System.Collections.Generic.IEnumerable<ColorStop> stops) { m_stops = System.Linq.Enumerable.ToArray(stops); }
  }
}
