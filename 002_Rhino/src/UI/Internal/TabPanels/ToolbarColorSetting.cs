/*
 * Wraps an Eto color as a toolbar setting persisted in the theme settings store. Get reads storage
 * for editable settings, or when nothing is cached. It falls back to the theme's default color for
 * the dark-mode flag and then to DefaultValue. Set either caches the value in memory (read-only)
 * or writes it to storage (editable), and then raises the change notification.
 */
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Models an Eto Color value as a toolbar setting.
  /// </summary>
  internal record ToolbarColorSetting : ToolbarSetting<Color>
  {
    #region Private Properties

    private readonly Color _defaultValue;

    private readonly bool _darkMode;

    #endregion Private Properties

    #region Public Properties

    /// <summary>
    /// Gets the default value for this setting.
    /// </summary>
    public Color DefaultValue => _defaultValue;
    public bool DarkMode => _darkMode;

    #endregion Public Properties

    #region Constructor

    /// <inheritdoc cref="ToolbarSetting{T}.ToolbarSetting(string,string,string,string,bool,FlagType)"/>
    public ToolbarColorSetting(bool darkMode,
      string settingKey,
      string name,
      string description,
      string group = "",
      bool readOnly = true,
      FlagType featureFlag = FlagType.Anyone) : this(Colors.Transparent,
      darkMode,
      settingKey,
      name,
      description,
      group,
      readOnly,
      featureFlag)
    {
    }

    /// <summary>
    /// The shorter overload chains here, with Colors.Transparent as the default.
    /// </summary>
    public ToolbarColorSetting(Color defaultValue,
      bool darkMode,
      string settingKey,
      string name,
      string description,
      string group = "",
      bool readOnly = true,
      FlagType featureFlag = FlagType.Anyone) : base(settingKey,
                                                     name,
                                                     description,
                                                     group,
                                                     readOnly,
                                                     featureFlag)
    {
      _darkMode = darkMode;
      _defaultValue = defaultValue;
    }

    #endregion Constructor

    #region Properties

    /// <summary>
    /// Colors are kept in ThemeSettings.Settings, so GetColor reads from and Set writes to the
    /// theme settings store.
    /// </summary>
    public override PersistentSettings Settings => ThemeSettings.Settings;

    #endregion

    #region Methods

    private Color? GetColor()
    {
      // With no key there is nothing to look up, so Get falls through to DefaultValue.
      if (string.IsNullOrEmpty(SettingKey))
      {
        return null;
      }

      // Check settings
      if (Settings.TryGetColor(SettingKey, out System.Drawing.Color systemColor))
      {
        return systemColor.ToEto();
      }

      // If no settings, get the default value
      return DefaultColors.GetDefaultColor(SettingKey, DarkMode);
    }

    public override Color Get()
    {
      if (Value == null || !ReadOnly)
      {
        if (GetColor() is Color prov)
        {
          // Rebuilds the color from its float components before returning it.
          return new Color(prov.R, prov.G, prov.B, prov.A);
        }

        return DefaultValue;
      }

      return Value ?? DefaultValue;
    }

    public override void Set(Color value)
    {
      // Compared against the cached Value; the editable path below writes storage only and leaves
      // Value as it was.
      if (Value == value) return;

      if (ReadOnly)
      {
        Value = value;
        NotifyOnSettingChanged(this, Name);
        return;
      }

      // Eto's byte components are passed in FromArgb's alpha, red, green, blue order for storage.
      Settings.SetColor(SettingKey, System.Drawing.Color.FromArgb(value.Ab, value.Rb, value.Gb, value.Bb));
      NotifyOnSettingChanged(this, Name);
    }

    #endregion
  }
}
