/*
 * Gives text entry themes a state type that adds a PlaceholderText color to the base state's
 * entries.
 */
using System.Linq;

namespace Rhino.UI.Theme
{
  public class EntryThemeElement : ThemeElement<EntryThemeState> { }

  public class EntryThemeState : ThemeState {
    ThemeEntry<Eto.Drawing.Color> _placeholderText;
    public Eto.Drawing.Color PlaceholderText => _placeholderText;

    internal override void Initialize() {
      base.Initialize();
      _placeholderText = GetColor("PlaceholderText");
    }

    public override System.Collections.Generic.IEnumerable<IThemeEntry> Enumerate() {
      return base.Enumerate().Concat(GetEntries());
    }

    /// <summary>
    /// This iterator reads the field only when the sequence is enumerated, not when Enumerate is
    /// called.
    /// </summary>
    private System.Collections.Generic.IEnumerable<IThemeEntry> GetEntries() {
      yield return _placeholderText;
    }
  }
}
