using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Theme
{
  /// <summary>
  /// Base class for themes that the element states in different sates.
  /// </summary>  
  public abstract class ThemeElement<T> : ThemeElementBase
    where T : ThemeStateBase, new()
  {
    T _enabled;
    T _enabledHover;
    T _enabledPressed;
    T _disabled;
    ThemeElement<T> _fallback;

    internal ThemeElement<T> Fallback => _fallback;

    internal void Set(
      ThemeBase parent,
      string id,
      ThemeElement<T> fallback)
    {
      // Stored before base.Set because base.Set calls Initialize, which reads the fallback.
      _fallback = fallback;
      base.Set(parent, id);
    }

    /// <summary>
    /// State for how this element appears when enabled.
    /// </summary>
    public T Enabled => _enabled;

    /// <summary>
    /// State for how this element appears when enabled and being hovered over.
    /// </summary>
    public T EnabledHover => _enabledHover;

    /// <summary>
    /// State for how this element appears when enabled and being pressed over.
    /// </summary>
    public T EnabledPressed => _enabledPressed;

    /// <summary>
    /// State for how this element appears when disabled.
    /// </summary>
    public T Disabled => _disabled;

    /// <summary>
    /// Enabled is built first because the other states fall back to it when there is no fallback
    /// element.
    /// </summary>
    internal override void Initialize()
    {
      _enabled = CreateState(
        this,
        nameof(Enabled),
        _fallback?.Enabled);
      // A missing hover value comes from the fallback element's hover state, or else this
      // element's enabled state.
      _enabledHover = CreateState(
        this,
        nameof(EnabledHover),
        _fallback?.EnabledHover ?? _enabled);
      _enabledPressed = CreateState(
        this,
        nameof(EnabledPressed),
        _fallback?.EnabledPressed ?? _enabled);
      _disabled = CreateState(
        this,
        nameof(Disabled),
        _fallback?.Disabled ?? _enabled);
    }

    /// <inheritdoc />
    public override IEnumerable<IThemeEntry> Enumerate()
    {
      return _enabled.Enumerate()
        .Concat(_enabledHover.Enumerate())
        .Concat(_enabledPressed.Enumerate())
        .Concat(_disabled.Enumerate());
    }

    /// <summary>
    /// Values missing from the new state are looked up in defaultState, but reported under this
    /// state's own id.
    /// </summary>
    internal T CreateState(ThemeBase parent, string id, ThemeStateBase defaultState = null)
    {
      var state = new T();
      state.Set(parent, id, defaultState);
      return state;
    }
  }
}
