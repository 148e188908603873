using Eto.Drawing;
using Rhino.DocObjects;
using System;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Static settings for the panels, tabs and toolbar containers.
  /// </summary>
  internal static class TabPanelSettings
  {
    /// <summary>
    /// Restores the container settings to defaults.
    /// </summary>
    internal static void RestoreContainerDefaults()
    {
      // Resets only the tab display, icon size, docked window lock and single-tab settings;
      // toolbar image sizes, cascade and auto-hide values are left as they are.
      FloatingDisplayStyle = DefaultFloatingDisplayStyle;
      HorizontalDisplayStyle = DefaultHorizontalDisplayStyle;
      VerticalDisplayStyle = DefaultVerticalDisplayStyle;
      TabIconSize = DefaultTabIconSize;
      LockDockedWindows = DefaultLockDockedWindows;
      HideSingleToolBarTab = DefaultHideSingleToolBarTab;
    }

    /// <summary>
    /// Restores the toolbar settings to defaults.
    /// </summary>
    internal static void RestoreToolBarDefaults(RhinoDoc doc)
    {
      // The image size setters raise change events only when the clamped value differs from the
      // cached one, so resetting an unchanged size notifies nobody.
      ToolBarImageSize = DefaultToolBarImageSize;
      PopUpToolBarImageSize = DefaultPopUpToolBarImageSize;
      CascadeDelay = DefaultCascadeDelay;
      CascadeAsMenu = DefaultCascadeAsMenu;
      MaxMruItems = DefaultMaxMruItems;
      AutoHideMargin = DefaultAutoHideMargin;
      // A null document maps to serial number 0, so the side bar is still shown even with no
      // document open.
      TabPanelCollection.ShowSideBar(doc?.RuntimeSerialNumber ?? 0, true);
    }

    /// <summary>
    /// Sets all settings to their default values.
    /// </summary>
    internal static void SetToDefaults(RhinoDoc doc)
    {
      FloatingDisplayStyle = DefaultFloatingDisplayStyle;
      HorizontalDisplayStyle = DefaultHorizontalDisplayStyle;
      VerticalDisplayStyle = DefaultVerticalDisplayStyle;
      TabIconSize = DefaultTabIconSize;
      LockDockedWindows = DefaultLockDockedWindows;
      HideSingleToolBarTab = DefaultHideSingleToolBarTab;
      CascadeDelay = DefaultCascadeDelay;
      CascadeAsMenu = DefaultCascadeAsMenu;
      ToolBarImageSize = DefaultToolBarImageSize;
      PopUpToolBarImageSize = DefaultPopUpToolBarImageSize;
      PopUpToolBarImagePadding = DefaultPopUpToolBarImagePadding;
      MaxMruItems = DefaultMaxMruItems;
      AutoHideMargin = DefaultAutoHideMargin;
      AutoHideKeyboardTimeout = DefaultAutoHideKeyboardTimeout;
      AutoHideKeyboardDismissTimeout = DefaultAutoHideKeyboardDismissTimeout;
      AutoHideHoldOnFocus = DefaultAutoHideHoldOnFocus;
      ForceVerticalToTop = DefaultForceVerticalToTop;
      ForceVerticalToTopOnLeft = DefaultForceVerticalToTopOnLeft;

      // The side bar is shown before the cascade triangle alpha is reset, so handlers reacting to
      // the side bar still see the old alpha.
      TabPanelCollection.ShowSideBar(doc?.RuntimeSerialNumber ?? 0, true);
      CascadeTriangleAlpha = DefaultCascadeTriangleAlpha;
    }

    /// <summary>
    /// Gets the settings key for AppSettings.
    /// </summary>
    internal static string SettingsKey => "TabPanels";

    /// <summary>
    /// Gets the settings for AppSettings.
    /// </summary>
    internal static PersistentSettings Settings => PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild(SettingsKey);

    /// <summary>
    /// Gets the default value of the upper threshold between &quot;visible&quot; and &quot;invisible&quot; in an auto-hide TabPanel.
    /// </summary>
    public static int DefaultAutoHideMargin => 40;

    /// <summary>
    /// Gets or sets the upper threshold between &quot;visible&quot; and &quot;invisible&quot; in an auto-hide TabPanel.
    /// </summary>
    public static int AutoHideMargin
    {
      // Negative stored or assigned values become 0, so the margin is never negative.
      get { return Math.Max(0, Settings.GetInteger(nameof(AutoHideMargin), DefaultAutoHideMargin)); }
      set { Settings.SetInteger(nameof(AutoHideMargin), Math.Max(0, value)); }
    }

    /// <summary>
    /// Gets the default value of the keyboard timeout value for auto-hide.
    /// </summary>
    public static int DefaultAutoHideKeyboardTimeout => 4;
    /// <summary>
    /// Gets or sets the keyboard timeout for auto-hide.
    /// </summary>
    public static int AutoHideKeyboardTimeout
    {
      // Negative values read from or written to settings become 0.
      get { return Math.Max(0, Settings.GetInteger(nameof(AutoHideKeyboardTimeout), DefaultAutoHideKeyboardTimeout)); }
      set { Settings.SetInteger(nameof(AutoHideKeyboardTimeout), Math.Max(0, value)); }
    }

    /// <summary>
    /// Gets the default value of the keyboard dismiss timeout value for auto-hide.
    /// </summary>
    public static double DefaultAutoHideKeyboardDismissTimeout => 1.0;
    /// <summary>
    /// Gets or sets the keyboard dismiss timeout for auto-hide.
    /// </summary>
    public static double AutoHideKeyboardDismissTimeout
    {
      // Negative values are stored and returned as 0.0, so the dismiss timeout is never negative.
      get { return Math.Max(0, Settings.GetDouble(nameof(AutoHideKeyboardDismissTimeout), DefaultAutoHideKeyboardDismissTimeout)); }
      set { Settings.SetDouble(nameof(AutoHideKeyboardDismissTimeout), Math.Max(0, value)); }
    }

    /// <summary>
    /// Gets the default value for keeping the auto-hide docked windows visible when they have focus.
    /// </summary>
    public static bool DefaultAutoHideHoldOnFocus => true;
    /// <summary>
    /// Gets or sets the value for keeping the auto-hide docked windows visible when they have focus.
    /// </summary>
    public static bool AutoHideHoldOnFocus
    {
      get { return Settings.GetBool(nameof(AutoHideHoldOnFocus), DefaultAutoHideHoldOnFocus); }
      set { Settings.SetBool(nameof(AutoHideHoldOnFocus), value); }
    }


    /// <summary>
    /// Both reading and writing clamp to MinMruItemsValue..MaxMruItemsValue (1..50); storing 0
    /// keeps 1 and storing 200 keeps 50.
    /// </summary>
    public static int MaxMruItems
    {
      get { return Math.Min(MaxMruItemsValue, Math.Max(MinMruItemsValue, Settings.GetInteger(nameof(MaxMruItems), DefaultMaxMruItems))); }
      set { Settings.SetInteger(nameof(MaxMruItems), Math.Min(MaxMruItemsValue, Math.Max(MinMruItemsValue, value))); }
    }

    /// <summary>
    /// Defaults to false when the setting has never been written.
    /// </summary>
    public static bool UseIconsInStatusBar
    {
      get { return Settings.GetBool(nameof(UseIconsInStatusBar), false); }
      set { Settings.SetBool(nameof(UseIconsInStatusBar), value); }
    }

    /// <summary>
    /// Gets the minimum number of MRU (most recently used) items to store, anything lower then this is not acceptable.
    /// </summary>
    public static int MinMruItemsValue => 1;

    /// <summary>
    /// Gets the maximum number of MRU (most recently used) items to store, anything higher then this is not acceptable.
    /// </summary>
    public static int MaxMruItemsValue => 50;

    /// <summary>
    /// Gets the default value for the maximum number of MRU (most recently used) items to store and restore.
    /// </summary>
    public static int DefaultMaxMruItems => 10;

    /// <summary>
    /// Gets the default value for the display style of the floating window.
    /// </summary>
    public static TabControlDisplayStyle DefaultFloatingDisplayStyle => TabControlDisplayStyle.BitmapAndText;

    /// <summary>
    /// Gets or sets the display style of the floating tabs.
    /// </summary>
    public static TabControlDisplayStyle FloatingDisplayStyle
    {
      // GetDisplayStyle and SetDisplayStyle take their key from the caller member name, so the
      // setting is stored under "FloatingDisplayStyle"; renaming this property orphans values
      // already saved.
      get { return GetDisplayStyle(DefaultFloatingDisplayStyle); }
      set { SetDisplayStyle(DefaultFloatingDisplayStyle, value); }
    }

    /// <summary>
    /// Gets the default value for the display style of a horizontal tab panel.
    /// </summary>
    public static TabControlDisplayStyle DefaultHorizontalDisplayStyle => TabControlDisplayStyle.Text;

    /// <summary>
    /// Gets or sets the display style of tab panels in a horizontal orientation.
    /// </summary>
    public static TabControlDisplayStyle HorizontalDisplayStyle
    {
      // Stored under the key "HorizontalDisplayStyle", taken from the property name.
      get { return GetDisplayStyle(DefaultHorizontalDisplayStyle); }
      set { SetDisplayStyle(DefaultHorizontalDisplayStyle, value); }
    }

    /// <summary>
    /// Gets the default value for the display style of a vertical tab panel.
    /// </summary>
    public static TabControlDisplayStyle DefaultVerticalDisplayStyle => TabControlDisplayStyle.Bitmap;

    /// <summary>
    /// Gets or sets the display style of tab panels in a vertical orientation.
    /// </summary>
    public static TabControlDisplayStyle VerticalDisplayStyle
    {
      // Stored under the key "VerticalDisplayStyle", taken from the property name.
      get { return GetDisplayStyle(DefaultVerticalDisplayStyle); }
      set { SetDisplayStyle(DefaultVerticalDisplayStyle, value); }
    }

    /// <summary>
    /// Gets the tab control display style from settings for the specified key.
    /// </summary>
    /// <param name="defaultValue">The value to use if there is nothing in the persistent settings.</param>
    /// <param name="key">An optional key for the setting. When not needed the caller member name will be used instead.</param>
    /// <returns>A previously stored key or the default value as a fallback.</returns>
    static private TabControlDisplayStyle GetDisplayStyle(TabControlDisplayStyle defaultValue, [CallerMemberName]string key = null)
    {
      // Falls back to the default when the settings node is null or GetEnumValue gives null.
      return Settings?.GetEnumValue(key, defaultValue) ?? defaultValue;
    }

    /// <summary>
    /// Sets the tab control display style to settings for the specified key.
    /// </summary>
    /// <param name="defaultValue">The value to compare to and use in the process of resetting it to default if the value is deleted or not written.</param>
    /// <param name="value">The value to store for the key.</param>
    /// <param name="key">The key for the settings. When not needed the caller member name is used instead if not provided.</param>
    static private void SetDisplayStyle(TabControlDisplayStyle defaultValue, TabControlDisplayStyle value, [CallerMemberName]string key = null)
    {
      var settings = Settings;
      // Nothing is written and no event is raised when the value already equals the effective
      // stored or default value.
      if (settings != null && GetDisplayStyle(defaultValue, key) != value)
      {
        // The old entry is deleted before the enum value is written again under the same key.
        settings.DeleteItem(key);
        settings.SetEnumValue(key, value);
        // Runs only after a real change, so listeners are not notified for no-op assignments.
        OnDisplayStyleChanged(settings);
      }
    }

    private static void OnDisplayStyleChanged(PersistentSettings settings)
    {
      DisplayStyleChanged?.Invoke(settings, EventArgs.Empty);
    }

    /// <summary>
    /// Occurs when a display style is changed.
    /// </summary>
    public static event EventHandler DisplayStyleChanged;

    /// <summary>
    /// Raises the DisplayStyleChanged event.
    /// </summary>
    public static void RaiseDisplayStyleChanged()
    {
      // Lets callers send a refresh without changing a style; the sender is the settings node.
      DisplayStyleChanged?.Invoke(Settings, EventArgs.Empty);
    }

    // Advanced settings regarding tabs
    public static bool DefaultForceVerticalToTopOnLeft = true;
    /// <summary>
    /// A change raises DisplayStyleChanged, the same event the display styles use, so listeners
    /// redraw for any of them.
    /// </summary>
    public static bool ForceVerticalToTopOnLeft
    {
      get { return Settings.GetBool(nameof(ForceVerticalToTopOnLeft), DefaultForceVerticalToTopOnLeft); }
      set
      {
        var settings = Settings;
        // Reads back the effective value first, so setting the current value neither writes nor
        // notifies.
        if (settings != null && value != ForceVerticalToTopOnLeft)
        {
          settings.SetBool(nameof(ForceVerticalToTopOnLeft), value);
          OnDisplayStyleChanged(settings);
        }
      }
    }
    public static bool DefaultForceVerticalToTop = false;
    public static bool ForceVerticalToTop
    {
      get { return Settings.GetBool(nameof(ForceVerticalToTop), DefaultForceVerticalToTop); }
      set
      {
        var settings = Settings;
        // Only a differing value is written and announced.
        if (settings != null && value != ForceVerticalToTop)
        {
          settings.SetBool(nameof(ForceVerticalToTop), value);
          OnDisplayStyleChanged(settings);
        }
      }
    }

    /// <summary>
    /// Clears the last restored window layout in the settings.
    /// </summary>
    internal static void ResetLastRestoredWindowLayout()
    {
      // An empty string is written before null; the second write leaves the entry null.
      Settings.SetString(nameof(LastRestoredWindowLayout), "");
      Settings.SetString(nameof(LastRestoredWindowLayout), null);
    }

    /// <summary>
    /// Gets or sets the window layout from the last restored time.
    /// </summary>
    public static WindowLayout LastRestoredWindowLayout
    {
      get
      {
        var layoutString = Settings.GetString(nameof(LastRestoredWindowLayout), string.Empty);
        // The stored layout key is kept out of the user-facing settings list on every read and
        // write.
        Settings.HideSettingFromUserInterface(nameof(LastRestoredWindowLayout));
        // A blank entry means no layout was recorded, so the default layout is returned.
        if (string.IsNullOrWhiteSpace(layoutString))
          return WindowLayouts.Default;
        Guid g;
        // Editable layouts are stored by Guid, read-only ones by resource name; anything that
        // isn't a Guid is looked up as a resource id.
        if (Guid.TryParse(layoutString, out g))
          return WindowLayouts.FromId(g);
        return WindowLayouts.FromResourceId(layoutString);
      }
      set
      {
        string asString;
        // Null, read-only and editable layouts give null, ResourceName and Id text respectively; a
        // blank result is stored as null.
        if(value == null)
          asString = null;
        else if(value.IsReadOnly)
          asString = value.ResourceName;
        else
          asString = string.Format("{0}", value.Id);

        Settings.SetString(nameof(LastRestoredWindowLayout), string.IsNullOrWhiteSpace(asString) ? null : asString);
        Settings.HideSettingFromUserInterface(nameof(LastRestoredWindowLayout));
      }
    }

    /// <summary>
    /// Gets or sets the string of the last restored layout, this is useful while certain tests will
    /// store the last restored layout name as a string (because Guids will not be usable by developers).
    /// If a WindowLayout is stored instead setting a string will fail to load.
    /// </summary>
    public static string LastRestoredWindowLayoutString
    {
      get 
      {
        // Shares the LastRestoredWindowLayout key, so this returns the raw stored text, Guid or
        // resource name; whitespace comes back as null.
        var layoutString = Settings.GetString(nameof(LastRestoredWindowLayout), string.Empty);
        Settings.HideSettingFromUserInterface(nameof(LastRestoredWindowLayout));
        if (!string.IsNullOrWhiteSpace(layoutString))
          return layoutString;
        return null;
      }
      set
      {
        // Writes to the same key as LastRestoredWindowLayout, which then reads the text as a Guid
        // or a resource id.
        Settings.SetString(nameof(LastRestoredWindowLayout), string.IsNullOrWhiteSpace(value) ? null : value);
        Settings.HideSettingFromUserInterface(nameof(LastRestoredWindowLayout));
      }
    }



    
    /// <summary>
    /// Gets the tolerance in screen pixels to use for drag operations.
    /// </summary>
    public static float DragTollerance => 5;

    /// <summary>
    /// Determines whether or not fixed axis sizes (minWidth==maxWidth) is locked in docked windows.
    /// </summary>
    public static bool LockDockedWindows
    {
      get
      {
        // Stored under Options/Advanced, not under TabPanels, and gives the default when that node
        // is null.
        return AdvancedSettings?.GetBool(nameof(LockDockedWindows), DefaultLockDockedWindows) ?? DefaultLockDockedWindows;
      }
      set
      {
        // The event fires only on a real change, and fires even if AdvancedSettings is null and
        // nothing is written.
        if(LockDockedWindows != value)
        {
          AdvancedSettings?.SetBool(nameof(LockDockedWindows), value);
          OnLockDockedWindowsChanged?.Invoke();
        }
      }
    }

    /// <summary>
    /// Occurs when LockDockedWindows setting is changed.
    /// </summary>
    public static event Action OnLockDockedWindowsChanged;

    /// <summary>
    /// Raises the OnLockDockedWindows event.
    /// </summary>
    public static void RaiseOnLockDockedWindowsChanged()
    {
      OnLockDockedWindowsChanged?.Invoke();
    }

    /// <summary>
    /// Gets the default value for the LockDockedWindows setting.
    /// </summary>
    public static bool DefaultLockDockedWindows => false;

    /// <summary>
    /// Returns true if the warning should be displayed otherwise false.
    /// </summary>
    public static bool DisplayWarning(string key) { return PersistentSettings.RhinoAppSettings.AddChild("Warnings").GetBool(key, true); }

    /// <summary>
    /// Determines if a warning dialog will be displayed or not.
    /// </summary>
    public static void SetDisplayWarning(string key, bool value)
    {
      PersistentSettings.RhinoAppSettings.AddChild("Warnings").SetBool(key, value);
    }

    /// <summary>
    /// Kind of like adding a tab to an one item tabpanel is like overkill, so this is an setting on whether to show an tab for an single toolbar tab panel
    /// </summary>
    public static bool HideSingleToolBarTab
    {
      get
      {
        return Settings?.GetBool(nameof(HideSingleToolBarTab), DefaultHideSingleToolBarTab) ?? DefaultHideSingleToolBarTab;
      }
      set
      {
        // Compares with the effective value so unchanged assignments raise no event.
        if (HideSingleToolBarTab != value)
        {
          Settings?.SetBool(nameof(HideSingleToolBarTab), value);
          HideSingleToolBarTabChanged?.Invoke(Settings, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets teh default value of the HideSingleToolBarTab setting.
    /// </summary>
    public static bool DefaultHideSingleToolBarTab => true;

    /// <summary>
    /// Occurs when the HideSingleToolBarTab setting has changed.
    /// </summary>
    public static event EventHandler HideSingleToolBarTabChanged;

    /// <summary>
    /// Raises the HideSingleToolBarTabChanged event.
    /// </summary>
    public static void RaiseHideSingleToolBarTabChanged()
    {
      HideSingleToolBarTabChanged?.Invoke(Settings, EventArgs.Empty);
    }

    /// <summary>
    /// Kind of like adding a tab to an one item sidebar panel is like overkill, so this value is always set to true here.
    /// </summary>
    public static bool HideSingleSidebarTab => true;

    /// <summary>
    /// Gets the default setting for an auto-hide single tab on the sidebars.
    /// </summary>
    public static bool DefaultHideSingleSidebarTab => true;

    /// <summary>
    /// Gets or sets the delay time in milliseconds before switching a cascaded menu.
    /// </summary>
    public static int CascadeDelay
    {
      // Stored values outside 0..100000 are rejected in favor of the default; the setter does not
      // clamp, so the range applies only on read.
      get { return Settings?.GetInteger(nameof(CascadeDelay), DefaultCascadeDelay, 0, 100000) ?? DefaultCascadeDelay; }
      set { Settings?.SetInteger(nameof(CascadeDelay), value); }
    }

    /// <summary>
    /// Gets or sets the value that defines if the cascaded menu is attached as a menu item or represented as an colored symbol.
    /// </summary>
    public static bool CascadeAsMenu
    {
      get { return Settings?.GetBool(nameof(CascadeAsMenu), DefaultCascadeAsMenu) ?? DefaultCascadeAsMenu; }
      set { Settings?.SetBool(nameof(CascadeAsMenu), value); }
    }

    /// <summary>
    /// Gets the default value for the cascade menu delay.
    /// </summary>
    public static int DefaultCascadeDelay => 400;

    /// <summary>
    /// Gets the default value for the cascade attach as menu setting.
    /// </summary>
    public static bool DefaultCascadeAsMenu => false;

    /// <summary>
    /// Gets or sets the transparency value for the cascade triangles.
    /// </summary>
    public static float CascadeTriangleAlpha
    {
      // Both read and write clamp to 0.1..1.0; for example 0 becomes 0.1 and 2.5 becomes 1.0, so
      // the triangle is never fully transparent.
      get { return (float)Math.Max(0.1, Math.Min(1.0, Settings?.GetDouble(nameof(CascadeTriangleAlpha), DefaultCascadeTriangleAlpha) ?? DefaultCascadeTriangleAlpha)); }
      set { Settings?.SetDouble(nameof(CascadeTriangleAlpha), Math.Max(0.1F, Math.Min(1.0F, value))); }
    }

    /// <summary>
    /// Gets the default value for the cascade triangle transparency.
    /// </summary>
    public static float DefaultCascadeTriangleAlpha => 0.8f;

    /// <summary>
    /// Gets or sets the delay time for the tooltip delay in milliseconds.
    /// </summary>
    public static int ToolTipDelayInMiliSeconds
    {
      // Reads accept only 0..10000 ms; writes are stored unclamped.
      get { return Settings?.GetInteger(nameof(ToolTipDelayInMiliSeconds), DefaultToolTipDelayInMiliSeconds, 0, 10000) ?? DefaultToolTipDelayInMiliSeconds; }
      set { Settings?.SetInteger(nameof(ToolTipDelayInMiliSeconds), value); }
    }

    /// <summary>
    /// Gets the default value for the tooltip delay.
    /// </summary>
    public static int DefaultToolTipDelayInMiliSeconds => 500;

    /// <summary>
    /// Gets whether to use a radial popup for the toolbars.
    /// </summary>
    public static bool UseRadialToolBarPopUp => Settings?.GetBool(nameof(UseRadialToolBarPopUp), false) ?? false;


    #region ToolBarImageSize
    /// <summary>
    /// These fields are initialized once, when the type is first used, and reads then come from the
    /// cache; writes that bypass the setters are not seen until restart.
    /// </summary>
    static int _tabIconSize = ClampToolBarImageSizeValue(Settings.GetInteger(nameof(TabIconSize), DefaultTabIconSize, MinimumToolBarImageSize, MaximumToolBarImageSize));
    static int _toolBarImageSize = ClampToolBarImageSizeValue(Settings.GetInteger(nameof(ToolBarImageSize), DefaultToolBarImageSize, MinimumToolBarImageSize, MaximumToolBarImageSize));

    /// <summary>
    /// Gets and sets the size of the tab icon bitmaps for floating toolbars, and the tab size for toolbar tabs.
    /// </summary>
    public static int TabIconSize
    {
      get { return _tabIconSize; }
      set
      {
        var tabIconSizeValue = ClampToolBarImageSizeValue(value);
        var settings = Settings;
        // The cache and the stored value change together, and only when the clamped value differs.
        if (settings != null && tabIconSizeValue != _tabIconSize)
        {
          _tabIconSize = tabIconSizeValue;
          settings.SetInteger(nameof(TabIconSize), tabIconSizeValue);
          TabIconSizeChanged?.Invoke(settings, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets the TabIconSize as a drawing size.
    /// </summary>
    public static Size TabIconDrawingSize
    {
      get { var size = TabIconSize; return new Size(size, size); }
    }
    /// <summary>
    /// Occurs when the TabIconSize setting is changed.
    /// </summary>
    public static event EventHandler TabIconSizeChanged;

    /// <summary>
    /// Raises the TabIconSizeChanged event.
    /// </summary>
    public static void RaiseTabIconSizeChanged()
    {
      TabIconSizeChanged?.Invoke(Settings, EventArgs.Empty);
    }

    public static int GearIconSize
    {
      get
      {
        // The gear icon follows the tab icon size but never exceeds the default; 16 gives 14, and
        // 32 is capped to 16, giving 14.
        var gearSize = TabIconSize;
        if (gearSize > DefaultTabIconSize)
          gearSize = DefaultTabIconSize;
        gearSize -= 2;
        return gearSize;
      }
    }

    /// <summary>
    /// Gets and sets the size of the toolbar button bitmaps for floating toolbars.
    /// </summary>
    public static int ToolBarImageSize
    {
      get { return _toolBarImageSize; }
      set
      {
        var toolBarImageSizeValue = ClampToolBarImageSizeValue(value);
        var settings = Settings;
        if (settings != null && toolBarImageSizeValue != _toolBarImageSize)
        {
          _toolBarImageSize = toolBarImageSizeValue;
          settings.SetInteger(nameof(ToolBarImageSize), toolBarImageSizeValue);
          ToolBarImageSizeChanged?.Invoke(settings, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets the ToolBarImageSize as a drawing size.
    /// </summary>
    public static Size ToolBarImageDrawingSize
    {
      get { var size = ToolBarImageSize; return new Size(size, size); }
    }
    /// <summary>
    /// Occurs when the ToolBarImageSize setting is changed.
    /// </summary>
    public static event EventHandler ToolBarImageSizeChanged;

    /// <summary>
    /// Raises the ToolBarImageSizeChanged event.
    /// </summary>
    public static void RaiseToolBarImageSizeChanged()
    {
      ToolBarImageSizeChanged?.Invoke(Settings, EventArgs.Empty);
    }

    /// <summary>
    /// Gets or sets the toolbar image size for floating toolbar pop up items.
    /// </summary>
    public static int PopUpToolBarImageSize
    {
      // Unlike the other two image sizes this one is not cached and is read from settings every
      // time.
      get { return ClampToolBarImageSizeValue(Settings.GetInteger(nameof(PopUpToolBarImageSize), DefaultPopUpToolBarImageSize, MinimumToolBarImageSize, MaximumToolBarImageSize)); }
      set
      {
        var popupToolBarImageSizeValue = ClampToolBarImageSizeValue(value);
        var settings = Settings;
        // No change event exists for this size; the value is only written.
        if (settings != null && popupToolBarImageSizeValue != PopUpToolBarImageSize)
        {
          settings.SetInteger(nameof(PopUpToolBarImageSize), popupToolBarImageSizeValue);
        }
      }
    }

    /// <summary>
    /// Gets and sets the padding for hot tracked buttons in toolbars.
    /// </summary>
    public static Padding PopUpToolBarImagePadding
    {
      // Padding is stored as a rectangle whose LTRB fields hold Left, Top, Right, Bottom; negative
      // sides are returned as 0.
      get { return ClampPaddingValue(ToPadding(Settings.GetRectangle(nameof(PopUpToolBarImagePadding), ToSytemRect(DefaultPopUpToolBarImagePadding)))); }
      set
      {
        var toolBarImagePaddingValue = ClampPaddingValue(value);
        var settings = Settings;
        if (settings != null && toolBarImagePaddingValue != PopUpToolBarImagePadding)
        {
          settings.SetRectangle(nameof(PopUpToolBarImagePadding), ToSytemRect(toolBarImagePaddingValue));
        }
      }
    }

    static Padding ClampPaddingValue(Padding padding)
    {
      return new Padding(Math.Max(0, padding.Left), Math.Max(0, padding.Top), Math.Max(0, padding.Right), Math.Max(0, padding.Bottom));
    }

    static Padding DefaultPopUpToolBarImagePadding => new Padding(6);

    static System.Drawing.Rectangle ToSytemRect(Padding padding)
    {
      // Uses FromLTRB so the four padding sides round-trip unchanged through ToPadding's
      // Left/Top/Right/Bottom.
      return System.Drawing.Rectangle.FromLTRB(padding.Left, padding.Top, padding.Right, padding.Bottom);
    }

    static Padding ToPadding(System.Drawing.Rectangle rect)
    {
      return new Padding(rect.Left, rect.Top, rect.Right, rect.Bottom);
    }

    /// <summary>
    /// Gets the default size of the popup toolbar bitmaps.
    /// </summary>
    public static int DefaultPopUpToolBarImageSize => 32;

    /// <summary>
    /// Gets the default size of the toolbar bitmaps.
    /// </summary>
    public static int DefaultToolBarImageSize => 24;

    /// <summary>
    /// Gets the default size of the tab button bitmaps.
    /// </summary>
    public static int DefaultTabIconSize => 16;
    
    /// <summary>
    /// Gets the minimum size a ToolBarImage can be.
    /// </summary>
    public static int MinimumToolBarImageSize => 16;

    /// <summary>
    /// Gets the maximum size a ToolBarImage can be.
    /// </summary>
    public static int MaximumToolBarImageSize => 64;

    static int ClampToolBarImageSizeValue(int value)
    {
      // Limits image sizes to 16..64; for example 8 becomes 16 and 100 becomes 64.
      return Math.Max(MinimumToolBarImageSize, Math.Min(MaximumToolBarImageSize, value));
    }
    #endregion

    private static PersistentSettings AdvancedSettings => PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("Advanced");
  }
}
