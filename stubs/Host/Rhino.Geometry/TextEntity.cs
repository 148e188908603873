// Stand-in for the CAD host's text annotation geometry.
namespace Rhino.Geometry
{
  public class TextEntity : AnnotationBase
  {
    public double LineSpaceScale { get; set; }
    public Rhino.DocObjects.TextHorizontalAlignment TextHorizontalAlignment { get; set; }
    public Rhino.DocObjects.TextOrientation TextOrientation { get; set; }
    public double TextRotationDegrees { get; set; }
    public Rhino.DocObjects.TextVerticalAlignment TextVerticalAlignment { get; set; }
  }
}
