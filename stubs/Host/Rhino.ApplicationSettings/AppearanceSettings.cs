// Stand-in for the CAD host's appearance settings.
namespace Rhino.ApplicationSettings
{
  public static class AppearanceSettings
  {
    public static bool ShowCrosshairs { get; set; }
    public static bool CrosshairsAlignedToScreen { get; set; }
    public static bool ShowCursorWhenCrosshairsVisible { get; set; } = true;
    public static int CrosshairScreenLength { get; set; } = 100;
    public static AppearanceSettingsState GetCurrentState() => new AppearanceSettingsState
    {
      ShowCrosshairs = ShowCrosshairs, CrosshairsAlignedToScreen = CrosshairsAlignedToScreen,
      ShowCursorWhenCrosshairsVisible = ShowCursorWhenCrosshairsVisible, CrosshairScreenLength = CrosshairScreenLength
    };
    public static AppearanceSettingsState GetDefaultState() => new AppearanceSettingsState();
    public static void UpdateFromState(AppearanceSettingsState state)
    {
      ShowCrosshairs = state.ShowCrosshairs; CrosshairsAlignedToScreen = state.CrosshairsAlignedToScreen;
      ShowCursorWhenCrosshairsVisible = state.ShowCursorWhenCrosshairsVisible; CrosshairScreenLength = state.CrosshairScreenLength;
    }
    static readonly System.Collections.Generic.Dictionary<PaintColor, System.Drawing.Color> g_paint_colors = new System.Collections.Generic.Dictionary<PaintColor, System.Drawing.Color>();
    public static System.Drawing.Color GetPaintColor(PaintColor whichColor) => GetPaintColorHook?.Invoke(whichColor) ?? (g_paint_colors.TryGetValue(whichColor, out var c) ? c : System.Drawing.Color.Gray);
    public static System.Drawing.Color GetPaintColor(PaintColor whichColor, bool compute) => GetPaintColor(whichColor);
    public static void SetPaintColor(PaintColor whichColor, System.Drawing.Color c) => g_paint_colors[whichColor] = c;
    public static System.Drawing.Color DefaultPaintColor(PaintColor whichColor) => GetPaintColor(whichColor);
    public static System.Drawing.Color DefaultPaintColor(PaintColor whichColor, bool darkMode) => GetPaintColor(whichColor);
    public static System.Drawing.Color DefaultLayerColor { get; set; } = System.Drawing.Color.Black;
    public static System.Drawing.Color SelectedObjectColor { get; set; } = System.Drawing.Color.Yellow;
    public static System.Drawing.Color ViewportBackgroundColor { get; set; } = System.Drawing.Color.FromArgb(190, 190, 190);
    public static System.Drawing.Color GridThickLineColor { get; set; } = System.Drawing.Color.FromArgb(130, 130, 130);
    public static System.Drawing.Color GridThinLineColor { get; set; } = System.Drawing.Color.FromArgb(150, 150, 150);
    public static int LanguageIdentifier { get; set; } = 1033;
    public static int EffectiveHelpLanguageIdentifier => LanguageIdentifier;
    public static int CommandPromptFontSize { get; set; } = 10;
    public static System.Drawing.Color CommandPromptBackgroundColor { get; set; } = System.Drawing.Color.White;
    public static System.Drawing.Color CommandPromptTextColor { get; set; } = System.Drawing.Color.Black;
    public static System.Drawing.Color CommandPromptHypertextColor { get; set; } = System.Drawing.Color.Blue;
    public static System.Drawing.Color CrosshairColor { get; set; } = System.Drawing.Color.Black;
    public static System.Drawing.Color LockedObjectColor { get; set; } = System.Drawing.Color.FromArgb(100, 100, 100);
    public static System.Drawing.Color TrackingColor { get; set; } = System.Drawing.Color.White;
    public static System.Drawing.Color GridXAxisLineColor { get; set; } = System.Drawing.Color.FromArgb(150, 75, 75);
    public static System.Drawing.Color GridYAxisLineColor { get; set; } = System.Drawing.Color.FromArgb(75, 150, 75);
    public static System.Drawing.Color GetWidgetColor(WidgetColor whichColor) => whichColor == WidgetColor.UAxisColor ? System.Drawing.Color.Red : whichColor == WidgetColor.VAxisColor ? System.Drawing.Color.Green : System.Drawing.Color.Blue;
    /// <summary>Consulted first by GetPaintColor when set; a null answer falls back to the stored colour.</summary>
    public static System.Func<PaintColor, System.Drawing.Color?> GetPaintColorHook { get; set; }
  }
}
