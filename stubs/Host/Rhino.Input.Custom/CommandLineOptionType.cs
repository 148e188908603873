// Stand-in for the CAD host's kinds of command-line option.
namespace Rhino.Input.Custom
{
  public enum CommandLineOptionType { None = 0, Bool, Toggle, Number, List, String, Color, Separator }
}
