namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Models a clamped (bounded) double <see cref="ToolbarSetting{T}"/>
  /// </summary>
  internal sealed record ToolbarDoubleSetting : ToolbarSetting<double>
  {
    #region Private Properties

    private readonly double _defaultValue;
    private readonly double _min;
    private readonly double _max;

    #endregion Private Properties

    #region Public Properties

    /// <inheritdoc cref="_defaultValue"/>
    public double DefaultValue => _defaultValue;

    /// <inheritdoc cref="_min"/>
    public double Min => _min;

    /// <inheritdoc cref="_max"/>
    public double Max => _max;

    #endregion Public Properties

    #region Constructor

    /// <summary>
    /// Creates a new <see cref="ToolbarDoubleSetting"/>
    /// </summary>
    /// <param name="defaultValue">Default Value of this setting.</param>
    /// <param name="min">Minimum Value of this setting.</param>
    /// <param name="max">Maximum Value of this setting.</param>
    /// <param name="settingKey">Key used to retrieved the setting from arbitrary storage.</param>
    /// <param name="name">Name of the setting.</param>
    /// <param name="description">Short description of the setting.</param>
    /// <param name="group">Group this setting belongs to. Used to organise multiple settings.</param>
    /// <param name="readOnly">Is this setting editable? Or read only?</param>
    /// <param name="featureFlag">Is this setting constrainted by a feature flag, overriden by an admin setting, or visible to anyone?</param>
    public ToolbarDoubleSetting(double defaultValue,
      double min,
      double max,
      string settingKey,
      string name,
      string description,
      string group = "",
      bool readOnly = true,
      FlagType featureFlag = FlagType.Anyone) : base(settingKey, name, description, group, readOnly, featureFlag)
    {
      // Min and Max must be assigned before Clamp runs, because Clamp reads them.
      _min = min;
      _max = max;
      // An out-of-range default is pulled into range, so Get's fallback always lies between Min
      // and Max.
      _defaultValue = Clamp(defaultValue);
    }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// Editable settings read storage every call, and a stored value is clamped and cached. With no
    /// stored value the default is returned, and the cache is left unchanged.
    /// </summary>
    public override double Get()
    {
      if (Value is null || !ReadOnly)
      {
        if (Settings.TryGetDouble(SettingKey, out var result))
        {
          result = Clamp(result);
          Value = result;
          return result;
        }

        return DefaultValue;
      }

      return Value ?? DefaultValue;
    }

    public override void Set(double value)
    {
      var clamped = Clamp(value);

      // Comparing after clamping means several out-of-range inputs that clamp to the cached value
      // cause no write or event.
      if (Value == clamped) return;

      // Read-only settings update only the in-memory Value, and storage is left untouched.
      if (ReadOnly)
      {
        Value = clamped;
        NotifyOnSettingChanged(this, Name);
        return;
      }

      // Editable settings write to storage and update the cached Value. Get still refreshes the
      // cached Value on its next read.
      Settings.SetDouble(SettingKey, clamped);
      Value = clamped;
      NotifyOnSettingChanged(this, Name);
    }

    /// <summary>
    /// Clamp method for clamping Values between Min and Max.
    /// </summary>
    /// <param name="newValue"></param>
    /// <returns>Clamped value to Max and Min.</returns>
    private double Clamp(double newValue)
    {
      if (newValue < Min) return Min;
      if (newValue > Max) return Max;
      return newValue;
    }

    #endregion
  }
}
