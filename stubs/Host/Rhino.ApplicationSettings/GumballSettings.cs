// Stand-in for the CAD host's gumball settings, kept in memory.
namespace Rhino.ApplicationSettings
{
  public static class GumballSettings
  {
    static readonly GumballSettingsState g_state = new GumballSettingsState();
    public static System.Drawing.Color XAxisColor { get => g_state.XAxisColor; set => g_state.XAxisColor = value; }
    public static System.Drawing.Color YAxisColor { get => g_state.YAxisColor; set => g_state.YAxisColor = value; }
    public static System.Drawing.Color ZAxisColor { get => g_state.ZAxisColor; set => g_state.ZAxisColor = value; }
    public static System.Drawing.Color MenuBallColor { get => g_state.MenuBallColor; set => g_state.MenuBallColor = value; }
    public static int GumballRadius { get => g_state.GumballRadius; set => g_state.GumballRadius = value; }
    public static int TipLength { get => g_state.TipLength; set => g_state.TipLength = value; }
    public static int TipWidth { get => g_state.TipWidth; set => g_state.TipWidth = value; }
    public static int ScaleHandleSize { get => g_state.ScaleHandleSize; set => g_state.ScaleHandleSize = value; }
    public static int PlaneLocation { get => g_state.PlaneLocation; set => g_state.PlaneLocation = value; }
    public static int PlaneSize { get => g_state.PlaneSize; set => g_state.PlaneSize = value; }
    public static double PlaneVisibilityAngle { get => g_state.PlaneVisibilityAngle; set => g_state.PlaneVisibilityAngle = value; }
    public static int AxisThickness { get => g_state.AxisThickness; set => g_state.AxisThickness = value; }
    public static int ArcThickness { get => g_state.ArcThickness; set => g_state.ArcThickness = value; }
    public static int MenuBallLocation { get => g_state.MenuBallLocation; set => g_state.MenuBallLocation = value; }
    public static int MenuBallSize { get => g_state.MenuBallSize; set => g_state.MenuBallSize = value; }
    public static int ExtrudeBallSize { get => g_state.ExtrudeBallSize; set => g_state.ExtrudeBallSize = value; }
    public static GumballSettingsState GetCurrentState() => g_state.Duplicate();
    public static GumballSettingsState GetDefaultState() => new GumballSettingsState();
    public static void UpdateFromState(GumballSettingsState state)
    {
      foreach (var p in typeof(GumballSettingsState).GetProperties())
        if (p.CanWrite) p.SetValue(g_state, p.GetValue(state));
    }
  }
}
