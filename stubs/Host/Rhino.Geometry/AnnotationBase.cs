// Stand-in for the CAD host's annotation geometry base.
namespace Rhino.Geometry
{
  public class AnnotationBase
  {
  }
}
