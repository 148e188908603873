// Stand-in for the CAD host's persistent settings: a tree of named values and children kept in memory.
namespace Rhino
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using SD = System.Drawing;

  /// <summary>
  /// Values, defaults and children live only in memory for the life of the process, and
  /// FromPlugInId hands out an empty tree the first time an id is asked for. RhinoCommon instead
  /// saves settings to disk and restores them on the next start.
  /// </summary>
  public class PersistentSettings
  {
    readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
    readonly Dictionary<string, object> m_defaults = new Dictionary<string, object>();
    readonly Dictionary<string, PersistentSettings> m_children = new Dictionary<string, PersistentSettings>();
    static readonly Dictionary<Guid, PersistentSettings> g_plug_in_settings = new Dictionary<Guid, PersistentSettings>();

    public static PersistentSettings RhinoAppSettings { get; } = new PersistentSettings();
    public static PersistentSettings FromPlugInId(Guid pluginId)
    {
      if (!g_plug_in_settings.TryGetValue(pluginId, out var settings))
        g_plug_in_settings[pluginId] = settings = new PersistentSettings();
      return settings;
    }

    public IEnumerable<string> Keys => m_values.Keys.ToArray();
    public ICollection<string> ChildKeys => m_children.Keys.ToArray();
    public IEnumerable<KeyValuePair<string, PersistentSettings>> Children => m_children.ToArray();
    public event EventHandler SettingsChanged;

    public PersistentSettings AddChild(string key)
    {
      if (!m_children.TryGetValue(key, out var child))
        m_children[key] = child = new PersistentSettings();
      return child;
    }
    public bool TryGetChild(string key, out PersistentSettings value) => m_children.TryGetValue(key, out value);
    public PersistentSettings GetChild(string key)
    {
      if (m_children.TryGetValue(key, out var child)) return child;
      throw new KeyNotFoundException(key);
    }
    public void DeleteChild(string key) => m_children.Remove(key);
    public void DeleteItem(string key) => m_values.Remove(key);
    /// <summary>Typed values by key (the theme reads its colours from here).</summary>
    public Dictionary<string, SettingValue> Settings { get; } = new Dictionary<string, SettingValue>();
    /// <summary>Keys the host's settings editor does not list.</summary>
    public HashSet<string> HiddenKeys { get; } = new HashSet<string>();
    public void HideSettingFromUserInterface(string key) => HiddenKeys.Add(key);
    public bool HiddenFromUserInterface { get; set; }
    public void SetDefault<T>(string key, T value) => m_defaults[key] = value;
    public void SetDefault(string key, object value) { if (value == null) m_defaults.Remove(key); else m_defaults[key] = value; }
    /// <summary>The value under key as text (null when there is none); setting stores text.</summary>
    public string this[string key]
    {
      get => m_values.TryGetValue(key, out var o) || m_defaults.TryGetValue(key, out o) ? o?.ToString() : null;
      set => SetString(key, value);
    }

    bool TryGet<T>(string key, out T value)
    {
      if ((m_values.TryGetValue(key, out var o) || m_defaults.TryGetValue(key, out o)) && o is T t)
      {
        value = t;
        return true;
      }
      value = default(T);
      return false;
    }
    T Get<T>(string key)
    {
      if (TryGet(key, out T value)) return value;
      throw new KeyNotFoundException(key);
    }
    T Get<T>(string key, T defaultValue) => TryGet(key, out T value) ? value : defaultValue;
    void Set<T>(string key, T value)
    {
      m_values[key] = value;
      SettingsChanged?.Invoke(this, EventArgs.Empty);
    }

    public bool TryGetValue(string key, out object value) => m_values.TryGetValue(key, out value);

    public bool GetBool(string key) => Get<bool>(key);
    public bool GetBool(string key, bool defaultValue) => Get(key, defaultValue);
    public bool TryGetBool(string key, out bool value) => TryGet(key, out value);
    public void SetBool(string key, bool value) => Set(key, value);

    public int GetInteger(string key) => Get<int>(key);
    public int GetInteger(string key, int defaultValue) => Get(key, defaultValue);
    public bool TryGetInteger(string key, out int value) => TryGet(key, out value);
    public void SetInteger(string key, int value) => Set(key, value);


    public double GetDouble(string key) => Get<double>(key);
    public double GetDouble(string key, double defaultValue) => Get(key, defaultValue);
    public bool TryGetDouble(string key, out double value) => TryGet(key, out value);
    public void SetDouble(string key, double value) => Set(key, value);

    public string GetString(string key) => Get<string>(key);
    public string GetString(string key, string defaultValue) => Get(key, defaultValue);
    public bool TryGetString(string key, out string value) => TryGet(key, out value);
    public void SetString(string key, string value) => Set(key, value);

    public SD.Color GetColor(string key) => Get<SD.Color>(key);
    public SD.Color GetColor(string key, SD.Color defaultValue) => Get(key, defaultValue);
    public bool TryGetColor(string key, out SD.Color value) => TryGet(key, out value);
    public bool TryGetColor(string key, out SD.Color? value)
    {
      var found = TryGet(key, out SD.Color c);
      value = found ? c : (SD.Color?)null;
      return found;
    }
    /// <summary>A null colour removes the value, so the default applies again.</summary>
    public void SetColor(string key, SD.Color? value) { if (value.HasValue) SetColor(key, value.Value); else DeleteItem(key); }
    public void SetColor(string key, SD.Color value) => Set(key, value);

    public SD.Rectangle GetRectangle(string key) => Get<SD.Rectangle>(key);
    public SD.Rectangle GetRectangle(string key, SD.Rectangle defaultValue) => Get(key, defaultValue);
    public bool TryGetRectangle(string key, out SD.Rectangle value) => TryGet(key, out value);
    public void SetRectangle(string key, SD.Rectangle value) => Set(key, value);

    public SD.Point GetPoint(string key, SD.Point defaultValue) => Get(key, defaultValue);
    public bool TryGetPoint(string key, out SD.Point value) => TryGet(key, out value);
    public void SetPoint(string key, SD.Point value) => Set(key, value);

    public SD.Size GetSize(string key, SD.Size defaultValue) => Get(key, defaultValue);
    public bool TryGetSize(string key, out SD.Size value) => TryGet(key, out value);
    public void SetSize(string key, SD.Size value) => Set(key, value);

    public Guid GetGuid(string key) => Get<Guid>(key);
    public Guid GetGuid(string key, Guid defaultValue) => Get(key, defaultValue);
    public bool TryGetGuid(string key, out Guid value) => TryGet(key, out value);
    public void SetGuid(string key, Guid value) => Set(key, value);

    public bool TryGetDate(string key, out DateTime value) => TryGet(key, out value);
    public void SetDate(string key, DateTime value) => Set(key, value);

    public string[] GetStringList(string key) => Get<string[]>(key);
    public string[] GetStringList(string key, string[] defaultValue) => Get(key, defaultValue);
    public bool TryGetStringList(string key, out string[] value) => TryGet(key, out value);
    public void SetStringList(string key, string[] value) => Set(key, value);

    public KeyValuePair<string, string>[] GetStringDictionary(string key) => Get<KeyValuePair<string, string>[]>(key);
    public KeyValuePair<string, string>[] GetStringDictionary(string key, KeyValuePair<string, string>[] defaultValue) => Get(key, defaultValue);
    public bool TryGetStringDictionary(string key, out KeyValuePair<string, string>[] value) => TryGet(key, out value);
    public void SetStringDictionary(string key, KeyValuePair<string, string>[] value) => Set(key, value);

    public T GetEnumValue<T>(string key) where T : struct, IConvertible => Get<T>(key);
    public T GetEnumValue<T>(string key, T defaultValue) where T : struct, IConvertible => Get(key, defaultValue);
    public bool TryGetEnumValue<T>(string key, out T value) where T : struct, IConvertible => TryGet(key, out value);
    public void SetEnumValue<T>(string key, T value) where T : struct, IConvertible => Set(key, value);
    public int GetInteger(string key, int defaultValue, int lowerBound, int upperBound) => System.Math.Max(lowerBound, System.Math.Min(upperBound, GetInteger(key, defaultValue)));
  }
}
