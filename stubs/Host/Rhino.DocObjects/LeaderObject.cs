// Stand-in for the CAD host's document leader object.
namespace Rhino.DocObjects
{
  public class LeaderObject : AnnotationObjectBase
  {
  }
}
