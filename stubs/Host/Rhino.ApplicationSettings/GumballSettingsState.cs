// Stand-in for the CAD host's snapshot of the gumball settings.
namespace Rhino.ApplicationSettings
{
  public class GumballSettingsState
  {
    public System.Drawing.Color XAxisColor { get; set; } = System.Drawing.Color.FromArgb(255, 0, 0);
    public System.Drawing.Color YAxisColor { get; set; } = System.Drawing.Color.FromArgb(0, 128, 0);
    public System.Drawing.Color ZAxisColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 255);
    public System.Drawing.Color MenuBallColor { get; set; } = System.Drawing.Color.FromArgb(128, 128, 128);
    public int GumballRadius { get; set; } = 50;
    public int TipLength { get; set; } = 10;
    public int TipWidth { get; set; } = 3;
    public int ScaleHandleSize { get; set; } = 6;
    public int PlaneLocation { get; set; } = 15;
    public int PlaneSize { get; set; } = 10;
    public double PlaneVisibilityAngle { get; set; } = 10.0;
    public int AxisThickness { get; set; } = 2;
    public int ArcThickness { get; set; } = 3;
    public int MenuBallLocation { get; set; } = 35;
    public int MenuBallSize { get; set; } = 6;
    public int ExtrudeBallSize { get; set; } = 4;
    internal GumballSettingsState Duplicate() => (GumballSettingsState)MemberwiseClone();
  }
}
