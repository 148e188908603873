// Stand-in for the CAD host's snapshot of the cursor tooltip settings.
namespace Rhino.ApplicationSettings
{
  public class CursorTooltipSettingsState
  {
    public System.Drawing.Point Offset { get; set; } = new System.Drawing.Point(20, 20);
    public bool AutoSuppress { get; set; } = true;
    public bool CommandPromptPane { get; set; }
    public bool DistancePane { get; set; }
    public bool EnableGumballToolTips { get; set; } = true;
    public bool OsnapPane { get; set; } = true;
    public bool PointPane { get; set; }
    public bool RelativePointPane { get; set; }
    public System.Drawing.Color BackgroundColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public System.Drawing.Color TextColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    internal CursorTooltipSettingsState Duplicate() => (CursorTooltipSettingsState)MemberwiseClone();
  }
}
