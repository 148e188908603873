/*
 * Detects changes to the active UI theme and tells listeners about them. The static constructor
 * runs one detection pass to seed the caches, subscribes that same pass to the application
 * initialized, settings changed and settings saved events, and installs GetPaintColorHook so
 * AppearanceSettings takes several paint colours from the Content and Frame zones. A pass first
 * compares every PaintColor value with its cached copy and, only if none differ, compares the
 * UI/ThemeSettings persistent settings with a stored snapshot. Any difference discards the cached
 * zones, raises ThemeChanged and asks the host to update and repaint its colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.ApplicationSettings;
using Rhino.FileIO;
using Rhino.Runtime;
using Rhino.UI.Theme;

namespace Rhino.UI
{
  /// <summary>
  /// A class for managing UI theme settings that follows the Rhino application theme.
  /// </summary>
  public static class ThemeSettings
  {
    #region Color
    /// <summary>
    /// Both zones are built lazily by the properties below and set back to null on a theme change,
    /// so the next read builds new ones.
    /// </summary>
    static FrameThemeZone _frame;
    static ContentThemeZone _content;
    /// <summary>
    /// Used to theme content. 
    /// </summary>
    public static ContentThemeZone Content => _content ?? (_content = new ContentThemeZone("Content"));
    /// <summary>
    /// Used to theme the tool frame and other navigational UI,
    /// including status bar, Command-line, and other panels. 
    /// </summary>
    public static FrameThemeZone Frame => _frame ?? (_frame = new FrameThemeZone("Frame"));
    
    /// <summary>
    /// Invoked when the active theme changes.
    /// </summary>
    public static EventHandler ThemeChanged;
    
    #endregion

    
    #region Member
    /// <summary>
    /// Colour last read for each PaintColor value, used to tell whether a later pass sees a
    /// different colour.
    /// </summary>
    static Dictionary<PaintColor, System.Drawing.Color> s_paintColors = new Dictionary<PaintColor, System.Drawing.Color>();
    /// <summary>
    /// Key/value copy of the theme settings from the last pass that found them changed.
    /// </summary>
    static Dictionary<string, string> s_themeSettings = new Dictionary<string, string>();
    
    static PersistentSettings s_settings;
    #endregion
    
    
    #region Constructor
    static ThemeSettings()
    {
      OnDetectThemeChange(null, EventArgs.Empty);
      RhinoApp.Initialized += OnDetectThemeChange;
      RhinoApp.AppSettingsChanged += OnDetectThemeChange;
      RhinoApp.SettingsSaved += OnDetectThemeChange;
      
      AppearanceSettings.GetPaintColorHook = GetPaintColorHook;
    }
    #endregion
    
    
    #region Methods
    internal static System.Drawing.Color? GetPaintColorHook(PaintColor paintColor)
    {
      // Several values share one zone colour: HotEnd, HotBorder and their MouseOverControl twins
      // all give Content.HighlightHover, and any value without a case gives null.
      switch (paintColor)
      {
      case PaintColor.TextEnabled:
        return Content.Text.Enabled.ToSystemDrawing();
      case PaintColor.TextDisabled:
        return Content.Text.Disabled.ToSystemDrawing();
      case PaintColor.Base:
        return Content.Entry.Enabled.Background.ToSystemDrawing();
      case PaintColor.FrameBackground:
        return Frame.Background.ToSystemDrawing();
      case PaintColor.PanelBackground:
        return Content.Background.ToSystemDrawing();
      case PaintColor.NormalStart:
        return Frame.Background.ToSystemDrawing();
      case PaintColor.NormalEnd:
        return Content.Background.ToSystemDrawing();
      case PaintColor.NormalBorder:
        return Frame.Edge.ToSystemDrawing();
      case PaintColor.HotStart:
      case PaintColor.MouseOverControlStart:
        return Content.Button.EnabledPressed.Background.ToSystemDrawing();
      case PaintColor.HotEnd:
      case PaintColor.MouseOverControlEnd:
        return Content.HighlightHover.ToSystemDrawing();
      case PaintColor.HotBorder:
      case PaintColor.MouseOverControlBorder:
        return Content.HighlightHover.ToSystemDrawing();
      case PaintColor.PressedStart:
        return Frame.Button.Checked.Background.ToSystemDrawing();
      case PaintColor.PressedEnd:
        return Frame.Highlight.ToSystemDrawing();
      case PaintColor.PressedBorder:
        return Content.Button.EnabledPressed.Border.ToSystemDrawing();
      case PaintColor.Edge:
        return Content.Highlight.ToSystemDrawing();
      default:
        return null;
      }
    }
    internal static void UpdateUiIfColorChanged()
    {
      OnDetectThemeChange(null, EventArgs.Empty);
    }
    
    static void OnDetectThemeChange(object sender, EventArgs e)
    {
      // Passes are skipped while the application shuts down, leaving the caches as they were.
      if (RhinoApp.IsClosing || RhinoApp.IsExiting)
        return;
      
      bool hasChanged = false;
      
      var colorValues = Enum.GetValues(typeof(PaintColor)).Cast<PaintColor>();
      foreach (var c in colorValues)
      {
        var paintColor = AppearanceSettings.GetPaintColor(c);
        bool changed = false;
        
        // A colour counts as changed only when an earlier value was cached, so the first pass can
        // never flag colours; it only fills the cache.
        if (s_paintColors.TryGetValue(c, out var previousPaintColor))
          changed = previousPaintColor != paintColor;
        s_paintColors[c] = paintColor;
        
        hasChanged |= changed;
      }
      
      // Settings are compared only when no colour changed, and the snapshot is replaced only in
      // this branch. Example: one extra key, or one key whose value differs from the snapshot,
      // sets hasChanged.
      if (!hasChanged)
      {
        var newSettings = Settings;
        var newKeys = newSettings.Keys.ToList();
        var lastKeys = s_themeSettings;
        hasChanged = lastKeys.Count != newKeys.Count;
        
        if (!hasChanged)
        {
          for (int i = 0; i < newKeys.Count; i++)
          {
            var newKey = newKeys[i];
            if (!lastKeys.TryGetValue(newKey, out var lastValue))
            {
              hasChanged = true;
              break;
            }
            
            var newValue = newSettings[newKey];
            if (!Equals(lastValue, newValue))
            {
              hasChanged = true;
              break;
            }
          }
        }
        if (hasChanged)
        {
          s_themeSettings = newKeys.ToDictionary(r => r, r => newSettings[r]);
        }
      }
      
      
      if (hasChanged)
      {
        // Clearing the zones before raising ThemeChanged means handlers that read Content or Frame
        // get zones built after the change.
        _content = null;
        _frame = null;
        ThemeChanged?.Invoke(null, EventArgs.Empty);
        
        // The arguments object is disposed once the named host callback returns.
        using (var args = new NamedParametersEventArgs())
        {
          args.Set("repaint", true);
          HostUtils.ExecuteNamedCallback("CRhColors::UpdateFromAppSettings", args);
        }
      }
    }

    internal static PersistentSettings Settings
    {
      get
      {
        // If the application settings are not available the result is null and nothing is cached,
        // so the next read tries again.
        var settings = s_settings;
        if (settings is null)
        {
          settings = PersistentSettings.RhinoAppSettings
            ?.AddChild("UI")
            ?.AddChild ("ThemeSettings");
          s_settings = settings;
        }
        return settings;
      }
    }

    internal static EventHandler DarkModeChanged;
    internal static void OnDarkModeChanged()
    {
      // Defaults are restored before detection so the pass compares the restored colours;
      // DarkModeChanged follows after any ThemeChanged that pass raises.
      DefaultColors.RestoreDefaultColors();
      UpdateUiIfColorChanged();
      DarkModeChanged?.Invoke(null, EventArgs.Empty);
    }
    #endregion
  }
}
