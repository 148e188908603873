/*
 * Caches the command prompt's colors and fonts, reading them from the appearance settings on first
 * access. Every cached value is cleared when app settings change or are saved, and then
 * CommandThemeChanged is raised so listeners can read them again. A font that cannot be created
 * falls back to the platform's normal or small Eto font.
 */
using System;
using Eto.Drawing;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  public static class CommandTheme
  {
    private static Eto.Drawing.Font _lastFont;
    private static Eto.Drawing.Font _lastBoldFont;
    private static Color? _lastBackgroundColor;
    private static Color? _lastTextColor;
    private static Color? _lastHoverTextColor;

    /// <summary>
    /// The ??= stores the converted color, so settings are read only once until the change handler
    /// clears the cache.
    /// </summary>
    public static Color CommandBackgroundColor => _lastBackgroundColor ??= AppearanceSettings.CommandPromptBackgroundColor.ToEto();
    public static Color CommandTextColor => _lastTextColor ??= AppearanceSettings.CommandPromptTextColor.ToEto();
    public static Color CommandHoverTextColor => _lastHoverTextColor ??= AppearanceSettings.CommandPromptHypertextColor.ToEto();

    public static event EventHandler CommandThemeChanged;

	/// <summary>
	/// Runs once before the first member access; the -= before += keeps one subscription per event.
	/// </summary>
	static CommandTheme()
    {
      Rhino.RhinoApp.AppSettingsChanged -= RhinoApp_AppSettingsChanged;
      Rhino.RhinoApp.AppSettingsChanged += RhinoApp_AppSettingsChanged;

      RhinoApp.SettingsSaved -= RhinoApp_AppSettingsChanged;
      RhinoApp.SettingsSaved += RhinoApp_AppSettingsChanged;
    }

    private static void RhinoApp_AppSettingsChanged(object sender, EventArgs e)
    {
      _lastBackgroundColor = null;
      _lastTextColor = null;
      _lastHoverTextColor = null;
      _lastFont = null;
      _lastBoldFont = null;

      // The sender is null because the class is static.
      CommandThemeChanged?.Invoke(null, EventArgs.Empty);
    }

    public static Eto.Drawing.Font CommandFont
    {
      get
      {
        if (_lastFont != null)
          return _lastFont;
        var currentState = AppearanceSettings.GetCurrentState();
        var name = currentState.CommandPromptFontName;
        var size = AppearanceSettings.CommandPromptFontSize;
        // Windows falls back to the normal Eto font and other platforms to the small one.
        return _lastFont = TryGetFont(name, size, FontStyle.None) ?? (Rhino.Runtime.HostUtils.RunningOnWindows ? Resources.EtoFonts.NormalFont : Resources.EtoFonts.SmallFont);
      }
    }

    public static Eto.Drawing.Font BoldCommandFont
    {
      get
      {
        if (_lastBoldFont is not null)
          return _lastBoldFont;
        var currentState = AppearanceSettings.GetCurrentState();
        var name = currentState.CommandPromptFontName;
        var size = AppearanceSettings.CommandPromptFontSize;
        return _lastBoldFont = TryGetFont(name, size, FontStyle.Bold) ?? (Rhino.Runtime.HostUtils.RunningOnWindows ? Resources.EtoFonts.NormalBoldFont : Resources.EtoFonts.SmallBoldFont);
      }
    }

    private static Eto.Drawing.Font TryGetFont(string fontName, float fontSize, Eto.Drawing.FontStyle style)
    {
      try
      {
        // The stored size is divided by 10, so a setting of 100 gives a font of size 10.
        return new Eto.Drawing.Font(fontName, fontSize / 10f, style);
      }
      catch
      {
        return null;
      }
    }
  }
}
