// Stand-in for the CAD host's document dimension object.
namespace Rhino.DocObjects
{
  public class DimensionObject : AnnotationObjectBase
  {
  }
}
