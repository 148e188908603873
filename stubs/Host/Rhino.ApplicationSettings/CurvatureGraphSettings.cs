// Stand-in for the CAD host's curvature graph settings, kept in memory.
namespace Rhino.ApplicationSettings
{
  public static class CurvatureGraphSettings
  {
    public static System.Drawing.Color CurveHairColor { get; set; } = System.Drawing.Color.Magenta;
    public static System.Drawing.Color SurfaceUHairColor { get; set; } = System.Drawing.Color.Red;
    public static System.Drawing.Color SurfaceVHairColor { get; set; } = System.Drawing.Color.Green;
    public static CurvatureGraphSettingsState GetDefaultState() => new CurvatureGraphSettingsState();
  }
}
