// Stand-in for the CAD host's text run of an annotation.
namespace Rhino.Geometry
{
  public class TextRun
  {
  }
}
