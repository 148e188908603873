// Stand-in for the CAD host's layout properties change data.
namespace Rhino.Display
{
  public class PageViewPropertiesChangeEventArgs : System.EventArgs
  {
  }
}
