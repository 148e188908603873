// Stand-in for the CAD host's command alias (a name standing for a macro).
namespace Rhino.ApplicationSettings
{
  public class CommandAlias
  {
    public CommandAlias(string alias, string macro, bool instant)
    {
      Alias = alias;
      Macro = macro;
      Instant = instant;
    }
    public string Alias { get; set; }
    public string Macro { get; set; }
    public bool Instant { get; set; }
    public bool InstantDefaultToggleState { get; set; }
  }
}
