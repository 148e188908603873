// Stand-in for the CAD host's document annotation object base.
namespace Rhino.DocObjects
{
  public class AnnotationObjectBase : RhinoObject
  {
  }
}
