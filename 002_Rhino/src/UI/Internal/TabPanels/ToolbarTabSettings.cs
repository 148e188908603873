using System;
using Newtonsoft.Json;

namespace Rhino.UI.Internal.TabPanels;

/// <summary>
/// Groups the tab appearance settings; each public property forwards to a private setting object
/// that is serialized under its JSON name, so renaming a JsonProperty key breaks loading of stored
/// preferences.
/// </summary>
internal class ToolbarTabSettings : IToolbarTabSettings
{
  public event EventHandler<string> SettingChanged;
  /// <summary>
  /// Range limits passed to the setting objects below; the icon height minimum also serves as its
  /// default value.
  /// </summary>
  public const int TabHeightMinimum = 16;
  public const int TabHeightMaximum = 64;
  public const int TabRadiusMinimum = 0;
  public const int TabRadiusMaximum = 50;
  public const int TabExtraSpacingMinimum = 0;
  public const int TabExtraSpacingMaximum = 50;
  public const int MinimumTabWidth = 80;
  public const int MaximumTabWidth = 320;

  public string Name { get; }
  public string Description { get; }
  public string Group { get; }
  public string Pairing { get; }
  public FlagType FeatureFlag { get; }

  [JsonIgnore]
  public bool ReadOnly { get; }


  /// <summary>
  /// The JSON key differs from the property name; keep the key stable so saved values keep loading.
  /// </summary>
  [JsonProperty("TabIconSize")]
  private ToolbarIntSetting PrivateTabIconHeight { get; }

  [JsonProperty("TabRadius")]
  private ToolbarIntSetting PrivateTabRadius { get; }

  [JsonProperty("TabExtraSpacing")]
  private ToolbarIntSetting PrivateTabExtraSpacing { get; }

  [JsonProperty("MaxTabWidth")]
  private ToolbarIntSetting PrivateMaxTabWidth { get; }

  /// <summary>
  /// Stored under the older key "LockDockedWindows" although the property is LockLayout.
  /// </summary>
  [JsonProperty("LockDockedWindows")]
  private ToolbarBoolSetting PrivateLockLayout { get; }

  [JsonProperty("HideSingleToolBarTab")]
  private ToolbarBoolSetting PrivateHideSingleTabWhenDocked { get; }

  [JsonProperty("Vertical")]
  private ToolbarEnumSetting PrivateVertical { get; }

  [JsonProperty("Horizontal")]
  private ToolbarEnumSetting PrivateHorizontal { get; }
  [JsonProperty("Floating")]
  private ToolbarEnumSetting PrivateFloating { get; }
  [JsonProperty("FloatingTabStyle")]
  private ToolbarEnumSetting PrivateFloatingTabStyle { get; }
  [JsonProperty("DockedTopBottomTabStyle")]
  private ToolbarEnumSetting PrivateDockedTopBottomTabStyle { get; }
  [JsonProperty("DockedSideTabStyle")]
  private ToolbarEnumSetting PrivateDockedSideTabStyle { get; }


  /// <summary>
  /// Safeguard. Lock the layouts in place so they may not be accidentally 
  /// modified via drag drop actions.
  /// </summary>
  public bool LockLayout
  {
    get => PrivateLockLayout.Get();
    set => PrivateLockLayout.Set(value);
  }

  /// <summary>
  /// When true a single tab is
  /// not displayed in the container.
  /// </summary>
  public bool HideSingleTabWhenDocked
  {
    get => PrivateHideSingleTabWhenDocked.Get();
    set => PrivateHideSingleTabWhenDocked.Set(value);
  }

  /// <summary>
  /// The preferred height of the tab control.
  /// </summary>
  public int TabHeight => TabIconSize + TabRadius;

  /// <summary>
  /// The height of the captured icon
  /// </summary>
  public int TabIconSize
  {
    get => PrivateTabIconHeight.Get();
    set => PrivateTabIconHeight.Set(value);
  }

  /// <summary>
  /// The roundness of the corners
  /// </summary>
  public int TabRadius
  {
    get => PrivateTabRadius.Get();
    set => PrivateTabRadius.Set(value);
  }

  /// <summary>
  /// Extra spacing (Height/Width) of Icons
  /// </summary>
  public int TabExtraSpacing
  {
    get => PrivateTabExtraSpacing.Get();
    set => PrivateTabExtraSpacing.Set(value);
  }

  public int MaxTabWidth
  {
    get => PrivateMaxTabWidth.Get();
    set => PrivateMaxTabWidth.Set(value);
  }

  /// <summary>
  /// Tab orientation in vertical containers
  /// </summary>
  public ToolbarTabOrientation Vertical
  {
    get => PrivateVertical.Get<ToolbarTabOrientation>();
    set => PrivateVertical.Set<ToolbarTabOrientation>(value);
  }

  /// <summary>
  /// Tab orientation in horizontal containers
  /// </summary>
  public ToolbarTabOrientation Horizontal
  {
    get => PrivateHorizontal.Get<ToolbarTabOrientation>();
    set => PrivateHorizontal.Set<ToolbarTabOrientation>(value);
  }

  /// <summary>
  /// Tab orientation in floating containers
  /// </summary>
  public ToolbarTabOrientation Floating
  {
    get => PrivateFloating.Get<ToolbarTabOrientation>();
    set => PrivateFloating.Set<ToolbarTabOrientation>(value);
  }

  /// <summary>
  /// Display style of tabs in floating containers
  /// </summary>
  public TabDisplayStyle FloatingTabStyle
  {
    get => PrivateFloatingTabStyle.Get<TabDisplayStyle>();
    set => PrivateFloatingTabStyle.Set<TabDisplayStyle>(value);
  }

  /// <summary>
  /// Display style of tabs docked at top or bottom
  /// </summary>
  public TabDisplayStyle DockedTopBottomTabStyle
  {
    get => PrivateDockedTopBottomTabStyle.Get<TabDisplayStyle>();
    set => PrivateDockedTopBottomTabStyle.Set<TabDisplayStyle>(value);
  }

  /// <summary>
  /// Display style of tabs docked on the side
  /// </summary>
  public TabDisplayStyle DockedSideTabStyle
  {
    get => PrivateDockedSideTabStyle.Get<TabDisplayStyle>();
    set => PrivateDockedSideTabStyle.Set<TabDisplayStyle>(value);
  }

  /// <summary>
  /// The readOnly flag is passed to every child setting, so the whole group shares one writability.
  /// </summary>
  public ToolbarTabSettings(bool readOnly)
  {
    Name = Localization.LocalizeString("Tabs", 4903/* T: Tabs */);
    Description = Localization.LocalizeString("Settings for Tab size, style and appearance", 4904/* T: Settings for Tab size, style and appearance */);

    Group = string.Empty;
    FeatureFlag = FlagType.Anyone;
    Pairing = string.Empty;
    ReadOnly = readOnly;

    // Arguments are default, minimum, maximum, JSON key, label, description, category, readOnly,
    // feature flag.
    PrivateTabIconHeight = new ToolbarIntSetting(
      TabHeightMinimum, TabHeightMinimum, TabHeightMaximum,
      "TabIconSize", Localization.LocalizeString("Tab icon height", 4680/* T: Tab icon height */),
      Localization.LocalizeString("Sets the Tab Icon Height",4672), /* T: Sets the Tab Icon Height */
      Localization.LocalizeString("Size",4673), /* T: Size */
      readOnly, FlagType.Anyone);

    // Radius, spacing and width are only offered to developers and under the new window layout,
    // per their combined flags.
    PrivateTabRadius = new ToolbarIntSetting(
      8, TabRadiusMinimum, TabRadiusMaximum,
      "TabRadius", Localization.LocalizeString("Tab radius", 4686/* T: Tab radius */),
      Localization.LocalizeString("Sets the Tab Radius", 4675), /* T: Sets the Tab Radius */
      Localization.LocalizeString("Size", 4676), /* T: Size */
      readOnly, FlagType.DeveloperOnly|FlagType.UseNewWindowLayout);

    PrivateTabExtraSpacing = new ToolbarIntSetting(
      3, TabExtraSpacingMinimum, TabExtraSpacingMaximum,
      "TabExtraSpacing", Localization.LocalizeString("Extra tab spacing", 4689/* T: Extra tab spacing */),
      Localization.LocalizeString("Sets the Extra Tab Spacing", 4678), /* T: Sets the Extra Tab Spacing */
      Localization.LocalizeString("Size", 4679), /* T: Size */
      readOnly, FlagType.DeveloperOnly|FlagType.UseNewWindowLayout);

    PrivateMaxTabWidth = new ToolbarIntSetting(
      120, MinimumTabWidth, MaximumTabWidth,
      "MaxTabWidth", Localization.LocalizeString("Maximum tab width", 4692/* T: Maximum tab width */),
      Localization.LocalizeString("Sets the maximum allowed tab width", 4681), /* T: Sets the maximum allowed tab width */
      Localization.LocalizeString("Size", 4682), /* T: Size */
      readOnly, FlagType.DeveloperOnly | FlagType.UseNewWindowLayout);

    PrivateLockLayout = new ToolbarBoolSetting(false,
      "LockDockedWindows", Localization.LocalizeString("Lock docked containers", 4695/* T: Lock docked containers */),
      Localization.LocalizeString("Prevents the layout from being modified", 4684), /* T: Prevents the layout from being modified */
      Localization.LocalizeString("Locking", 4685), /* T: Locking */
      readOnly, FlagType.Anyone, true);

    PrivateHideSingleTabWhenDocked = new ToolbarBoolSetting(true,
      "HideSingleToolBarTab", Localization.LocalizeString("Hide single tab when docked", 4711/* T: Hide single tab when docked */),
      Localization.LocalizeString("When true and a panel is docked, no tab is shown", 4687), /* T: When true and a panel is docked, no tab is shown */
      Localization.LocalizeString("Locking", 4688), /* T: Locking */
      readOnly, FlagType.Anyone);

    // Default is the string "Outside"; it has to parse as a ToolbarTabOrientation member. The
    // trailing values list the orientations this container kind accepts, tied to the
    // UseNewWindowLayout flag.
    PrivateVertical = new ToolbarEnumSetting("Outside", typeof(ToolbarTabOrientation),
      "Vertical", Localization.LocalizeString("Vertical tab orientation", 4712/* T: Vertical tab orientation */),
      Localization.LocalizeString("Sets the orientation for tabs in vertical containers", 4690), /* T: Sets the orientation for tabs in vertical containers */
      TranslateTabOrientation,
      Localization.LocalizeString("Location", 4691), /* T: Location */
      readOnly, FlagType.Anyone,
      FlagType.UseNewWindowLayout,
      ToolbarTabOrientation.Left, ToolbarTabOrientation.Right);

    PrivateHorizontal = new ToolbarEnumSetting("Top", typeof(ToolbarTabOrientation),
      "Horizontal", Localization.LocalizeString("Horizontal tab orientation", 4715/* T: Horizontal tab orientation */),
      Localization.LocalizeString("Sets the orientation for tabs in horizontal containers", 4693), /* T: Sets the orientation for tabs in horizontal containers */
      TranslateTabOrientation,
      Localization.LocalizeString("Location", 4694), /* T: Location */
      readOnly, FlagType.Anyone,
      FlagType.UseNewWindowLayout, 
      ToolbarTabOrientation.Left, ToolbarTabOrientation.Right, ToolbarTabOrientation.Inside, ToolbarTabOrientation.Outside);

    // Floating containers only accept Inside or Outside, yet the default here is "Top".
    PrivateFloating = new ToolbarEnumSetting("Top", typeof(ToolbarTabOrientation),
      "Floating", Localization.LocalizeString("Floating tab orientation", 4721/* T: Floating tab orientation */),
      Localization.LocalizeString("Sets orientation for tabs in floating containers", 4696), /* T: Sets orientation for tabs in floating containers */
      TranslateTabOrientation,
      Localization.LocalizeString("Location", 4697), /* T: Location */
      readOnly, FlagType.Anyone, 
      FlagType.UseNewWindowLayout,
      ToolbarTabOrientation.Inside, ToolbarTabOrientation.Outside);

    // Each container kind has its own display style default: image and text when floating, text
    // only when docked top or bottom, image only when docked on the side.
    PrivateFloatingTabStyle = new ToolbarEnumSetting("ImageAndText", typeof(TabDisplayStyle),
      "FloatingTabStyle", Localization.LocalizeString("Floating", 4698/* T: Floating */),
      Localization.LocalizeString("Display style for floating tabs", 4699), /* T: Display style for floating tabs */
      TranslateTabDisplayStyle,
      Localization.LocalizeString("Tab Display Style", 4700), /* T: Tab Display Style */ 
      readOnly, FlagType.Anyone);

    PrivateDockedTopBottomTabStyle = new ToolbarEnumSetting("TextOnly", typeof(TabDisplayStyle),
      "DockedTopBottomTabStyle", Localization.LocalizeString("Docked top/bottom", 4701/* T: Docked top/bottom */),
      Localization.LocalizeString("Display style for tabs docked at top or bottom", 4702), /* T: Display style for tabs docked at top or bottom */
      TranslateTabDisplayStyle,
      Localization.LocalizeString("Tab Display Style", 4703), /* T: Tab Display Style */ 
      readOnly, FlagType.Anyone);

    PrivateDockedSideTabStyle = new ToolbarEnumSetting("ImageOnly", typeof(TabDisplayStyle),
      "DockedSideTabStyle", Localization.LocalizeString("Docked side", 4704/* T: Docked side */),
      Localization.LocalizeString("Display style for tabs docked on the side", 4705), /* T: Display style for tabs docked on the side */
      TranslateTabDisplayStyle,
      Localization.LocalizeString("Tab Display Style", 4706), /* T: Tab Display Style */ 
      readOnly, FlagType.Anyone);

    // Every child change is forwarded through one handler so listeners subscribe once to the
    // group; a setting not wired here changes silently.
    PrivateTabIconHeight.SettingChanged += NotifyOnSettingChanged;
    PrivateTabRadius.SettingChanged += NotifyOnSettingChanged;
    PrivateTabExtraSpacing.SettingChanged += NotifyOnSettingChanged;
    PrivateMaxTabWidth.SettingChanged += NotifyOnSettingChanged;
    PrivateLockLayout.SettingChanged += NotifyOnSettingChanged;
    PrivateHideSingleTabWhenDocked.SettingChanged += NotifyOnSettingChanged;
    PrivateVertical.SettingChanged += NotifyOnSettingChanged;
    PrivateHorizontal.SettingChanged += NotifyOnSettingChanged;
    PrivateFloating.SettingChanged += NotifyOnSettingChanged;
    PrivateFloatingTabStyle.SettingChanged += NotifyOnSettingChanged;
    PrivateDockedTopBottomTabStyle.SettingChanged += NotifyOnSettingChanged;
    PrivateDockedSideTabStyle.SettingChanged += NotifyOnSettingChanged;
  }
  
  /// <summary>
  /// Turns a stored enum name into display text. Strings that do not parse, or members with no
  /// case, come back unchanged.
  /// </summary>
  public static string TranslateTabDisplayStyle(string arg)
  {
    if (!Enum.TryParse<TabDisplayStyle>(arg, out var result)) return arg;

    return result switch
    {
      TabDisplayStyle.ImageOnly => Localization.LocalizeString("Image only", 4726 /* T: Image only */),

      TabDisplayStyle.TextOnly => Localization.LocalizeString("Text only", 4728 /* T: Text only */),

      TabDisplayStyle.ImageAndText => Localization.LocalizeString("Image and text", 4780/* T: Image and text */),

      _ => arg,
    };
  }

  /// <summary>
  /// Same fallback as the display style translator: unknown text passes through unchanged.
  /// </summary>
  public static string TranslateTabOrientation(string arg)
  {
    if (!Enum.TryParse<ToolbarTabOrientation>(arg, out var result)) return arg;

    return result switch
    {
      ToolbarTabOrientation.Top => Localization.LocalizeString("Top", 5010 /* T: Top */),
      ToolbarTabOrientation.Bottom => Localization.LocalizeString("Bottom", 5011 /* T: Bottom */),
      ToolbarTabOrientation.Left => Localization.LocalizeString("Left", 5012 /* T: Left */),
      ToolbarTabOrientation.Right => Localization.LocalizeString("Right", 5013 /* T: Right */),
      ToolbarTabOrientation.Inside => Localization.LocalizeString("Inside", 5014 /* T: Inside */),
      ToolbarTabOrientation.Outside => Localization.LocalizeString("Outside", 5015 /* T: Outside */),

      _ => arg,
    };
  }

  /// <summary>
  /// Passes the original child setting as sender, not this group.
  /// </summary>
  void NotifyOnSettingChanged(object sender, string name)
  {
    SettingChanged?.Invoke(sender, name);
  }

}
