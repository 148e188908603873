// Stand-in for the CAD host's document annotation object base.
namespace Rhino.DocObjects
{
  public class AnnotationObjectBase : RhinoObject
  {
    public Rhino.Geometry.AnnotationBase AnnotationGeometry => Geometry as Rhino.Geometry.AnnotationBase;
    public bool Disposed { get; set; }
    public bool HasMeasurableTextFields { get; set; }
  }
}
