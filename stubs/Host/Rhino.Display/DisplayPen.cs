// Stand-in for the CAD host's display pen.
namespace Rhino.Display
{
  public class DisplayPen
  {
  }
}
