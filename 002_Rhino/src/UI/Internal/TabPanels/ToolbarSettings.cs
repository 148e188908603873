/*
 * Models toolbar options that are read from and written to Rhino's persistent settings, under the
 * "Options" then "TabPanels" child of the application settings. Each option caches its value and
 * raises SettingChanged when it changes. A read-only option keeps changes in memory and reads
 * storage only while its cache is empty. A writable option rereads storage on each Get and writes
 * through on Set. Optional getter and setter delegates can bypass storage. ToolbarSettings groups
 * six setting sections with one shared read-only flag and forwards every section's change event to
 * a single static event.
 */
#pragma warning disable CA1819 // Properties should not return arrays

using System;
using System.Linq;
using System.Text;

namespace Rhino.UI.Internal.TabPanels;

/// <summary>
/// Holds an enum option as the member's name string, so it can be read as text through Get and
/// GetTranslated or as a typed value through Get&lt;TEnum&gt;.
/// </summary>
internal sealed record ToolbarEnumSetting : IToolbarSetting<string>
{
    /// <summary>
    /// Null means nothing has been read or set yet, which lets a read-only instance consult storage
    /// once.
    /// </summary>
    private string _value;

    private readonly FlagType _featureFlag;
    private readonly string _settingKey;
    private readonly bool _readOnly;
    private readonly string[] _invalidValues;
    private readonly string _defaultValue;
    private readonly Func<string, string> _translation;

    private string Value
    {
        get => _value;
        set => _value = value;
    }

    public Type EnumType { get; }
    public string Name => _name;
    public string Description => _description;
    public string Group => _group;
    public string Pairing => _pairing;
    public FlagType FeatureFlag => _featureFlag;
    public string SettingKey => _settingKey;
    /// <summary>
    /// Every option of this type lives under the same node and is keyed by SettingKey.
    /// </summary>
    public PersistentSettings Settings => Rhino.PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("TabPanels");
    public bool ReadOnly => _readOnly;
    public string[] InvalidValues => _invalidValues;
    public string DefaultValue => _defaultValue;
    public Func<string, string> Translator => _translation;

    // While ideally, we don't allow for this edge case, there is a possibility that someone names both a tab and toolbar
    // with the same name (e.g. "Standard" & "Standard"). In this situation, we need a way to save priority (e.g. tabs
    // should be loaded first). If there is a suitable way to make the tab and toolbar names unique, then available,
    // then these properties can be removed.
    public Func<string> OverridenGetter { get; set; }
    public Action<string> OverridenSetter { get; set; }

    private readonly string _name = string.Empty;
    private readonly string _description = string.Empty;
    private readonly string _group = string.Empty;
    private readonly string _pairing = string.Empty;

    public ToolbarEnumSetting(
        string defaultValue,
        Type enumType,
        string settingKey,
        string name,
        string description,
        Func<string, string> translation,
        string group = "",
        bool readOnly = true,
        FlagType featureFlag = FlagType.Anyone,
        params Enum[] invalidValues)
    {
        _defaultValue = defaultValue;
        EnumType = enumType;
        _settingKey = settingKey;
        _name = name;
        _description = description;
        _translation = translation;
        _group = group;
        _readOnly = readOnly;
        _pairing = string.Empty;
        _featureFlag = featureFlag;
        // Turns each excluded enum member into its name, so a member Foo is kept as "Foo"; when
        // none are given the array is empty rather than null.
        _invalidValues = invalidValues.Length > 0 ? [.. invalidValues.Select(iv => iv.ToString())] : [];
    }

    public string Get()
    {
        // The override delegate takes priority over both cache and storage, even on read-only
        // instances.
        if (OverridenGetter is not null)
            return OverridenGetter();

        // Writable settings always reread the stored preference; read-only copies read it only
        // once, then keep the cached value.
        if ((_value is null || !_readOnly) && !string.IsNullOrEmpty(_settingKey)
            && Settings.TryGetString(_settingKey, out string stored) && !string.IsNullOrEmpty(stored))
        {
            _value = stored;
            return stored;
        }

        // Falls back from the cache to the default and then to the empty string, so the result is
        // never null.
        return _value ?? _defaultValue ?? string.Empty;
    }

    public string GetTranslated()
    {
        var value = Get();

        // Empty values are returned as is and never reach the translator.
        if (string.IsNullOrEmpty(value))
            return string.Empty;

        return Translator(value);
    }

    public void Set(string value)
    {
        // The comparison is ordinal and case-sensitive, so "Large" and "large" count as different
        // values and the second would raise an event.
        if (_value == value)
            return;

        // A read-only instance only replaces its cache and notifies; storage is left untouched.
        if (_readOnly)
        {
            _value = value.ToString();

            SettingChanged?.Invoke(this, Name);
            return;
        }

        // On this path empty input is ignored and the cache is not updated, so Get reports
        // whatever the override getter returns.
        if (OverridenSetter is not null)
        {
            if (string.IsNullOrEmpty(value))
                return;

            OverridenSetter(value);

            SettingChanged?.Invoke(this, Name);
            return;
        }

        // Enum.Parse throws for text that is not a member name of EnumType, so such text never
        // reaches storage. Storage is written before the cache, so a throwing write leaves _value
        // unchanged.
        if (Enum.Parse(EnumType, value) is not Enum enumValue)
            return;

        // The dynamic cast makes overload and generic binding use the runtime enum type instead of
        // the static type Enum.
        Settings.SetEnumValue(_settingKey, (dynamic)enumValue);
        _value = value;

        SettingChanged?.Invoke(this, Name);
    }

    /// <summary>
    /// Typed counterpart of Get. Unparseable override text yields default(TEnum), which is the
    /// member whose value is 0.
    /// </summary>
    public TEnum Get<TEnum>()
        where TEnum : struct, IConvertible
    {
        if (OverridenGetter is not null)
        {
            Enum.TryParse(OverridenGetter(), out TEnum value);

            return value;
        }

        if ((Value is null || !ReadOnly) && !string.IsNullOrEmpty(SettingKey))
        {
            // When nothing is stored, this returns the parsed DefaultValue and ignores the cache,
            // unlike Get(), which falls back to the cache first.
            var success = Settings.TryGetEnumValue(SettingKey, out TEnum value);
            if (success)
            {
                Value = value.ToString();
                return value;
            }

            Enum.TryParse(DefaultValue, out value);
            return value;
        }

        // Read-only instance with a cache: the cache is parsed, and if that fails the default is
        // parsed instead.
        if (Enum.TryParse(Value, out TEnum result))
            return result;

        Enum.TryParse(DefaultValue, out TEnum resultDefault);
        return resultDefault;
    }

    public void Set<TEnum>(TEnum value)
        where TEnum : struct, IConvertible
    {
        var stringValue = value.ToString();

        // Unlike Set(string), the comparison here ignores case. The cache is replaced before any
        // branch, so the override path also updates it.
        if (string.Equals(Value, stringValue, StringComparison.OrdinalIgnoreCase))
            return;

        Value = stringValue;

        if (_readOnly)
        {
            SettingChanged?.Invoke(this, Name);
            return;
        }

        if (OverridenSetter is not null)
        {
            if (string.IsNullOrEmpty(Value))
                return;

            OverridenSetter(Value);

            SettingChanged?.Invoke(this, Name);
            return;
        }

        // The typed value is stored directly; no parsing is needed.
        Settings.SetEnumValue(_settingKey, value);

        SettingChanged?.Invoke(this, Name);
    }

    public event EventHandler<string> SettingChanged;
}

/// <summary>
/// Integer option whose values are always forced into the range Min..Max before they are cached or
/// stored.
/// </summary>
internal record ToolbarIntSetting : ToolbarSetting<int>
{
    private string _unit = string.Empty;

    private readonly int _defaultValue;
    private readonly int _min;
    private readonly int _max;

    public int DefaultValue => _defaultValue;
    public int Min => _min;
    public int Max => _max;
    public string Unit { get => _unit; set => _unit = value; }
    public static string Milliseconds => Localization.LocalizeString("ms", 4677);

    // While ideally, we don't allow for this edge case, there is a possibility that someone names both a tab and toolbar
    // with the same name (e.g. "Standard" & "Standard"). In this situation, we need a way to save priority (e.g. tabs
    // should be loaded first). If there is a suitable way to make the tab and toolbar names unique, then available,
    // then these properties can be removed.
    public Func<int> OverridenGetter { get; set; }
    public Action<int> OverridenSetter { get; set; }

    public ToolbarIntSetting(
        int defaultValue,
        int min,
        int max,
        string settingKey,
        string name,
        string description,
        string group = "",
        bool readOnly = true,
        FlagType featureFlag = FlagType.Anyone) : base(settingKey, name, description, group, readOnly, featureFlag)
    {
        _min = min;
        _max = max;
        // Min and Max must be assigned first because Clamp reads them. For example, a default of
        // 500 with a range of 0..300 becomes 300.
        _defaultValue = Clamp(defaultValue);
    }

    public override int Get()
    {
        // Unlike the enum option, the override getter is used only when the instance is writable;
        // a read-only instance goes to storage or the cache.
        if (!ReadOnly && OverridenGetter is not null)
            return OverridenGetter();

        if ((!Value.HasValue || !ReadOnly) && !string.IsNullOrEmpty(SettingKey))
        {
            var success = Settings.TryGetInteger(SettingKey, out int value);
            if (success)
            {
                // Out-of-range stored numbers are clamped and cached. For example, a stored -5
                // with Min 0 returns 0.
                value = Clamp(value);
                Value = value;
                return value;
            }

            // When nothing is stored, the default is returned without caching it, so the next read
            // tries storage again.
            return DefaultValue;
        }

        return Value.HasValue ? Value.GetValueOrDefault() : DefaultValue;
    }

    public override void Set(int value)
    {
        // Clamping happens before the comparison. Setting 400 with Max 300 while the value is
        // already 300 is therefore a no-op with no event.
        var newValue = Clamp(value);

        if (Value == newValue)
            return;

        if (ReadOnly)
        {
            Value = newValue;

            NotifyOnSettingChanged(this, Name);
            return;
        }

        if (OverridenSetter is not null)
        {
            // The override setter receives the clamped value, but the cache is not updated on this
            // path.
            OverridenSetter(newValue);

            NotifyOnSettingChanged(this, Name);
            return;
        }

        Settings.SetInteger(SettingKey, newValue);
        Value = newValue;

        NotifyOnSettingChanged(this, Name);
    }

    /// <summary>
    /// Min is checked before Max, so a value below Min returns Min even when Min exceeds Max.
    /// </summary>
    private int Clamp(int newValue)
    {
        if (newValue < Min)
            return Min;
        else if (newValue > Max)
            return Max;

        return newValue;
    }

    /// <summary>
    /// Produces record-style text such as "ToolbarIntSetting { Name = ..., Max = 300, ... }" from
    /// the PrintMembers chain.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        _ = builder.Append(nameof(ToolbarIntSetting));
        _ = builder.Append(" { ");
        if (PrintMembers(builder))
            _ = builder.Append(' ');

        _ = builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// Base members are printed first, then this type's. The method always returns true, so
    /// ToString adds a space before the closing brace.
    /// </summary>
    protected override bool PrintMembers(StringBuilder builder)
    {
        if (base.PrintMembers(builder))
            _ = builder.Append(", ");

        _ = builder.Append($"{nameof(DefaultValue)} = {DefaultValue}");
        _ = builder.Append($", {nameof(Min)} = {Min}");
        _ = builder.Append($", {nameof(Max)} = {Max}");
        _ = builder.Append($", {nameof(Unit)} = {Unit}");
        _ = builder.Append($", {nameof(OverridenGetter)} = {OverridenGetter}");
        _ = builder.Append($", {nameof(OverridenSetter)} = {OverridenSetter}");

        return true;
    }
}

/// <summary>
/// Shared base for value-type options. It holds their descriptive data and a nullable cache, and
/// leaves the storage policy of Get and Set to subclasses.
/// </summary>
internal abstract record ToolbarSetting<T> : IToolbarSetting<T> where T : struct 
{
    private readonly string _name = string.Empty;
    private readonly string _description = string.Empty;
    private readonly string _group = string.Empty;
    private readonly string _pairing = string.Empty;

    private T? _value;

    private readonly FlagType _featureFlag;
    private readonly string _settingKey = string.Empty;
    private readonly bool _readOnly;

    public abstract T Get();

    public abstract void Set(T value);

    public string Name => _name;
    public string Description => _description;
    public string Group => _group;
    public string Pairing => _pairing;
    public FlagType FeatureFlag => _featureFlag;

    public string SettingKey => _settingKey;
    /// <summary>
    /// Virtual, so a subclass can read and write under a different node.
    /// </summary>
    public virtual PersistentSettings Settings => Rhino.PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("TabPanels");
    public bool ReadOnly => _readOnly;

    protected ToolbarSetting(
        string settingKey,
        string name,
        string description,
        string group = "",
        bool readOnly = true,
        FlagType featureFlag = FlagType.Anyone)
    {
        _name = name;
        _description = description;
        _group = group;
        _settingKey = settingKey;
        _readOnly = readOnly;
        _featureFlag = featureFlag;
    }

    /// <summary>
    /// C# lets only the declaring type invoke an event, so derived records raise SettingChanged
    /// through this method.
    /// </summary>
    protected void NotifyOnSettingChanged(object sender, string name)
    {
        SettingChanged?.Invoke(sender, name);
    }

    public event EventHandler<string> SettingChanged;

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        // nameof on a generic type drops the type argument, so the text starts with
        // "ToolbarSetting".
        builder.Append(nameof(ToolbarSetting<T>));
        builder.Append(" { ");
        if (PrintMembers(builder))
            builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// Null means the value has not been read or set yet; derived Get methods use this to decide
    /// whether to read storage.
    /// </summary>
    protected T? Value
    {
        get => _value;
        set => _value = value;
    }
    
    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        builder.Append($"{nameof(Name)} = {Name}");
        builder.Append($", {nameof(Description)} = {Description}");
        builder.Append($", {nameof(Group)} = {Group}");
        builder.Append($", {nameof(Pairing)} = {Pairing}");
        builder.Append($", {nameof(FeatureFlag)} = {FeatureFlag}");
        builder.Append($", {nameof(SettingKey)} = {SettingKey}");
        builder.Append($", {nameof(Settings)} = {Settings}");
        builder.Append($", {nameof(ReadOnly)} = {ReadOnly}");
        return true;
    }
}

internal class ToolbarSettings : IToolbarSettings
{
    public const string NewToolbarKey = "Rhino.Options.TabPanels.UseNewToolbars";
    public const string RevertToOldToolbarKey = "Rhino.Options.TabPanels.UseOldToolbars";

    public IToolbarTabSettings Tabs { get; }
    public ToolbarButtonSettings Buttons { get; }
    public ToolbarStyleSettings Style { get; set; }
    public ToolbarToolTipSettings ToolTips { get; }
    public ToolbarAccessibilitySettings Accessibility { get; }
    public ToolbarWindowSettings Windows { get; }

    private static bool? UseNewToolbarsValue { get; set; } = null;

    public ToolbarSettings(bool readOnly)
    {
        // Every section receives the same read-only flag, so a whole settings object is either an
        // in-memory copy or a live view of storage.
        Tabs = new ToolbarTabSettings(readOnly);
        Buttons = new ToolbarButtonSettings(readOnly);
        Style = new ToolbarStyleSettings(readOnly);
        ToolTips = new ToolbarToolTipSettings(readOnly);
        Accessibility = new ToolbarAccessibilitySettings(readOnly);
        Windows = new ToolbarWindowSettings(readOnly);

        // The lambda reads the Style property when the theme event fires, so a Style object
        // assigned later is the one that gets updated.
        ThemeSettings.ThemeChanged += (s, e) => Style.Update();

        // Each section's events are forwarded to the static event with the original sender kept.
        // Listeners therefore subscribe once for all sections of all instances.
        Tabs.SettingChanged += NotifyOnSettingChanged;
        Buttons.SettingChanged += NotifyOnSettingChanged;
        Style.SettingChanged += NotifyOnSettingChanged;
        ToolTips.SettingChanged += NotifyOnSettingChanged;
        Accessibility.SettingChanged += NotifyOnSettingChanged;
        Windows.SettingChanged += NotifyOnSettingChanged;
    }

    public static void NotifyOnSettingChanged(object sender, string name)
    {
        SettingChanged?.Invoke(sender, name);
    }

    public static event EventHandler<string> SettingChanged;

    /// <summary>
    /// Fixed to true; storage is not consulted.
    /// </summary>
    public static bool UseNewToolbars => true;

    public static bool UseNewWindowLayouts
    {
        // A missing key reads as false, the same as a stored false.
        get => Rhino.PersistentSettings.RhinoAppSettings.TryGetBool("Rhino.Options.TabPanels.UseNewWindowLayouts", out bool value) && value;
        set => Rhino.PersistentSettings.RhinoAppSettings.SetBool("Rhino.Options.TabPanels.UseNewWindowLayouts", value);
    }

    /// <summary>
    /// Shared writable instance created when the type is initialized. It is settable, so another
    /// implementation can replace it.
    /// </summary>
    public static IToolbarSettings Instance { get; set; } = new ToolbarSettings(false);
}
