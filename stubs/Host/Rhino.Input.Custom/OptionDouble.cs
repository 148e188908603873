// Stand-in for the CAD host's command-line number option.
namespace Rhino.Input.Custom
{
  public class OptionDouble
  {
  }
}
