namespace Rhino.UI.Theme
{
  /// <summary>
  /// Base class for various states when displaying elements.
  /// </summary>
  /// <remarks>
  /// Not all elements will support all states. Most elements will only support a
  /// <see cref="ThemeState"/>.
  /// </remarks>
  public abstract class ThemeStateBase : ThemeBase
  {
    ThemeStateBase _defaultState;

    internal virtual void Set(
      ThemeBase parent,
      string id,
      ThemeStateBase defaultState = null)
    {
      // Stored before base.Set because Initialize runs inside it and already queries this default
      // state.
      _defaultState = defaultState;
      base.Set(parent, id);
    }

    internal override ThemeEntry<T>? GetInternal<T>(
      string childId,
      ThemeBase.TryGetValue<T> getValue)
    {
      var value = base.GetInternal(childId, getValue);

      if (value == null)
      {
        // The default state resolves with its own ids; the result is re-keyed below so the entry
        // reports this state's path.
        value = _defaultState?.GetInternal(childId, getValue);
        if (value != null)
          value = new(ThemeBase.Combine(RefId, childId), value.Value);
      }

      return value;
    }
  }
}
