// Stand-in for the CAD host's modelling aid settings (osnaps, ortho, grid snap ...).
namespace Rhino.ApplicationSettings
{
  public static class ModelAidSettings
  {
    static readonly ModelAidSettingsState g_state = new ModelAidSettingsState();
    public static OsnapModes OsnapModes { get => g_state.OsnapModes; set { g_state.OsnapModes = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool Osnap { get => g_state.Osnap; set { g_state.Osnap = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool ProjectSnapToCPlane { get => g_state.ProjectSnapToCPlane; set { g_state.ProjectSnapToCPlane = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static ModelAidSettingsState GetCurrentState() => g_state.Duplicate();
    public static ModelAidSettingsState GetDefaultState() => new ModelAidSettingsState();
    public static int MousePickboxRadius { get => g_state.MousePickboxRadius; set => g_state.MousePickboxRadius = value; }
    public static void UpdateFromState(ModelAidSettingsState state)
    {
      foreach (var p in typeof(ModelAidSettingsState).GetProperties())
        if (p.CanWrite) p.SetValue(g_state, p.GetValue(state));
      RhinoApp.RaiseAppSettingsChanged();
    }
  }
}
