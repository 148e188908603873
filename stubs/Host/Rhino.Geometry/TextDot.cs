// Stand-in for the CAD host's text dot geometry.
namespace Rhino.Geometry
{
  public class TextDot : GeometryBase
  {
    public TextDot() { }
    public TextDot(string text, Point3d location) { Text = text; Point = location; }
    public string Text { get; set; } = string.Empty;
    public string SecondaryText { get; set; } = string.Empty;
    public string FontFace { get; set; } = "Arial";
    public int FontHeight { get; set; } = 14;
    public Point3d Point { get; set; }
  }
}
