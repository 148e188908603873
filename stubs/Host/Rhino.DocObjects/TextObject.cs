// Stand-in for the CAD host's document text object.
namespace Rhino.DocObjects
{
  public class TextObject : AnnotationObjectBase
  {
  }
}
