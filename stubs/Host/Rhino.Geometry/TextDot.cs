// Stand-in for the CAD host's text dot geometry.
namespace Rhino.Geometry
{
  public class TextDot
  {
  }
}
