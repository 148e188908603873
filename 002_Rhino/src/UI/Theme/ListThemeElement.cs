/*
 * Adds focus and focus-hover states to the checked list theme and appends their entries after the
 * inherited ones.
 */
using System.Linq;

namespace Rhino.UI.Theme
{
  public class ListThemeElement : CheckedThemeElement<ListThemeState>
  {
    ListThemeState _focus;
    ListThemeState _focusHover;

    public ListThemeState Focus => _focus;
    public ListThemeState FocusHover => _focusHover;

    internal override void Initialize()
    {
      base.Initialize();
      // Unlike the checked states, these ignore Fallback and always seed from this element's
      // Enabled and EnabledHover.
      _focus = CreateState(this, "Focus", Enabled);
      _focusHover = CreateState(this, "FocusHover", EnabledHover);
    }

    public override System.Collections.Generic.IEnumerable<IThemeEntry> Enumerate()
    {
      return base.Enumerate().Concat(GetEntries());
    }

    private System.Collections.Generic.IEnumerable<IThemeEntry> GetEntries()
    {
      return _focus.Enumerate().Concat(_focusHover.Enumerate());
    }
  }

  public class ListThemeState : CheckedThemeState { }
}
