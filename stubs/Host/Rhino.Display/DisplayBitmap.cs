// Stand-in for the CAD host's display bitmap.
namespace Rhino.Display
{
  public class DisplayBitmap
  {
  }
}
