// Stand-in for the CAD host's point-getter mouse event data.
namespace Rhino.Input.Custom
{
  public class GetPointMouseEventArgs
  {
  }
}
