// Stand-in for the CAD host's grip user interface object.
namespace Rhino.UI
{
  public class GripUserInterfaceObject
  {
  }
}
