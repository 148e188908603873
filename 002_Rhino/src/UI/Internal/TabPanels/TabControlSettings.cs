/*
 * Builds toolbar settings objects whose tab values are stored in TabPanelSettings rather than in
 * the setting objects themselves. OldToolbarSettings creates one group per category, passing the
 * same readOnly flag to each, and forwards every group's SettingChanged event to the static
 * ToolbarSettings.NotifyOnSettingChanged. OldToolbarTabSettings wraps six individual bool, int and
 * enum settings whose getters and setters are redirected to TabPanelSettings, and relays their
 * change events through its own event. A change therefore travels from a single setting to the tab
 * group, then to OldToolbarSettings, then to the static notifier. Radius, spacing, width and
 * orientation values are plain auto-properties that raise no events.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Rhino.UI.Internal.TabPanels
{
  internal class OldToolbarSettings : IToolbarSettings
  {

    #region IToolbarSettings
    public IToolbarTabSettings Tabs { get; }
    public ToolbarButtonSettings Buttons { get; }
    public ToolbarStyleSettings Style { get; private set; }
    public ToolbarToolTipSettings ToolTips { get; }
    public ToolbarAccessibilitySettings Accessibility { get; }
    public ToolbarWindowSettings Windows { get; }
    #endregion

    #region ctor
    /// <summary>
    /// Each group receives the same readOnly value, so one flag makes the whole settings tree
    /// read-only or writable.
    /// </summary>
    public OldToolbarSettings(bool readOnly = false)
    {
      Tabs = new OldToolbarTabSettings(readOnly);
      Buttons = new ToolbarButtonSettings(readOnly);
      Style = new ToolbarStyleSettings(readOnly);
      ToolTips = new ToolbarToolTipSettings(readOnly);
      Accessibility = new ToolbarAccessibilitySettings(readOnly);
      Windows = new ToolbarWindowSettings(readOnly);

      // Set up events for updating the setting with the new theme value
      ThemeSettings.ThemeChanged += (s, e) => Style.Update();

      // These subscriptions come after every group is constructed, so each event has a non-null
      // source to attach to.
      Tabs.SettingChanged += NotifyOnSettingChanged;
      Buttons.SettingChanged += NotifyOnSettingChanged;
      Style.SettingChanged += NotifyOnSettingChanged;
      ToolTips.SettingChanged += NotifyOnSettingChanged;
      Accessibility.SettingChanged += NotifyOnSettingChanged;
      Windows.SettingChanged += NotifyOnSettingChanged;
    }


    /// <summary>
    /// Passes sender and name on unchanged, so for tab settings the sender that reaches
    /// ToolbarSettings is the individual setting object, not the group.
    /// </summary>
    private void NotifyOnSettingChanged(object sender, string name)
    {
      ToolbarSettings.NotifyOnSettingChanged(sender, name);
    }

    #endregion
  }


  internal class OldToolbarTabSettings : IToolbarTabSettings
  {
    #region constants
    /// <summary>
    /// The int setting below uses TabHeightMinimum as both its default and its lower bound, so tab
    /// icon sizes run from 16 to 64.
    /// </summary>
    public const bool HideSingleTabWhenDockedDefaultValue = true;
    public const int TabHeightMinimum = 16;
    public const int TabHeightMaximum = 64;
    #endregion

    #region IToolbarSetting
    public string Name { get; }
    public string Description { get; }
    public string Group { get; }
    public string Pairing { get; }
    public FlagType FeatureFlag { get; }
    public bool ReadOnly { get; }
    public event EventHandler<string> SettingChanged;

    public Func<int> OverridenGetter { get; set; }
    public Action<int> OverridenSetter { get; set; }
    #endregion

    #region IToolbarTabSettings

    public bool LockLayout
    {
      get => PrivateLockLayout.Get();
      set => PrivateLockLayout.Set(value);
    }

    public bool HideSingleTabWhenDocked
    {
      get => PrivateHideSingleTabWhenDocked.Get();
      set => PrivateHideSingleTabWhenDocked.Set(value);
    }

    /// <summary>
    /// Plain auto-properties like this one are not backed by a setting object, so changing them
    /// raises no SettingChanged and ignores ReadOnly.
    /// </summary>
    public int TabRadius { get; set; } = 6;
    public int TabExtraSpacing { get; set; } = 8;

    public int MaxTabWidth { get; set; } = 240;
    public ToolbarTabOrientation Vertical { get; set; } = ToolbarTabOrientation.Outside;
    public ToolbarTabOrientation Horizontal { get; set; } = ToolbarTabOrientation.Top;
    public ToolbarTabOrientation Floating { get; set; } = ToolbarTabOrientation.Top;

    /// <summary>
    /// Derived on each read, for example an icon size of 16 plus the radius of 6 gives 22, and the
    /// maximum 64 gives 70.
    /// </summary>
    public int TabHeight => TabIconSize + TabRadius;
    public int TabIconSize
    {
      get => PrivateTabIconSize.Get();
      set => PrivateTabIconSize.Set(value);
    }

    public TabDisplayStyle FloatingTabStyle
    {
      // The enum setting works with names as strings, and Get converts the stored name back to a
      // TabDisplayStyle.
      get => PrivateFloatingTabStyle.Get<TabDisplayStyle>();
      set => PrivateFloatingTabStyle.Set(value);
    }

    public TabDisplayStyle DockedTopBottomTabStyle
    {
      get => PrivateDockedTopBottomTabStyle.Get<TabDisplayStyle>();
      set => PrivateDockedTopBottomTabStyle.Set(value);
    }

    public TabDisplayStyle DockedSideTabStyle
    {
      get => PrivateDockedSideTabStyle.Get<TabDisplayStyle>();
      set => PrivateDockedSideTabStyle.Set(value);
    }


    #endregion

    #region Private Properties
    private ToolbarBoolSetting PrivateLockLayout { get; }
    private ToolbarBoolSetting PrivateHideSingleTabWhenDocked { get; }
    private ToolbarIntSetting PrivateTabIconSize { get; }
    private ToolbarEnumSetting PrivateFloatingTabStyle { get; }
    private ToolbarEnumSetting PrivateDockedTopBottomTabStyle { get; }
    private ToolbarEnumSetting PrivateDockedSideTabStyle { get; }

    #endregion

    #region ctor
    public OldToolbarTabSettings(bool readOnly)
    {
      Name = Localization.LocalizeString("Tabs", 4905);
      Description = Localization.LocalizeString("Settings for Tab size, style and appearance", 4906);

      Group = string.Empty;
      Pairing = string.Empty;
      FeatureFlag = FlagType.Anyone;
      ReadOnly = readOnly;

      // The default false and the key are given here, but the overridden getter and setter make
      // TabPanelSettings.LockDockedWindows the actual place the value is read from and written to.
      PrivateLockLayout = new ToolbarBoolSetting(
        false,
        "LockDockedWindows",
        Localization.LocalizeString("Lock docked containers", 4683),
        Localization.LocalizeString("Prevents the layout from being modified", 4908),
        Localization.LocalizeString("Locking", 4909),
        readOnly,
        FlagType.Anyone,
        true) {
        OverridenGetter = () => TabPanelSettings.LockDockedWindows,
        OverridenSetter = (val) => TabPanelSettings.LockDockedWindows = val
      };

      PrivateHideSingleTabWhenDocked = new ToolbarBoolSetting(
        HideSingleTabWhenDockedDefaultValue,
        "HideSingleToolBarTab",
        Localization.LocalizeString("Hide single tab when docked", 4910),
        Localization.LocalizeString("When true and a panel is docked, no tab is shown", 4911),
        Localization.LocalizeString("Locking", 4912),
        readOnly,
        FlagType.Anyone,
        false) {
        OverridenGetter = () => TabPanelSettings.HideSingleToolBarTab,
        OverridenSetter = (val) => TabPanelSettings.HideSingleToolBarTab = val
      };

      // Arguments are default, minimum and maximum, in that order, followed by the key; reads and
      // writes go through TabPanelSettings.TabIconSize.
      PrivateTabIconSize = new ToolbarIntSetting(
        TabHeightMinimum,
        TabHeightMinimum,
        TabHeightMaximum,
        "TabIconSize",
        Localization.LocalizeString("Tab icon height", 4913),
        Localization.LocalizeString("Sets the Tab Icon Height", 4914),
        Localization.LocalizeString("Size", 4915),
        readOnly) {
        OverridenGetter = () => TabPanelSettings.TabIconSize,
        OverridenSetter = (val) => TabPanelSettings.TabIconSize = val
      };

      // The getter casts the stored TabControlDisplayStyle to TabDisplayStyle by numeric value and
      // returns its name, and the setter casts back the other way, so the two enums must keep
      // matching numeric values.
      PrivateFloatingTabStyle = new ToolbarEnumSetting(
        "ImageAndText",
        typeof(TabDisplayStyle),
        "FloatingDisplayStyle",
        Localization.LocalizeString("Floating", 4916),
        Localization.LocalizeString("Display style for floating tabs", 4917),
        ToolbarTabSettings.TranslateTabDisplayStyle,
        Localization.LocalizeString("Tab Display Style", 4918),
        readOnly) {
        OverridenGetter = () => ((TabDisplayStyle) TabPanelSettings.FloatingDisplayStyle).ToString(),
        OverridenSetter = (val) => {
          // A name that does not parse as a TabDisplayStyle falls back to Bitmap, for example
          // "Garbage" stores Bitmap; Enum.TryParse also accepts numeric strings such as "1", which
          // are cast by value.
          var tabDisplayStyle = Enum.TryParse<TabDisplayStyle>(val, out var enumVal) ? (TabControlDisplayStyle)enumVal : TabControlDisplayStyle.Bitmap;
          TabPanelSettings.FloatingDisplayStyle = tabDisplayStyle;
        }
      };

      PrivateDockedTopBottomTabStyle = new ToolbarEnumSetting(
        "TextOnly",
        typeof(TabDisplayStyle),
        "HorizontalDisplayStyle",
        Localization.LocalizeString("Docked top/bottom", 4919),
        Localization.LocalizeString("Display style for tabs docked at top or bottom", 4920),
        ToolbarTabSettings.TranslateTabDisplayStyle,
        Localization.LocalizeString("Tab Display Style", 4921),
        readOnly) {
         OverridenGetter = () => ((TabDisplayStyle) TabPanelSettings.HorizontalDisplayStyle).ToString(),
        OverridenSetter = (val) => {
          // Unlike the floating and side settings, an unparsable value here falls back to Text
          // rather than Bitmap.
          var tabDisplayStyle = Enum.TryParse<TabDisplayStyle>(val, out var enumVal) ? (TabControlDisplayStyle)enumVal : TabControlDisplayStyle.Text;
          TabPanelSettings.HorizontalDisplayStyle = tabDisplayStyle;
        }
      };

      PrivateDockedSideTabStyle = new ToolbarEnumSetting(
        "ImageOnly",
        typeof(TabDisplayStyle),
        "VerticalDisplayStyle",
        Localization.LocalizeString("Docked side", 4922),
        Localization.LocalizeString("Display style for tabs docked on the side", 4923),
        ToolbarTabSettings.TranslateTabDisplayStyle,
        Localization.LocalizeString("Tab Display Style", 4924),
        readOnly) {
          OverridenGetter = () => ((TabDisplayStyle) TabPanelSettings.VerticalDisplayStyle).ToString(),
        OverridenSetter = (val) => {
          // Same parsing as the floating style: a valid name is cast by numeric value, and
          // anything else stores Bitmap in VerticalDisplayStyle.
          var tabDisplayStyle = Enum.TryParse<TabDisplayStyle>(val, out var enumVal) ? (TabControlDisplayStyle)enumVal : TabControlDisplayStyle.Bitmap;
          TabPanelSettings.VerticalDisplayStyle = tabDisplayStyle;
        }
      };


      //Hook events
      PrivateLockLayout.SettingChanged += NotifyOnSettingChanged;
      // All six backing settings share one relay, so subscribers to this group hear about every
      // one of them through a single event.
      PrivateHideSingleTabWhenDocked.SettingChanged += NotifyOnSettingChanged;
      PrivateTabIconSize.SettingChanged += NotifyOnSettingChanged;
      PrivateFloatingTabStyle.SettingChanged += NotifyOnSettingChanged;
      PrivateDockedTopBottomTabStyle.SettingChanged += NotifyOnSettingChanged;
      PrivateDockedSideTabStyle.SettingChanged += NotifyOnSettingChanged;
    }

    /// <summary>
    /// Raises the group's event with the original sender and setting name, so listeners can tell
    /// which individual setting changed; with no subscribers the null-conditional makes this a
    /// no-op.
    /// </summary>
    private void NotifyOnSettingChanged(object sender, string name)
    {
      SettingChanged?.Invoke(sender, name);
    }

    #endregion
  }
}
