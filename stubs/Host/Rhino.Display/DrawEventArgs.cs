// Stand-in for the CAD host's draw event data.
namespace Rhino.Display
{
  public class DrawEventArgs : System.EventArgs
  {
  }
}
