// Stand-in for the CAD host's keyboard shortcut settings, kept in memory.
namespace Rhino.ApplicationSettings
{
  using System.Collections.Generic;
  using System.Linq;
  using Rhino.UI;
  public static class ShortcutKeySettings
  {
    static List<KeyboardShortcut> g_shortcuts = new List<KeyboardShortcut>();
    static KeyboardShortcut Copy(KeyboardShortcut s) => new KeyboardShortcut { Key = s.Key, Modifier = s.Modifier, Macro = s.Macro };
    public static KeyboardShortcut[] GetShortcuts() => g_shortcuts.Select(Copy).ToArray();
    public static KeyboardShortcut[] GetDefaults() => new[] { new KeyboardShortcut { Key = KeyboardKey.F1, Modifier = ModifierKey.None, Macro = "!_Help" } };
    public static void Update(IEnumerable<KeyboardShortcut> shortcuts) => g_shortcuts = shortcuts.Select(Copy).ToList();
    /// <summary>A key is needed; a letter or digit needs a Control, Alt or Command modifier.</summary>
    public static bool IsAcceptableKeyCombo(KeyboardKey key, ModifierKey modifier)
    {
      if (key == KeyboardKey.None) return false;
      bool letterOrDigit = (key >= KeyboardKey.A && key <= KeyboardKey.Z) || (key >= KeyboardKey.D0 && key <= KeyboardKey.D9);
      return !letterOrDigit || (modifier & (ModifierKey.Control | ModifierKey.Alt | ModifierKey.Command)) != 0;
    }
  }
}
