/*
 * Adds checked, checked-hover and checked-pressed states to a generic theme element, for any state
 * type derived from CheckedThemeState, and appends their entries to the inherited ones.
 */
using System.Linq;

namespace Rhino.UI.Theme
{
  public class CheckedThemeElement<T> : ThemeElement<T>
    where T : CheckedThemeState, new() {

    T _checked;
    T _checkedHover;
    T _checkedPressed;


    public T Checked => _checked;
    public T CheckedHover => _checkedHover;
    public T CheckedPressed => _checkedPressed;

    internal override void Initialize() {
      base.Initialize();
      var fallback = Fallback as CheckedThemeElement<T>;
      _checked = CreateState(this, "Checked", fallback?.Checked ?? Enabled);
      // With no matching Fallback, hover falls back to this element's own Checked and pressed
      // falls back to hover, so all three trace back to Enabled; the assignment order matters for
      // that.
      _checkedHover = CreateState(this, "CheckedHover", fallback?.CheckedHover ?? _checked);
      _checkedPressed = CreateState(this, "CheckedPressed", fallback?.CheckedPressed ?? _checkedHover);
    }
    public override System.Collections.Generic.IEnumerable<IThemeEntry> Enumerate() {
      return base.Enumerate()
        .Concat(_checked.Enumerate())
        .Concat(_checkedHover.Enumerate())
        .Concat(_checkedPressed.Enumerate());
    }
  }
  public class CheckedThemeState : ThemeState { }
}
