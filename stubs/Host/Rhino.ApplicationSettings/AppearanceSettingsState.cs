// Stand-in for the CAD host's snapshot of the appearance settings.
namespace Rhino.ApplicationSettings
{
  public class AppearanceSettingsState
  {
    /// <summary>
    /// The stub's AppearanceSettings has no CommandPromptFontName, so the name-matching copy in
    /// GetCurrentState leaves this at "Consolas" and UpdateFromState drops whatever is set here.
    /// </summary>
    public string CommandPromptFontName { get; set; } = "Consolas";
    public bool ShowCrosshairs { get; set; }
    public bool CrosshairsAlignedToScreen { get; set; }
    public bool ShowCursorWhenCrosshairsVisible { get; set; } = true;
    public int CrosshairScreenLength { get; set; } = 100;
    public System.Drawing.Color GridThickLineColor { get; set; } = System.Drawing.Color.FromArgb(130, 130, 130);
    public System.Drawing.Color GridThinLineColor { get; set; } = System.Drawing.Color.FromArgb(150, 150, 150);
    public string DefaultFontFaceName { get; set; } = "Segoe UI";
    public System.Drawing.Color CommandPromptBackgroundColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public System.Drawing.Color CommandPromptTextColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color CommandPromptHypertextColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 255);
    public int CommandPromptFontSize { get; set; } = 10;
    public bool EchoPromptsToHistoryWindow { get; set; } = false;
    public bool ViewportTabsVisibleAtStart { get; set; } = true;
    public bool ShowViewportTitles { get; set; } = true;
    public bool ShowTitleBar { get; set; } = true;
    public bool ShowStatusBar { get; set; } = true;
    public bool ShowFullPathInTitleBar { get; set; } = false;
    public bool MenuVisible { get; set; } = true;
    public int DirectionArrowIconHeadSize { get; set; } = 8;
    public int DirectionArrowIconShaftSize { get; set; } = 20;
    public System.Drawing.Color GridXAxisLineColor { get; set; } = System.Drawing.Color.FromArgb(150, 75, 75);
    public System.Drawing.Color GridYAxisLineColor { get; set; } = System.Drawing.Color.FromArgb(75, 150, 75);
    public System.Drawing.Color GridZAxisLineColor { get; set; } = System.Drawing.Color.FromArgb(75, 75, 150);
    public System.Drawing.Color PageviewPaperColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public System.Drawing.Color ViewportBackgroundColor { get; set; } = System.Drawing.Color.FromArgb(190, 190, 190);
    public System.Drawing.Color CrosshairColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color DefaultLayerColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color FeedbackColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color FrameBackgroundColor { get; set; } = System.Drawing.Color.FromArgb(210, 210, 210);
    public System.Drawing.Color SelectedObjectColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 0);
    public System.Drawing.Color TrackingColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public System.Drawing.Color SelectionWindowStrokeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color SelectionWindowCrossingStrokeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color SelectionWindowFillColor { get; set; } = System.Drawing.Color.FromArgb(20, 0, 0, 255);
    public System.Drawing.Color SelectionWindowCrossingFillColor { get; set; } = System.Drawing.Color.FromArgb(20, 0, 255, 0);
  }
}
