// Stand-in for the CAD host's modelling aid settings (osnaps, ortho, grid snap ...).
namespace Rhino.ApplicationSettings
{
  public static class ModelAidSettings
  {
    /// <summary>
    /// In this stub the values live only in this static object for the life of the process and
    /// start again from the state's defaults on each run, whereas Rhino keeps its modelling aid
    /// options with its application settings and saves them between sessions.
    /// </summary>
    static readonly ModelAidSettingsState g_state = new ModelAidSettingsState();
    public static OsnapModes OsnapModes { get => g_state.OsnapModes; set { g_state.OsnapModes = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool Osnap { get => g_state.Osnap; set { g_state.Osnap = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool ProjectSnapToCPlane { get => g_state.ProjectSnapToCPlane; set { g_state.ProjectSnapToCPlane = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool AutoGumballEnabled { get => g_state.AutoGumballEnabled; set { g_state.AutoGumballEnabled = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool GumballExtrudeMergeFaces { get => g_state.GumballExtrudeMergeFaces; set { g_state.GumballExtrudeMergeFaces = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool SnappyGumballEnabled { get => g_state.SnappyGumballEnabled; set { g_state.SnappyGumballEnabled = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool GridSnap { get => g_state.GridSnap; set { g_state.GridSnap = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool Ortho { get => g_state.Ortho; set { g_state.Ortho = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static double OrthoAngle { get => g_state.OrthoAngle; set { g_state.OrthoAngle = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool OrthoUseZ { get => g_state.OrthoUseZ; set { g_state.OrthoUseZ = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool Planar { get => g_state.Planar; set { g_state.Planar = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool SnapToLocked { get => g_state.SnapToLocked; set { g_state.SnapToLocked = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool SnapToOccluded { get => g_state.SnapToOccluded; set { g_state.SnapToOccluded = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool SnapToFiltered { get => g_state.SnapToFiltered; set { g_state.SnapToFiltered = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool OnlySnapToSelected { get => g_state.OnlySnapToSelected; set { g_state.OnlySnapToSelected = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool ExtendToApparentIntersection { get => g_state.ExtendToApparentIntersection; set { g_state.ExtendToApparentIntersection = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool UniversalConstructionPlaneMode { get => g_state.UniversalConstructionPlaneMode; set { g_state.UniversalConstructionPlaneMode = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool AutoAlignCPlane { get => g_state.AutoAlignCPlane; set { g_state.AutoAlignCPlane = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static bool StickyAutoCPlane { get => g_state.StickyAutoCPlane; set { g_state.StickyAutoCPlane = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static int AutoCPlaneAlignment { get => g_state.AutoCPlaneAlignment; set { g_state.AutoCPlaneAlignment = value; RhinoApp.RaiseAppSettingsChanged(); } }
    public static PointDisplayMode PointDisplay { get => g_state.PointDisplay; set { g_state.PointDisplay = value; RhinoApp.RaiseAppSettingsChanged(); } }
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
