// Stand-in for the CAD host's command-line toggle option.
namespace Rhino.Input.Custom
{
  public class OptionToggle
  {
  }
}
