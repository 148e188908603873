/*
 * Holds the tooltip preferences as five typed setting objects. Each is built in the constructor
 * with a default, a key, localized label, description and category strings, the read-only flag and
 * a feature flag. The public properties only pass reads and writes through to each object's Get
 * and Set. Json.NET serializes the private setting properties under the names in their
 * JsonProperty attributes. Every inner setting's SettingChanged is relayed through this object's
 * own SettingChanged event, so listeners subscribe here once instead of to each setting.
 */
using System;
using Newtonsoft.Json;

namespace Rhino.UI.Internal.TabPanels;

internal class ToolbarToolTipSettings : IToolbarSetting
{
  public event EventHandler<string> SettingChanged;
  public string Name { get; }
  public string Description { get; }
  public string Group { get; }
  public string Pairing { get; }
  public FlagType FeatureFlag { get; }

  /// <summary>
  /// Kept out of the JSON, so the read-only state comes only from the constructor argument and is
  /// never saved or loaded.
  /// </summary>
  [JsonIgnore]
  public bool ReadOnly { get; }

  /// <summary>
  /// Json.NET reads and writes the delay under this exact key, which is also the key string given
  /// to the setting in the constructor. Changing either spelling would stop stored values under the
  /// current name from being mapped back onto this property.
  /// </summary>
  [JsonProperty("ToolTipDelayInMiliSeconds")]
  private ToolbarIntSetting PrivateDelayInMilliseconds { get; }

  [JsonProperty("IncludeShortcut")]
  private ToolbarBoolSetting PrivateIncludeShortcut { get; }

  [JsonProperty("IncludeAlias")]
  private ToolbarBoolSetting PrivateIncludeAlias { get; }

  [JsonProperty("ShowExtra")]
  private ToolbarBoolSetting PrivateShowExtra { get; }

  [JsonProperty("TitleCase")]
  private ToolbarBoolSetting PrivateTitleCase { get; }

  /// <summary>
  /// The value is stored in the wrapped integer setting rather than in a field here, so a write
  /// reaches the setting's own SettingChanged and through it this object's event.
  /// </summary>
  public int DelayInMilliseconds
  {
    get => PrivateDelayInMilliseconds.Get();
    set => PrivateDelayInMilliseconds.Set(value);
  }

  public bool IncludeShortcut
  {
    get => PrivateIncludeShortcut.Get();
    set => PrivateIncludeShortcut.Set(value);
  }

  public bool IncludeAlias
  {
    get => PrivateIncludeAlias.Get();
    set => PrivateIncludeAlias.Set(value);
  }

  public bool ShowExtra
  {
    get => PrivateShowExtra.Get();
    set => PrivateShowExtra.Set(value);
  }

  public bool TitleCase
  {
    get => PrivateTitleCase.Get();
    set => PrivateTitleCase.Set(value);
  }

  public ToolbarToolTipSettings(bool readOnly)
  {
    Name = Localization.LocalizeString("Tooltips", 4707);/* T: Tooltips */
    Description = Localization.LocalizeString("Settings for Tooltips", 4708);/* T: Settings for Tooltips */

    Group = string.Empty;
    Pairing = string.Empty;
    FeatureFlag = FlagType.Anyone;
    ReadOnly = readOnly;

    // Default 500 with a range of 0 to 10000, the same default, minimum and maximum order used by
    // the tab settings. The object initializer tags the value with the millisecond unit after
    // construction.
    PrivateDelayInMilliseconds = new ToolbarIntSetting(
      500, 0, 10000, "ToolTipDelayInMiliSeconds",
      Localization.LocalizeString("Delay", 4709), /* T: Delay */
      Localization.LocalizeString("The delay of the Tooltips", 4710), /* T: The delay of the Tooltips */
      Localization.LocalizeString("Timing", 4842), /* T: Timing */
      readOnly, FlagType.Anyone) { Unit = ToolbarIntSetting.Milliseconds};

    PrivateIncludeShortcut = new ToolbarBoolSetting(true,
      "IncludeShortcut", Localization.LocalizeString("Show shortcuts", 5007), /* T: Show shortcuts */
      Localization.LocalizeString("Show Shortcuts in Tooltips", 4713), /* T: Show Shortcuts in Tooltips */
      Localization.LocalizeString("Appearance", 4714), /* T: Appearance */
      readOnly, FlagType.Anyone);

    PrivateIncludeAlias = new ToolbarBoolSetting(false,
      "IncludeAlias", Localization.LocalizeString("Show aliases", 5008), /* T: Show aliases */
      Localization.LocalizeString("Show matching Alias in Tooltips", 4716), /* T: Show matching Alias in Tooltips */
      Localization.LocalizeString("Appearance", 4717), /* T: Appearance */
      readOnly, FlagType.Anyone);

    PrivateShowExtra = new ToolbarBoolSetting(false,
      "ShowExtra", Localization.LocalizeString("Show extra info", 5009), /* T: Show extra info */
      Localization.LocalizeString("Show Extra Info in Tooltips after 3x the delay", 4718), /* T: Show Extra Info in Tooltips after 3x the delay */
      Localization.LocalizeString("Appearance", 4719), /* T: Appearance */
      readOnly, FlagType.Anyone);

    PrivateTitleCase = new ToolbarBoolSetting(false,
      "TitleCase", Localization.LocalizeString("Use title case", 5379), /* T: Use title case */
      Localization.LocalizeString("Ensures consistency in the tooltips by overriding the RUI, title casing, spacing etc", 4722), /* T: Ensures consistency in the tooltips by overriding the RUI, title casing, spacing etc */ 
      Localization.LocalizeString("Appearance", 4723), /* T: Appearance */
      readOnly, FlagType.Anyone);

    // Every inner setting forwards to the same handler. Without these subscriptions, changes would
    // not reach listeners of this object.
    PrivateDelayInMilliseconds.SettingChanged += NotifyOnSettingChanged;
    PrivateIncludeShortcut.SettingChanged += NotifyOnSettingChanged;
    PrivateIncludeAlias.SettingChanged += NotifyOnSettingChanged;
    PrivateShowExtra.SettingChanged += NotifyOnSettingChanged;
    PrivateTitleCase.SettingChanged += NotifyOnSettingChanged;
  }
  /// <summary>
  /// Passes on the inner setting as sender and its name unchanged, so a handler can tell which
  /// preference changed. When no one has subscribed, nothing happens.
  /// </summary>
  void NotifyOnSettingChanged(object sender, string name)
  {
    SettingChanged?.Invoke(sender, name);
  }
}
