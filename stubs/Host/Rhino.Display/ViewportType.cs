// Stand-in for the CAD host's viewport types.
namespace Rhino.Display
{
  public enum ViewportType { StandardModelingViewport = 0, PageViewMainViewport = 1, DetailViewport = 2, Model = 0, Standard = 0, Layout = 1, Detail = 2 }
}
