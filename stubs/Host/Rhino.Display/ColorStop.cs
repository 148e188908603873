// Stand-in for the CAD host's colour stop of a gradient.
namespace Rhino.Display
{
  public struct ColorStop
  {
    public ColorStop(System.Drawing.Color color, double t) { Color = color; Position = t; }
    public System.Drawing.Color Color { get; set; }
    public double Position { get; set; }
  }
}
