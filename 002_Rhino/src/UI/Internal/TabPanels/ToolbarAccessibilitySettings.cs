/*
 * Exposes one boolean accessibility setting, for showing shortcuts in cascade menus, under a
 * localized name and description. The public property reads and writes through a
 * ToolbarBoolSetting, and that setting's change event is forwarded as this object's SettingChanged
 * with the original sender.
 */
using System;

namespace Rhino.UI.Internal.TabPanels
{
  class ToolbarAccessibilitySettings : IToolbarSetting
  {
    public string Name { get; }
    public string Description { get; }
    public string Group { get; }
    public string Pairing { get; }
    public FlagType FeatureFlag { get; }
    public bool ReadOnly { get; }

    /// <summary>
    /// ShowCascadeMenuShortcuts only delegates Get and Set to this setting, so the read-only and
    /// storage rules are those of ToolbarBoolSetting.
    /// </summary>
    private ToolbarBoolSetting PrivateShowCascadeMenuShortcuts { get; }
    public bool ShowCascadeMenuShortcuts
    {
      get => PrivateShowCascadeMenuShortcuts.Get();
      set => PrivateShowCascadeMenuShortcuts.Set(value);
    }

    public ToolbarAccessibilitySettings(bool readOnly)
    {
      Name = Localization.LocalizeString("Accessibility", 4532);
      Description = Localization.LocalizeString("Settings for Accessibility", 4533);
      Group = string.Empty;
      Pairing = string.Empty;
      FeatureFlag = FlagType.Anyone;
      ReadOnly = readOnly;

      // The setting defaults to false, and readOnly is passed through, so a read-only instance
      // keeps changes in memory and does not write them to persistent settings.
      PrivateShowCascadeMenuShortcuts = new ToolbarBoolSetting(false,
        "ShowCascadeMenuShortcuts",
        Localization.LocalizeString("Show shortcuts in cascade menus", 4534),
        Localization.LocalizeString("Show Shortcuts for Cascade Menus", 4535),
        Localization.LocalizeString("Shortcuts", 4536),
        readOnly: readOnly,
        featureFlag: FlagType.Anyone,
        advanced: false);
      // Forwarding the event lets listeners subscribe here instead of on the private setting.
      PrivateShowCascadeMenuShortcuts.SettingChanged += NotifyOnSettingChanged;
    }

    private void NotifyOnSettingChanged(object? sender, string name)
    {
      SettingChanged?.Invoke(sender, name);
    }

    public event EventHandler<string>? SettingChanged;
  }
}
