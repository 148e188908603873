// Stand-in for the CAD host's snapshot of the appearance settings.
namespace Rhino.ApplicationSettings
{
  public class AppearanceSettingsState
  {
    public string CommandPromptFontName { get; set; } = "Consolas";
    public bool ShowCrosshairs { get; set; }
    public bool CrosshairsAlignedToScreen { get; set; }
    public bool ShowCursorWhenCrosshairsVisible { get; set; } = true;
    public int CrosshairScreenLength { get; set; } = 100;
  }
}
