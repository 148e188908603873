// Stand-in for the CAD host's appearance settings.
namespace Rhino.ApplicationSettings
{
  public static class AppearanceSettings
  {
    public static System.Drawing.Color SelectionWindowStrokeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public static System.Drawing.Color SelectionWindowCrossingStrokeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public static System.Drawing.Color SelectionWindowFillColor { get; set; } = System.Drawing.Color.FromArgb(20, 0, 0, 255);
    public static System.Drawing.Color SelectionWindowCrossingFillColor { get; set; } = System.Drawing.Color.FromArgb(20, 0, 255, 0);
    public static string DefaultFontFaceName { get; set; } = "Segoe UI";
    public static bool EchoPromptsToHistoryWindow { get; set; } = false;
    public static bool ViewportTabsVisibleAtStart { get; set; } = true;
    public static bool ShowViewportTitles { get; set; } = true;
    public static bool ShowTitleBar { get; set; } = true;
    public static bool ShowStatusBar { get; set; } = true;
    public static bool ShowFullPathInTitleBar { get; set; } = false;
    public static bool MenuVisible { get; set; } = true;
    public static int DirectionArrowIconHeadSize { get; set; } = 8;
    public static int DirectionArrowIconShaftSize { get; set; } = 20;
    public static System.Drawing.Color GridZAxisLineColor { get; set; } = System.Drawing.Color.FromArgb(75, 75, 150);
    public static System.Drawing.Color WorldCoordIconXAxisColor { get; set; } = System.Drawing.Color.FromArgb(255, 0, 0);
    public static System.Drawing.Color WorldCoordIconYAxisColor { get; set; } = System.Drawing.Color.FromArgb(0, 128, 0);
    public static System.Drawing.Color WorldCoordIconZAxisColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 255);
    public static System.Drawing.Color PageviewPaperColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public static System.Drawing.Color FrameBackgroundColor { get; set; } = System.Drawing.Color.FromArgb(210, 210, 210);
    public static System.Drawing.Color FeedbackColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public static System.Drawing.Color CurrentLayerBackgroundColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public static bool BlackWhiteSwitching { get; set; } = false;
    public static int HelpLanguageIdentifier { get; set; } = 1033;
    static readonly System.Collections.Generic.Dictionary<WidgetColor, System.Drawing.Color> g_widget_colors = new System.Collections.Generic.Dictionary<WidgetColor, System.Drawing.Color>();
    public static System.Drawing.Color DefaultWidgetColor(WidgetColor whichColor) => whichColor == WidgetColor.UAxisColor ? System.Drawing.Color.FromArgb(255, 0, 0) : whichColor == WidgetColor.VAxisColor ? System.Drawing.Color.FromArgb(0, 128, 0) : System.Drawing.Color.FromArgb(0, 0, 255);
    public static System.Drawing.Color GetWidgetColor(WidgetColor whichColor) => g_widget_colors.TryGetValue(whichColor, out var c) ? c : DefaultWidgetColor(whichColor);
    public static void SetWidgetColor(WidgetColor whichColor, System.Drawing.Color c) => g_widget_colors[whichColor] = c;
    public static CommandPromptPosition CommandPromptPosition { get; set; } = CommandPromptPosition.Top;
    public static bool ShowCrosshairs { get; set; }
    public static bool CrosshairsAlignedToScreen { get; set; }
    public static bool ShowCursorWhenCrosshairsVisible { get; set; } = true;
    public static int CrosshairScreenLength { get; set; } = 100;
    /// <summary>The state holds the settings of the same names.</summary>
    public static AppearanceSettingsState GetCurrentState()
    {
      var state = new AppearanceSettingsState();
      foreach (var p in typeof(AppearanceSettingsState).GetProperties())
      {
        var setting = typeof(AppearanceSettings).GetProperty(p.Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
        if (setting != null && p.CanWrite) p.SetValue(state, setting.GetValue(null));
      }
      return state;
    }
    public static AppearanceSettingsState GetDefaultState() => new AppearanceSettingsState();
    /// <summary>The default colours of the light or dark scheme; the stand-in's dark scheme differs in the command prompt's colours.</summary>
    public static AppearanceSettingsState GetDefaultState(bool darkMode) => darkMode
      ? new AppearanceSettingsState { CommandPromptBackgroundColor = System.Drawing.Color.FromArgb(50, 50, 50), CommandPromptTextColor = System.Drawing.Color.FromArgb(255, 255, 255) }
      : GetDefaultState();
    public static void UpdateFromState(AppearanceSettingsState state)
    {
      foreach (var p in typeof(AppearanceSettingsState).GetProperties())
      {
        var setting = typeof(AppearanceSettings).GetProperty(p.Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
        if (setting != null && setting.CanWrite) setting.SetValue(null, p.GetValue(state));
      }
    }
    static readonly System.Collections.Generic.Dictionary<PaintColor, System.Drawing.Color> g_paint_colors = new System.Collections.Generic.Dictionary<PaintColor, System.Drawing.Color>();
    /// <summary>
    /// In this stub a paint colour that was never set, and that the hook leaves null, always comes
    /// back as mid grey (128, 128, 128), while the host gives each paint colour its own value.
    /// </summary>
    public static System.Drawing.Color GetPaintColor(PaintColor whichColor) => GetPaintColorHook?.Invoke(whichColor) ?? (g_paint_colors.TryGetValue(whichColor, out var c) ? c : System.Drawing.Color.FromArgb(128, 128, 128));
    /// <summary>
    /// The compute argument is ignored here; the result is whatever the one-argument overload
    /// returns.
    /// </summary>
    public static System.Drawing.Color GetPaintColor(PaintColor whichColor, bool compute) => GetPaintColor(whichColor);
    public static void SetPaintColor(PaintColor whichColor, System.Drawing.Color c) => g_paint_colors[whichColor] = c;
    /// <summary>
    /// Unlike the host, which returns the built-in default, this stub returns the current colour,
    /// including anything stored by SetPaintColor or supplied by the hook.
    /// </summary>
    public static System.Drawing.Color DefaultPaintColor(PaintColor whichColor) => GetPaintColor(whichColor);
    /// <summary>
    /// The darkMode argument is ignored, so light and dark schemes get the same colour here.
    /// </summary>
    public static System.Drawing.Color DefaultPaintColor(PaintColor whichColor, bool darkMode) => GetPaintColor(whichColor);
    public static System.Drawing.Color DefaultLayerColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public static System.Drawing.Color SelectedObjectColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 0);
    public static System.Drawing.Color ViewportBackgroundColor { get; set; } = System.Drawing.Color.FromArgb(190, 190, 190);
    public static System.Drawing.Color GridThickLineColor { get; set; } = System.Drawing.Color.FromArgb(130, 130, 130);
    public static System.Drawing.Color GridThinLineColor { get; set; } = System.Drawing.Color.FromArgb(150, 150, 150);
    public static int LanguageIdentifier { get; set; } = 1033;
    public static int EffectiveHelpLanguageIdentifier => LanguageIdentifier;
    public static int CommandPromptFontSize { get; set; } = 10;
    public static System.Drawing.Color CommandPromptBackgroundColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public static System.Drawing.Color CommandPromptTextColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public static System.Drawing.Color CommandPromptHypertextColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 255);
    public static System.Drawing.Color CrosshairColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public static System.Drawing.Color LockedObjectColor { get; set; } = System.Drawing.Color.FromArgb(100, 100, 100);
    public static System.Drawing.Color TrackingColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public static System.Drawing.Color GridXAxisLineColor { get; set; } = System.Drawing.Color.FromArgb(150, 75, 75);
    public static System.Drawing.Color GridYAxisLineColor { get; set; } = System.Drawing.Color.FromArgb(75, 150, 75);
    /// <summary>Consulted first by GetPaintColor when set; a null answer falls back to the stored colour.</summary>
    public static System.Func<PaintColor, System.Drawing.Color?> GetPaintColorHook { get; set; }
  }
}
