// Stand-in for the CAD host's curvature graph settings, kept in memory.
namespace Rhino.ApplicationSettings
{
  public static class CurvatureGraphSettings
  {
    public static System.Drawing.Color CurveHairColor { get; set; } = System.Drawing.Color.FromArgb(255, 0, 255);
    public static System.Drawing.Color SurfaceUHairColor { get; set; } = System.Drawing.Color.FromArgb(255, 0, 0);
    public static System.Drawing.Color SurfaceVHairColor { get; set; } = System.Drawing.Color.FromArgb(0, 128, 0);
    public static CurvatureGraphSettingsState GetDefaultState() => new CurvatureGraphSettingsState();
  }
}
