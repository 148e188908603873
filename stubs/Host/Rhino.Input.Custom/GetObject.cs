// Stand-in for the CAD host's interactive object picking.
namespace Rhino.Input.Custom
{
  public class GetObject
  {
  }
}
