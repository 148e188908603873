// Stand-in for the CAD host's display pen.
namespace Rhino.Display
{
  public class DisplayPen
  {
    public System.Drawing.Color Color { get; set; }
    public float Thickness { get; set; } = 1f;
    public Rhino.DocObjects.CoordinateSystem ThicknessSpace { get; set; } = Rhino.DocObjects.CoordinateSystem.Screen;
    public Rhino.DocObjects.LineCapStyle CapStyle { get; set; }
    public Rhino.DocObjects.LineJoinStyle JoinStyle { get; set; }
    public bool PatternAutoscale { get; set; }
    public bool PatternBySegment { get; set; }
    public bool PatternLengthInWorldUnits { get; set; }
    public float PatternOffset { get; set; }
    public float PatternScale { get; set; } = 1f;
    float[] m_pattern;
    public void SetPattern(System.Collections.Generic.IEnumerable<float> dashesAndGaps) { m_pattern = System.Linq.Enumerable.ToArray(dashesAndGaps); }
  }
}
