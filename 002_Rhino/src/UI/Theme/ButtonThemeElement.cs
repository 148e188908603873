/*
 * Extends the checked button theme with six more states: a default trio and an unchecked trio,
 * each with normal, hover and pressed. Initialize builds each state through CreateState. It seeds
 * each state from the matching state of the Fallback element when that element is also a
 * ButtonThemeElement. Otherwise it seeds from the inherited Enabled, EnabledHover or
 * EnabledPressed state. Enumerate chains the inherited entries with each state's entries in
 * declaration order.
 */
using System.Linq;

namespace Rhino.UI.Theme
{
  public class ButtonThemeElement : CheckedThemeElement<ButtonThemeState>
  {
    ButtonThemeState _default;
    ButtonThemeState _defaultHover;
    ButtonThemeState _defaultPressed;
    ButtonThemeState _unchecked;
    ButtonThemeState _uncheckedHover;
    ButtonThemeState _uncheckedPressed;

    public ButtonThemeState Default => _default;
    public ButtonThemeState DefaultHover => _defaultHover;
    public ButtonThemeState DefaultPressed => _defaultPressed;
    public ButtonThemeState Unchecked => _unchecked;
    public ButtonThemeState UncheckedtHover => _uncheckedHover;
    public ButtonThemeState UncheckedPressed => _uncheckedPressed;

    internal override void Initialize()
    {
      base.Initialize();

      // Only a ButtonThemeElement fallback contributes; any other Fallback type, or none, gives
      // null here, so the Enabled-based defaults are used.
      var fallback = (Fallback as ButtonThemeElement);
      _default = CreateState(this, "Default", fallback?.Default ?? Enabled);
      _defaultHover = CreateState(this, "DefaultHover", fallback?.DefaultHover ?? EnabledHover);
      _defaultPressed = CreateState(this, "DefaultPressed", fallback?.DefaultPressed ?? EnabledPressed);
      _unchecked = CreateState(this, "Unchecked", fallback?.Unchecked ?? Enabled);
      _uncheckedHover = CreateState(this, "UncheckedHover", fallback?.UncheckedtHover ?? EnabledHover);
      _uncheckedPressed = CreateState(this, "UncheckedPressed", fallback?.UncheckedPressed ?? EnabledPressed);
    }

    public override System.Collections.Generic.IEnumerable<IThemeEntry> Enumerate()
    {
      // Each state's Enumerate is called while this chain is built, so Initialize must have run
      // first; before it, the six fields are null.
      return base.Enumerate()
        .Concat(_default.Enumerate())
        .Concat(_defaultHover.Enumerate())
        .Concat(_defaultPressed.Enumerate())
        .Concat(_unchecked.Enumerate())
        .Concat(_uncheckedHover.Enumerate())
        .Concat(_uncheckedPressed.Enumerate());
    }
  }

  public class ButtonThemeState : CheckedThemeState { }
}
