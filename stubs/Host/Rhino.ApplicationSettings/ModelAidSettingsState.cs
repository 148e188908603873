// Stand-in for the CAD host's snapshot of the modelling aid settings.
namespace Rhino.ApplicationSettings
{
  public class ModelAidSettingsState
  {
    public OsnapModes OsnapModes { get; set; }
    public bool Osnap { get; set; }
    public bool ProjectSnapToCPlane { get; set; }
    public bool AutoGumballEnabled { get; set; } = true;
    public bool GumballExtrudeMergeFaces { get; set; } = true;
    public bool SnappyGumballEnabled { get; set; } = true;
    public bool AltPlusArrow { get; set; }
    public int NudgeMode { get; set; }
    public double NudgeKeyStep { get; set; } = 1.0;
    public double ShiftNudgeKeyStep { get; set; } = 10.0;
    public double CtrlNudgeKeyStep { get; set; } = 0.1;
    public bool GridSnap { get; set; }
    public bool Ortho { get; set; }
    public double OrthoAngle { get; set; } = System.Math.PI / 2.0;
    public bool OrthoUseZ { get; set; }
    public bool Planar { get; set; }
    public bool ProjectToCPlaneInPlanParallelViews { get; set; }
    public bool SnapToLocked { get; set; }
    public bool SnapToOccluded { get; set; } = true;
    public bool SnapToFiltered { get; set; }
    public bool OnlySnapToSelected { get; set; }
    public bool NearMidIntPerpSnapToMeshes { get; set; } = true;
    public bool ExtendToApparentIntersection { get; set; }
    public bool CenterSnapToApproximations { get; set; } = true;
    public bool EnableOsnapHighlight { get; set; } = true;
    public int OsnapPickboxRadius { get; set; } = 10;
    public double DigitizerOsnapPickboxRadius { get; set; } = 1.0;
    public bool UniversalConstructionPlaneMode { get; set; }
    public int MousePickboxRadius { get; set; } = 3;
    public CursorMode OsnapCursorMode { get; set; } = CursorMode.BlackOnWhite;
    public bool AutoAlignCPlane { get; set; }
    public bool StickyAutoCPlane { get; set; }
    public int AutoCPlaneAlignment { get; set; }
    public PointDisplayMode PointDisplay { get; set; } = PointDisplayMode.CplanePoint;
    internal ModelAidSettingsState Duplicate() => (ModelAidSettingsState)MemberwiseClone();
  }
}
