// Stand-in for the CAD host's layout space change data.
namespace Rhino.Display
{
  public class PageViewSpaceChangeEventArgs : System.EventArgs
  {
    public PageViewSpaceChangeEventArgs(RhinoPageView pageView, System.Guid newActiveDetailId, System.Guid oldActiveDetailId) { PageView = pageView; NewActiveDetailId = newActiveDetailId; OldActiveDetailId = oldActiveDetailId; }
    public RhinoPageView PageView { get; }
    public System.Guid NewActiveDetailId { get; }
    public System.Guid OldActiveDetailId { get; }
  }
}
