// Stand-in for the CAD host's text annotation geometry.
namespace Rhino.Geometry
{
  public class TextEntity
  {
  }
}
