/*
 * Wraps one integer window setting, the padding between a dialog and the screen edge. EdgePadding
 * reads and writes it, Json.NET saves it under the EdgePadding key, and ReadOnly is left out of
 * the JSON.
 */
using System;
using Newtonsoft.Json;

namespace Rhino.UI.Internal.TabPanels;

/// <summary>
/// Setting to propagate globally
/// </summary>
internal class ToolbarWindowSettings : IToolbarSetting
{
  public event EventHandler<string> SettingChanged;

  public string Name { get; }
  public string Description { get; } 
  public string Group { get; }
  public string Pairing { get; }
  public FlagType FeatureFlag { get; }
  [JsonIgnore]
  public bool ReadOnly { get; }


  [JsonProperty("EdgePadding")]
  private ToolbarIntSetting PrivateEdgePadding { get; }

  public int EdgePadding
  {
    get => PrivateEdgePadding.Get();
    set => PrivateEdgePadding.Set(value);
  }

  public ToolbarWindowSettings(bool readOnly)
  {
    Name = Localization.LocalizeString("Window", 4724/* T: Window */);
    Description = Localization.LocalizeString("Settings for Windows", 4725/* T: Settings for Windows */);
    
    Group = string.Empty;
    Pairing = string.Empty;
    FeatureFlag = FlagType.Anyone;
    ReadOnly = readOnly;

    // Default 4 within a range of 0 to 80, shown only to developers. The key string matches the
    // JsonProperty name.
    PrivateEdgePadding = new ToolbarIntSetting(
      4, 0, 80, "EdgePadding",
      Localization.LocalizeString("Edge padding", 5491/* T: Edge padding */),
      Localization.LocalizeString("Padding between the dialog and the screen edge", 4727), /* T: Padding between the dialog and the screen edge */
      Localization.LocalizeString("Padding", 5533/* T: Padding */),
      readOnly, FlagType.DeveloperOnly);

    PrivateEdgePadding.SettingChanged += NotifyOnSettingChanged;
  }

  /// <summary>
  /// Relays the inner setting's change with its original sender and name. When no one has
  /// subscribed, nothing happens.
  /// </summary>
  void NotifyOnSettingChanged(object sender, string name)
  {
    SettingChanged?.Invoke(sender, name);
  }
}
