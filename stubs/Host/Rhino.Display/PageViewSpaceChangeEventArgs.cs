// Stand-in for the CAD host's layout space change data.
namespace Rhino.Display
{
  public class PageViewSpaceChangeEventArgs : System.EventArgs
  {
  }
}
