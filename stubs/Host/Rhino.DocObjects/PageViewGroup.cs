// Stand-in for the CAD host's layout group.
namespace Rhino.DocObjects
{
  public class PageViewGroup : ModelComponent
  {
  }
}
