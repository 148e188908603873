// Stand-in for the CAD host's point-getter dynamic draw event data.
namespace Rhino.Input.Custom
{
  public class GetPointDrawEventArgs
  {
  }
}
