/*
 * Forms the base of a tree of theme nodes. Each node joins its parent's ids with its own Id into
 * dotted RefId and SettingId paths and caches them. Set links the parent, the id and a
 * default-value provider, and then calls Initialize, where subclasses read their entries through
 * GetColor, GetInt, GetDouble or GetBool. A value is looked up under the setting path first, then
 * the ref path, then from the default provider. After that the caller's fallback is used, and if
 * there is none, an exception is thrown.
 */
using Eto.Drawing;
using Rhino.ApplicationSettings;
using System;
using System.Collections.Generic;
using Rhino.Runtime;

namespace Rhino.UI.Theme
{
  public abstract class ThemeBase
  {
    string _id;
    string _refId;
    string _settingId;
    ThemeBase _parent;
    /// <summary>
    /// The default provider is inherited from the parent when Set is given none.
    /// </summary>
    Func<string, object> _getDefault;

    public abstract IEnumerable<IThemeEntry> Enumerate();

    public string Id => _id;

    /// <summary>
    /// The path is cached on first read, e.g. parent "Button" plus Id "Enabled" gives
    /// "Button.Enabled".
    /// </summary>
    internal virtual string RefId =>
      _refId ?? (_refId = Combine(_parent?.RefId, Id));

    internal virtual string SettingId =>
      _settingId ?? (_settingId = Combine(_parent?.SettingId, Id));

    internal ThemeBase Parent => _parent;

    internal void Set(
      ThemeBase parent,
      string id,
      Func<string, object> getDefault = null)
    {
      _parent = parent;
      _id = id;
      _getDefault = getDefault ?? parent?._getDefault;
      // Initialize runs last, so subclass lookups already see the parent, the id and the default
      // provider.
      Initialize();
    }

    internal virtual void Initialize()
    {
    }

    internal static Color GetPaintColor(PaintColor paintColor) =>
      AppearanceSettings.GetPaintColor(paintColor).ToEto();


    internal ThemeEntry<Color> GetColor(string childId, Func<Color> fallback = null) =>
      Get(childId, fallback, TryGetEtoColor);

    internal ThemeEntry<int> GetInt(string childId, Func<int> fallback = null) =>
      Get(childId, fallback, ThemeSettings.Settings.TryGetInteger);

    internal ThemeEntry<double> GetDouble(string childId, Func<double> fallback = null) =>
      Get(childId, fallback, ThemeSettings.Settings.TryGetDouble);

    internal ThemeEntry<bool> GetBool(string childId, Func<bool> fallback = null) =>
      Get(childId, fallback, ThemeSettings.Settings.TryGetBool);

    /// <summary>
    /// Falls back to the built-in default colors. If neither source has the id, it returns false so
    /// the caller keeps searching, and the out value is only a placeholder.
    /// </summary>
    static bool TryGetEtoColor(string id, out Color color)
    {
      var found = ThemeSettings.Settings.TryGetColor(id, out System.Drawing.Color drawingColor);
      if (found)
        color = drawingColor.ToEto();
      else
      {
        var defaultColor = DefaultColors.GetDefaultColor(id);
        found = defaultColor.HasValue;
        // Default colors should always exist, but it doesn't hurt to have a fallback
        color = found ? defaultColor.Value : Colors.Red;
      }

      return found;
    }

    internal static string Combine(string parentId, string childId)
    {
      // A null or empty parent yields the child alone: ("Frame", "Edge") gives "Frame.Edge", and
      // (null, "Edge") gives "Edge".
      return string.IsNullOrEmpty(parentId) ? childId : $"{parentId}.{childId}";
    }

    ThemeEntry<T> Get<T>(string childId, Func<T> fallback, TryGetValue<T> getValue)
    {
      var value = GetInternal<T>(childId, getValue);

      if (value == null)
      {
        var id = Combine(RefId, childId);
        if (fallback == null)
          throw new InvalidOperationException($"{RefId}.{childId} is not defined");
        // A fallback entry still carries the full ref path as its id.
        return new ThemeEntry<T>(id, fallback());
      }

      return value.GetValueOrDefault();
    }

    internal virtual ThemeEntry<T>? GetInternal<T>(string childId, TryGetValue<T> getValue)
    {
      var refId = Combine(RefId, childId);
      var settingId = Combine(SettingId, childId);

      // A match under the setting path or under the ref path is stored under the ref path, so
      // enumerated ids do not depend on the source.
      if (getValue(settingId, out var value))
        return new(refId, value);

      if (getValue(refId, out value))
        return new(refId, value);

      // The default provider is keyed by this node's own Id, not the full path. The scrollbar
      // provider, for example, sees "Scrollbar.Size".
      var baseId = Combine(Id, childId);

      var @default = _getDefault?.Invoke(baseId);
      // A default of another type, such as a double asked for as a Color, is treated as missing.
      if (@default is T t)
      {
        value = t;
        return new(refId, value);
      }

      return null;
    }

    internal delegate bool TryGetValue<T>(string id, out T value);
  }
}
