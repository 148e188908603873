// Stand-in for the CAD host's layout properties change data.
namespace Rhino.Display
{
  public class PageViewPropertiesChangeEventArgs : System.EventArgs
  {
    public PageViewPropertiesChangeEventArgs(RhinoPageView pageView) { PageView = pageView; }
    public RhinoPageView PageView { get; }
    public RhinoDoc Document => PageView?.Document;
  }
}
