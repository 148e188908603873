// Stand-in for the CAD host's base of the command-line getters.
namespace Rhino.Input.Custom
{
  public class GetBaseClass
  {
  }
}
