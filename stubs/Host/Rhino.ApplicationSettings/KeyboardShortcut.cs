// Stand-in for the CAD host's keyboard shortcut (key, modifiers, macro).
namespace Rhino.ApplicationSettings
{
  public class KeyboardShortcut
  {
    public Rhino.UI.KeyboardKey Key { get; set; }
    public Rhino.UI.ModifierKey Modifier { get; set; }
    public string Macro { get; set; }
  }
}
