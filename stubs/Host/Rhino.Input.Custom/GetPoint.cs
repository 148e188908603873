// Stand-in for the CAD host's interactive point picking.
namespace Rhino.Input.Custom
{
  public class GetPoint
  {
  }
}
