// Stand-in for the CAD host's viewport types.
namespace Rhino.Display
{
  public enum ViewportType { StandardModelingViewport = 0, PageViewMainViewport = 1, DetailViewport = 2 }
}
