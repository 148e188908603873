// Stand-in for the CAD host's snapshot of the choose-one-object (selection menu) settings.
namespace Rhino.ApplicationSettings
{
  public class ChooseOneObjectSettingsState
  {
    public bool FollowCursor { get; set; } = true;
    public int XOffset { get; set; } = 16;
    public int YOffset { get; set; } = 16;
    public bool AutomaticResize { get; set; } = true;
    public int MaxAutoResizeItems { get; set; } = 20;
    public bool ShowTitlebarAndBorder { get; set; } = true;
    public bool ShowAllOption { get; set; } = true;
    public bool DynamicHighlight { get; set; } = true;
    public bool UseCustomColor { get; set; }
    public System.Drawing.Color HighlightColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 0);
    public bool ShowObjectName { get; set; } = true;
    public bool ShowObjectType { get; set; } = true;
    public bool ShowObjectTypeDetails { get; set; }
    public bool ShowObjectLayer { get; set; }
    public bool ShowObjectColor { get; set; }
  }
}
