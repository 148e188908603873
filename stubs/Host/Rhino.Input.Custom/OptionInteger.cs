// Stand-in for the CAD host's command-line integer option.
namespace Rhino.Input.Custom
{
  public class OptionInteger
  {
  }
}
