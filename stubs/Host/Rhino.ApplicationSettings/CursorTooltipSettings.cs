// Stand-in for the CAD host's cursor tooltip settings.
namespace Rhino.ApplicationSettings
{
  public static class CursorTooltipSettings
  {
    /// <summary>
    /// Held only in memory here, while Rhino saves its cursor tooltip options between sessions.
    /// </summary>
    static readonly CursorTooltipSettingsState g_state = new CursorTooltipSettingsState();
    public static System.Drawing.Point Offset { get => g_state.Offset; set => g_state.Offset = value; }
    public static CursorTooltipSettingsState GetCurrentState() => g_state.Duplicate();
    public static CursorTooltipSettingsState GetDefaultState() => new CursorTooltipSettingsState();
    public static void UpdateFromState(CursorTooltipSettingsState state)
    {
      foreach (var p in typeof(CursorTooltipSettingsState).GetProperties())
        if (p.CanWrite) p.SetValue(g_state, p.GetValue(state));
    }
  }
}
