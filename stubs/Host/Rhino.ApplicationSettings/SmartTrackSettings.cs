// Stand-in for the CAD host's smart-track settings.
namespace Rhino.ApplicationSettings
{
  public static class SmartTrackSettings
  {
    public static bool UseSmartTrack { get; set; }
    /// <summary>
    /// The values live only in this static object for the life of the process in this stub, whereas
    /// Rhino keeps its SmartTrack options with its application settings and saves them between
    /// sessions.
    /// </summary>
    static readonly SmartTrackSettingsState g_state = new SmartTrackSettingsState();
    public static bool UseDottedLines { get => g_state.UseDottedLines; set => g_state.UseDottedLines = value; }
    public static bool SmartOrtho { get => g_state.SmartOrtho; set => g_state.SmartOrtho = value; }
    public static bool SmartTangents { get => g_state.SmartTangents; set => g_state.SmartTangents = value; }
    public static bool Parallels { get => g_state.Parallels; set => g_state.Parallels = value; }
    public static bool SmartBasePoint { get => g_state.SmartBasePoint; set => g_state.SmartBasePoint = value; }
    public static bool SemiPermanentPoints { get => g_state.SemiPermanentPoints; set => g_state.SemiPermanentPoints = value; }
    public static bool SmartPointAtCPlaneOrigin { get => g_state.SmartPointAtCPlaneOrigin; set => g_state.SmartPointAtCPlaneOrigin = value; }
    public static int ActivationDelayMilliseconds { get => g_state.ActivationDelayMilliseconds; set => g_state.ActivationDelayMilliseconds = value; }
    public static int MaxSmartPoints { get => g_state.MaxSmartPoints; set => g_state.MaxSmartPoints = value; }
    public static System.Drawing.Color LineColor { get => g_state.LineColor; set => g_state.LineColor = value; }
    public static System.Drawing.Color TanPerpLineColor { get => g_state.TanPerpLineColor; set => g_state.TanPerpLineColor = value; }
    public static System.Drawing.Color PointColor { get => g_state.PointColor; set => g_state.PointColor = value; }
    public static System.Drawing.Color ActivePointColor { get => g_state.ActivePointColor; set => g_state.ActivePointColor = value; }
    public static System.Drawing.Color GuideColor { get => g_state.GuideColor; set => g_state.GuideColor = value; }
    public static SmartTrackSettingsState GetCurrentState()
    {
      var state = g_state.Duplicate();
      state.UseSmartTrack = UseSmartTrack;
      return state;
    }
    public static SmartTrackSettingsState GetDefaultState() => new SmartTrackSettingsState();
    public static void UpdateFromState(SmartTrackSettingsState state)
    {
      foreach (var p in typeof(SmartTrackSettingsState).GetProperties())
        if (p.CanWrite) p.SetValue(g_state, p.GetValue(state));
      UseSmartTrack = state.UseSmartTrack;
    }
  }
}
