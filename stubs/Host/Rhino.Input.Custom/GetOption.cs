// Stand-in for the CAD host's command-line option getter.
namespace Rhino.Input.Custom
{
  public class GetOption
  {
  }
}
