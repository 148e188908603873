// Stand-in for the CAD host's snapshot of the SmartTrack and guides settings.
namespace Rhino.ApplicationSettings
{
  public class SmartTrackSettingsState
  {
    public bool UseSmartTrack { get; set; } = true;
    public bool UseDottedLines { get; set; } = true;
    public bool SmartOrtho { get; set; } = true;
    public bool SmartTangents { get; set; } = true;
    public bool Parallels { get; set; } = true;
    public bool SmartBasePoint { get; set; } = true;
    public bool SemiPermanentPoints { get; set; } = true;
    public bool SmartPointAtCPlaneOrigin { get; set; }
    public int ActivationDelayMilliseconds { get; set; } = 500;
    public int MaxSmartPoints { get; set; } = 12;
    public System.Drawing.Color LineColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public System.Drawing.Color TanPerpLineColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color PointColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public System.Drawing.Color ActivePointColor { get; set; } = System.Drawing.Color.FromArgb(255, 0, 0);
    public System.Drawing.Color GuideColor { get; set; } = System.Drawing.Color.FromArgb(173, 216, 230);
    internal SmartTrackSettingsState Duplicate() => (SmartTrackSettingsState)MemberwiseClone();
  }
}
