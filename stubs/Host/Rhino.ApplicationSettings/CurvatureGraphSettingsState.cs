// Stand-in for the CAD host's snapshot of the curvature graph settings.
namespace Rhino.ApplicationSettings
{
  public class CurvatureGraphSettingsState
  {
    public System.Drawing.Color CurveHairColor { get; set; } = System.Drawing.Color.FromArgb(255, 0, 255);
    public System.Drawing.Color SurfaceUHairColor { get; set; } = System.Drawing.Color.FromArgb(255, 0, 0);
    public System.Drawing.Color SurfaceVHairColor { get; set; } = System.Drawing.Color.FromArgb(0, 128, 0);
  }
}
