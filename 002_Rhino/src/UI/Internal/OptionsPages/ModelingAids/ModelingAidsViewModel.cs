/*
 * Keeps editable copies of the modeling-aid, appearance, SmartTrack, cursor-tooltip, view and
 * gumball settings, serving both data-bound options pages and command-line option prompts, and
 * moves them to and from ApplicationSettings. ReadSettings loads the state for one page or for all
 * of them. Bound properties and the RunScript prompts then change that state in memory, and
 * SaveSettings writes it back. RestoreDefaults swaps in default state, saves it and reads it
 * again. When the snap, nudge and gumball pages save, only their own fields are laid over freshly
 * read stored state, so pages that share a settings group keep each other's stored values. The
 * ONE_VIEW flag is handled apart from the state objects and is written only when it differs from
 * the value last loaded.
 */
using System;
using Eto.Drawing;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using static Rhino.PersistentSettings;
using Rhino.Runtime;

namespace Rhino.UI.Internal.OptionsPages.ModelingAids
{
  /// <summary>
  /// Provides simple mechanism for two-way data binding
  /// </summary>
  public class ModelingAidsViewModel: ViewModel
  {
    /// <summary>
    /// Runtime serial number of the document this view model was opened for. It is kept in place of
    /// a RhinoDoc reference, and DocUnits resolves it on every read.
    /// </summary>
    readonly uint m_doc_sn;

    /// <summary>
    /// RhinoAppSettings key for the ONE_VIEW flag. ReadOneViewEnabled reads it and the direct-write
    /// branch of ApplyOneViewEnabledIfChanged writes it, so both sides always agree on the name.
    /// </summary>
    private const string OneViewEnabledKey = "ONE_VIEW_Enabled";


    /// <summary>
    /// Each state field starts as a snapshot of the stored settings taken when the view model is
    /// built. ReadSettings and RestoreDefaults replace the fields a page uses, and bound properties
    /// and RunScript prompts edit them until SaveSettings writes them out.
    /// </summary>
    private ApplicationSettings.ModelAidSettingsState m_modelAidSettingsState = ApplicationSettings.ModelAidSettings.GetCurrentState();
    private ApplicationSettings.AppearanceSettingsState m_appearanceSettingsState = ApplicationSettings.AppearanceSettings.GetCurrentState();
    private ApplicationSettings.SmartTrackSettingsState m_smartTrackSettingsState = ApplicationSettings.SmartTrackSettings.GetCurrentState();
    private ApplicationSettings.CursorTooltipSettingsState m_cursorTooltipSettingsState = ApplicationSettings.CursorTooltipSettings.GetCurrentState();
    private ApplicationSettings.ViewSettingsState m_viewSettingsState = ApplicationSettings.ViewSettings.GetCurrentState();
    private ApplicationSettings.GumballSettingsState m_gumballSettingsState = ApplicationSettings.GumballSettings.GetCurrentState();

    /// <summary>
    /// Edited value of the ONE_VIEW checkbox. The constructor does not read it, so it stays false
    /// until ReadOneViewEnabled runs for the ModelAid or All page.
    /// </summary>
    bool m_one_view_enabled;
    /// <summary>
    /// Value of ONE_VIEW as last read or written, compared with m_one_view_enabled to decide
    /// whether a save must persist anything. Before any read both flags are false, so a save
    /// without a prior read writes only if the checkbox was set to true.
    /// </summary>
    bool m_one_view_enabled_loaded;
    /// <summary>
    /// Only the serial number is stored here; every state field has already been filled by its
    /// initializer with the current stored settings.
    /// </summary>
    public ModelingAidsViewModel(uint docSn)
    {
      m_doc_sn = docSn;
    }

    /// <summary>
    /// Resolves the document by serial number on each read. When no document matches, the
    /// null-conditional call and the ?? fallback give an empty string instead of throwing.
    /// </summary>
    public string DocUnits => RhinoDoc.FromRuntimeSerialNumber(m_doc_sn)?.GetUnitSystemName(true, false, true, false) ?? string.Empty;

    /// <summary>
    /// The RunScript prompts assign members through these properties, for example
    /// ModelAidsState.GridSnap, and those edits land in the state the fields hold, which
    /// SaveSettings later writes. After ReadSettings or RestoreDefaults replaces a field, the
    /// property returns the new state.
    /// </summary>
    public ApplicationSettings.ModelAidSettingsState ModelAidsState => m_modelAidSettingsState;
    public ApplicationSettings.AppearanceSettingsState AppearanceState => m_appearanceSettingsState;
    public ApplicationSettings.SmartTrackSettingsState SmartTrackState => m_smartTrackSettingsState;
    public ApplicationSettings.CursorTooltipSettingsState CursorTooltipState => m_cursorTooltipSettingsState;
    public ApplicationSettings.ViewSettingsState ViewState => m_viewSettingsState;
    public ApplicationSettings.GumballSettingsState GumballState => m_gumballSettingsState;

    /// <summary>
    /// Writes the in-memory state of one page back to ApplicationSettings. Model-aid and gumball
    /// state go through merge helpers so that only the page's own fields change. SmartTrack,
    /// appearance, cursor-tooltip and view state are written whole. Example: if
    /// m_modelAidSettingsState.GridSnap was edited but Nudge is saved, storage keeps its old
    /// GridSnap, because only nudge fields are laid over the stored state.
    /// </summary>
    public void SaveSettings(DialogIndex which)
    {
      switch (which)
      {
        case DialogIndex.ModelAid:
          // Snap page writes only the fields it owns; the rest keep their stored values.
          ApplicationSettings.ModelAidSettings.UpdateFromState(MergeModelAidOwnedFields(ModelAidOwner.Snap));
          // ONE_VIEW is saved with the ModelAid page and with All only; no other page writes it.
          ApplyOneViewEnabledIfChanged();
          break;
        case DialogIndex.Nudge:
          // Nudge page owns AltPlusArrow, NudgeMode and the three key steps.
          ApplicationSettings.ModelAidSettings.UpdateFromState(MergeModelAidOwnedFields(ModelAidOwner.Nudge));
          break;
        case DialogIndex.SmartTrack:
          // The SmartTrack page owns two groups. Appearance state, which carries
          // CrosshairScreenLength, is written in full together with the SmartTrack state.
          ApplicationSettings.AppearanceSettings.UpdateFromState(m_appearanceSettingsState);
          ApplicationSettings.SmartTrackSettings.UpdateFromState(m_smartTrackSettingsState);
          break;
        case DialogIndex.Cursor:
          ApplicationSettings.CursorTooltipSettings.UpdateFromState(m_cursorTooltipSettingsState);
          break;
        case DialogIndex.Gumball:
          // ModelAid owns AutoGumballEnabled/GumballExtrudeMergeFaces/SnappyGumballEnabled.
          // View owns RotateViewAroundAutogumball.
          ApplicationSettings.ModelAidSettings.UpdateFromState(MergeModelAidOwnedFields(ModelAidOwner.Gumball));
          // View state is written whole. After RestoreDefaults(Gumball), only
          // RotateViewAroundAutogumball differs from what was current, so this write changes just
          // that field unless other view fields were edited in memory.
          ApplicationSettings.ViewSettings.UpdateFromState(m_viewSettingsState);
          ApplicationSettings.GumballSettings.UpdateFromState(MergeGumballOwnedFields());
          break;
        // All, and any integer value outside the enum, land here. Model-aid state is written
        // whole, including fields no merge covers, such as OsnapCursorMode and MousePickboxRadius.
        // Gumball state still goes through its merge.
        case DialogIndex.All:
        default:
          // Persist the full state.
          ApplicationSettings.ModelAidSettings.UpdateFromState(m_modelAidSettingsState);
          ApplicationSettings.AppearanceSettings.UpdateFromState(m_appearanceSettingsState);
          ApplicationSettings.SmartTrackSettings.UpdateFromState(m_smartTrackSettingsState);
          ApplicationSettings.CursorTooltipSettings.UpdateFromState(m_cursorTooltipSettingsState);
          ApplicationSettings.ViewSettings.UpdateFromState(m_viewSettingsState);
          ApplicationSettings.GumballSettings.UpdateFromState(MergeGumballOwnedFields());
          // ONE_VIEW is applied after every group has been written, and only if it changed since
          // it was loaded.
          ApplyOneViewEnabledIfChanged();
          break;
      }
    }

    // Read the current state, overlay the page's owned fields, return the merged struct.
    // Keeps fields the page does not own intact on Save.
    private ApplicationSettings.ModelAidSettingsState MergeModelAidOwnedFields(ModelAidOwner owner)
    {
      // Starts from freshly read stored state, not the snapshot held in m_modelAidSettingsState.
      // Values another page saved after this view model loaded therefore survive. An owner value
      // that matches no case returns the stored state unchanged, so the caller just rewrites the
      // current values.
      var cur = ApplicationSettings.ModelAidSettings.GetCurrentState();
      switch (owner)
      {
        // Only the three gumball booleans of the model-aid group are taken.
        // RotateViewAroundAutogumball lives in view state and is written separately by
        // SaveSettings.
        case ModelAidOwner.Gumball:
          cur.AutoGumballEnabled = m_modelAidSettingsState.AutoGumballEnabled;
          cur.GumballExtrudeMergeFaces = m_modelAidSettingsState.GumballExtrudeMergeFaces;
          cur.SnappyGumballEnabled = m_modelAidSettingsState.SnappyGumballEnabled;
          break;
        // NudgeMode is the list position chosen in NudgeRunScript: 0 World, 1 CPlane, 2 View, 3
        // UVN, 4 ControlPolygon.
        case ModelAidOwner.Nudge:
          cur.AltPlusArrow = m_modelAidSettingsState.AltPlusArrow;
          cur.NudgeMode = m_modelAidSettingsState.NudgeMode;
          cur.NudgeKeyStep = m_modelAidSettingsState.NudgeKeyStep;
          cur.ShiftNudgeKeyStep = m_modelAidSettingsState.ShiftNudgeKeyStep;
          cur.CtrlNudgeKeyStep = m_modelAidSettingsState.CtrlNudgeKeyStep;
          break;
        // OrthoAngle is copied in radians, the unit OrthoDegrees converts to. Model-aid fields not
        // listed here, such as OsnapCursorMode and MousePickboxRadius, are not saved through this
        // path; only SaveSettings(All) writes them.
        case ModelAidOwner.Snap:
          cur.GridSnap = m_modelAidSettingsState.GridSnap;
          cur.Ortho = m_modelAidSettingsState.Ortho;
          cur.OrthoAngle = m_modelAidSettingsState.OrthoAngle;
          cur.OrthoUseZ = m_modelAidSettingsState.OrthoUseZ;
          cur.Planar = m_modelAidSettingsState.Planar;
          cur.Osnap = m_modelAidSettingsState.Osnap;
          cur.ProjectSnapToCPlane = m_modelAidSettingsState.ProjectSnapToCPlane;
          cur.ProjectToCPlaneInPlanParallelViews = m_modelAidSettingsState.ProjectToCPlaneInPlanParallelViews;
          cur.SnapToLocked = m_modelAidSettingsState.SnapToLocked;
          cur.SnapToOccluded = m_modelAidSettingsState.SnapToOccluded;
          cur.SnapToFiltered = m_modelAidSettingsState.SnapToFiltered;
          cur.OnlySnapToSelected = m_modelAidSettingsState.OnlySnapToSelected;
          cur.NearMidIntPerpSnapToMeshes = m_modelAidSettingsState.NearMidIntPerpSnapToMeshes;
          cur.ExtendToApparentIntersection = m_modelAidSettingsState.ExtendToApparentIntersection;
          cur.CenterSnapToApproximations = m_modelAidSettingsState.CenterSnapToApproximations;
          cur.EnableOsnapHighlight = m_modelAidSettingsState.EnableOsnapHighlight;
          cur.OsnapPickboxRadius = m_modelAidSettingsState.OsnapPickboxRadius;
          cur.DigitizerOsnapPickboxRadius = m_modelAidSettingsState.DigitizerOsnapPickboxRadius;
          cur.UniversalConstructionPlaneMode = m_modelAidSettingsState.UniversalConstructionPlaneMode;
          break;
      }
      return cur;
    }

    // Returns the current gumball state with the page's bound fields overlaid,
    // preserving gumball fields the page does not edit.
    private ApplicationSettings.GumballSettingsState MergeGumballOwnedFields()
    {
      // Stored gumball state with the sixteen bound fields laid over it: four colors, the integer
      // sizes and locations, and the PlaneVisibilityAngle double. Every other field of
      // GumballSettingsState keeps its stored value. Both the Gumball and All branches of
      // SaveSettings use this merge.
      var cur = ApplicationSettings.GumballSettings.GetCurrentState();
      cur.XAxisColor = m_gumballSettingsState.XAxisColor;
      cur.YAxisColor = m_gumballSettingsState.YAxisColor;
      cur.ZAxisColor = m_gumballSettingsState.ZAxisColor;
      cur.MenuBallColor = m_gumballSettingsState.MenuBallColor;
      cur.GumballRadius = m_gumballSettingsState.GumballRadius;
      cur.TipLength = m_gumballSettingsState.TipLength;
      cur.TipWidth = m_gumballSettingsState.TipWidth;
      cur.ScaleHandleSize = m_gumballSettingsState.ScaleHandleSize;
      cur.PlaneLocation = m_gumballSettingsState.PlaneLocation;
      cur.PlaneSize = m_gumballSettingsState.PlaneSize;
      cur.PlaneVisibilityAngle = m_gumballSettingsState.PlaneVisibilityAngle;
      cur.AxisThickness = m_gumballSettingsState.AxisThickness;
      cur.ArcThickness = m_gumballSettingsState.ArcThickness;
      cur.MenuBallLocation = m_gumballSettingsState.MenuBallLocation;
      cur.MenuBallSize = m_gumballSettingsState.MenuBallSize;
      cur.ExtrudeBallSize = m_gumballSettingsState.ExtrudeBallSize;
      return cur;
    }

    /// <summary>
    /// Replaces a page's in-memory state with freshly read stored values, dropping unsaved edits to
    /// that page's groups. ModelAid, Nudge and Gumball each reload the whole model-aid group.
    /// Unsaved model-aid edits made for another page in the same view model are therefore lost too.
    /// </summary>
    public void ReadSettings(DialogIndex which)
    {
      switch (which)
      {
        case DialogIndex.ModelAid:
          m_modelAidSettingsState = ApplicationSettings.ModelAidSettings.GetCurrentState();
          // The ONE_VIEW snapshot is refreshed only here and in the All branch.
          // ApplyOneViewEnabledIfChanged compares against the value read at that point.
          ReadOneViewEnabled();
          break;
        case DialogIndex.Nudge:
          m_modelAidSettingsState = ApplicationSettings.ModelAidSettings.GetCurrentState();
          break;
        case DialogIndex.SmartTrack:
          m_appearanceSettingsState = ApplicationSettings.AppearanceSettings.GetCurrentState();
          m_smartTrackSettingsState = ApplicationSettings.SmartTrackSettings.GetCurrentState();
          break;
        case DialogIndex.Cursor:
          m_cursorTooltipSettingsState = ApplicationSettings.CursorTooltipSettings.GetCurrentState();
          break;
        case DialogIndex.Gumball:
          // The Gumball page spans three groups: the model-aid gumball booleans,
          // RotateViewAroundAutogumball in view state, and the gumball appearance values.
          m_modelAidSettingsState = ApplicationSettings.ModelAidSettings.GetCurrentState();
          m_viewSettingsState = ApplicationSettings.ViewSettings.GetCurrentState();
          m_gumballSettingsState = ApplicationSettings.GumballSettings.GetCurrentState();
          break;
        case DialogIndex.All:
        default:
          m_modelAidSettingsState = ApplicationSettings.ModelAidSettings.GetCurrentState();
          m_appearanceSettingsState = ApplicationSettings.AppearanceSettings.GetCurrentState();
          m_smartTrackSettingsState = ApplicationSettings.SmartTrackSettings.GetCurrentState();
          m_cursorTooltipSettingsState = ApplicationSettings.CursorTooltipSettings.GetCurrentState();
          m_viewSettingsState = ApplicationSettings.ViewSettings.GetCurrentState();
          m_gumballSettingsState = ApplicationSettings.GumballSettings.GetCurrentState();
          ReadOneViewEnabled();
          break;
      }
    }

    /// <summary>
    /// Puts defaults into memory for the chosen page, then saves and reads them back. Because
    /// SaveSettings merges, restoring Nudge replaces the whole model-aid state with defaults but
    /// stores defaults only for the nudge fields. The ReadSettings that follows reloads the merged
    /// result, so the other model-aid fields show their stored values again.
    /// </summary>
    public void RestoreDefaults(DialogIndex which)
    {
      switch (which)
      {
        case DialogIndex.ModelAid:
          m_modelAidSettingsState = ApplicationSettings.ModelAidSettings.GetDefaultState();
          // ONE_VIEW defaults to off. SaveSettings(ModelAid) persists this only if the value last
          // loaded was true.
          m_one_view_enabled = false;
          break;
        case DialogIndex.Nudge:
          m_modelAidSettingsState = ApplicationSettings.ModelAidSettings.GetDefaultState();
          break;
        case DialogIndex.SmartTrack:
          m_appearanceSettingsState = ApplicationSettings.AppearanceSettings.GetDefaultState();
          m_smartTrackSettingsState = ApplicationSettings.SmartTrackSettings.GetDefaultState();
          break;
        case DialogIndex.Cursor:
          m_cursorTooltipSettingsState = ApplicationSettings.CursorTooltipSettings.GetDefaultState();
          break;
        case DialogIndex.Gumball:
          m_modelAidSettingsState = ApplicationSettings.ModelAidSettings.GetDefaultState();
          // Only RotateViewAroundAutogumball is reset; the rest of the view state is taken from
          // current settings so that this page leaves unrelated view options alone.
          m_viewSettingsState = ApplicationSettings.ViewSettings.GetCurrentState();
          m_viewSettingsState.RotateViewAroundAutogumball = ApplicationSettings.ViewSettings.GetDefaultState().RotateViewAroundAutogumball;
          m_gumballSettingsState = ApplicationSettings.GumballSettings.GetDefaultState();
          break;
        case DialogIndex.All:
        default:
          m_modelAidSettingsState = ApplicationSettings.ModelAidSettings.GetDefaultState();
          m_appearanceSettingsState = ApplicationSettings.AppearanceSettings.GetDefaultState();
          m_smartTrackSettingsState = ApplicationSettings.SmartTrackSettings.GetDefaultState();
          m_cursorTooltipSettingsState = ApplicationSettings.CursorTooltipSettings.GetDefaultState();
          m_viewSettingsState = ApplicationSettings.ViewSettings.GetDefaultState();
          m_gumballSettingsState = ApplicationSettings.GumballSettings.GetDefaultState();
          // Reset ONE_VIEW together with the rest; SaveSettings(which) below persists it.
          m_one_view_enabled = false;
          break;
      }
      // Saving has to come before reading. Reading first would overwrite the defaults just set
      // with the old stored values, and nothing would change.
      SaveSettings(which);
      ReadSettings(which);
    }

    /// <summary>
    /// OrthoAngle is stored in radians and exposed in degrees; for example, a stored π/2 reads as
    /// 90.
    /// </summary>
    public double OrthoDegrees
    {
      get => RhinoMath.ToDegrees(m_modelAidSettingsState.OrthoAngle);
      set
      {
        // The incoming degrees are compared exactly with the converted stored angle. Setting the
        // value already shown returns early, with no SetProperty call and no conversion.
        if (value == RhinoMath.ToDegrees(m_modelAidSettingsState.OrthoAngle))
          return;
        // n starts as the stored radians. When SetProperty reports a change, n is taken as degrees
        // and converted back for storage; for example, n holding 45 stores about 0.7854.
        var n = m_modelAidSettingsState.OrthoAngle;
        if (SetProperty(value, ref n))
          m_modelAidSettingsState.OrthoAngle = RhinoMath.ToRadians(n);
      }
    }

    /// <summary>
    /// Maps the boolean to an index for binding: 1 means true. Every other integer, including 0, 2
    /// or -1, sets false.
    /// </summary>
    public int UniversalConstructionPlaneMode
    {
      get => m_modelAidSettingsState.UniversalConstructionPlaneMode ? 1 : 0;
      set => m_modelAidSettingsState.UniversalConstructionPlaneMode = value == 1;
    }

    /// <summary>
    /// Plain accessor with no change notification. The value reaches storage only through
    /// SaveSettings for ModelAid or All.
    /// </summary>
    public bool OneViewEnabled
    {
      get => m_one_view_enabled;
      set => m_one_view_enabled = value;
    }

    private void ReadOneViewEnabled()
    {
      // A missing key, or one TryGetBool cannot read, gives false because of the && short circuit.
      m_one_view_enabled = RhinoAppSettings.TryGetBool(OneViewEnabledKey, out var val) && val;
      // Snapshot the persisted value so ApplyOneViewEnabledIfChanged can skip the write
      // when the user did not touch the checkbox.
      m_one_view_enabled_loaded = m_one_view_enabled;
    }

    // Persist only when the checkbox state differs from what was loaded.
    // Uses the hook when one is installed, otherwise writes the setting directly.
    private void ApplyOneViewEnabledIfChanged()
    {
      // When nothing changed, neither the hook nor the stored setting is touched.
      if (m_one_view_enabled == m_one_view_enabled_loaded)
        return;
      // An installed hook handles the write entirely, and the direct RhinoAppSettings branch is
      // skipped.
      if (OneViewHooks.SetEnabled != null)
      {
        OneViewHooks.SetEnabled(m_one_view_enabled);
      }
      else
      {
        // Registers false as the key's default before the actual value is written.
        RhinoAppSettings.SetDefault(OneViewEnabledKey, false);
        RhinoAppSettings.SetBool(OneViewEnabledKey, m_one_view_enabled);
      }
      // Moving the snapshot forward means a second save with the same value, such as
      // RestoreDefaults followed by a save of All, does not write again.
      m_one_view_enabled_loaded = m_one_view_enabled;
    }


    /// <summary>
    /// Same 0/1 index mapping as UniversalConstructionPlaneMode: 1 means true, any other value
    /// false.
    /// </summary>
    public int AltPlusArrow
    {
      get => m_modelAidSettingsState.AltPlusArrow ? 1 : 0;
      set => m_modelAidSettingsState.AltPlusArrow = value == 1;
    }
    /// <summary>
    /// Inverse of Osnap. OsnapRunScript's Disabled toggle goes through this property, so choosing
    /// Yes there stores Osnap as false.
    /// </summary>
    public bool DisableOsnaps
    {
      get => !m_modelAidSettingsState.Osnap;
      set => m_modelAidSettingsState.Osnap = !value;
    }

    /// <summary>
    /// Inverted index mapping: 0 means snappy gumball on and 1 means off. A stored true reads as 0.
    /// Setting 0 stores true, and any other integer stores false.
    /// </summary>
    public int SnappyGumballEnabled
    {
      get => !m_modelAidSettingsState.SnappyGumballEnabled ? 1 : 0;
      set => m_modelAidSettingsState.SnappyGumballEnabled = value == 0;
    }

    /// <summary>
    /// SmartTrack colors are held as System.Drawing colors and exposed as Eto colors for binding.
    /// The setter converts back with ToSystemDrawing.
    /// </summary>
    public Color LineColor
    {
      get => m_smartTrackSettingsState.LineColor.ToEto();
      set
      {
        // The comparison is made against the converted stored color, so setting the color already
        // shown neither writes nor raises a property change.
        var c = m_smartTrackSettingsState.LineColor.ToEto();
        if (value == c) return;
        m_smartTrackSettingsState.LineColor = value.ToSystemDrawing();
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// Same convert, compare and notify pattern as LineColor, for tangent and perpendicular lines.
    /// </summary>
    public Color TanPerpLineColor
    {
      get => m_smartTrackSettingsState.TanPerpLineColor.ToEto();
      set
      {
        var c = m_smartTrackSettingsState.TanPerpLineColor.ToEto();
        if (value == c) return;
        m_smartTrackSettingsState.TanPerpLineColor = value.ToSystemDrawing();
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// Same pattern for point color; the SmartTrack branch of SaveSettings writes it whole with the
    /// rest of that state.
    /// </summary>
    public Color PointColor
    {
      get => m_smartTrackSettingsState.PointColor.ToEto();
      set
      {
        var c = m_smartTrackSettingsState.PointColor.ToEto();
        if (value == c) return;
        m_smartTrackSettingsState.PointColor = value.ToSystemDrawing();
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// Same pattern for the active point color.
    /// </summary>
    public Color ActivePointColor
    {
      get => m_smartTrackSettingsState.ActivePointColor.ToEto();
      set
      {
        var c = m_smartTrackSettingsState.ActivePointColor.ToEto();
        if (value == c) return;
        m_smartTrackSettingsState.ActivePointColor = value.ToSystemDrawing();
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// Written with an if block rather than an early return, but with the same effect: it writes
    /// and notifies only on a real change.
    /// </summary>
    public Color GuideColor
    {
      get => m_smartTrackSettingsState.GuideColor.ToEto();
      set
      {
        var c = m_smartTrackSettingsState.GuideColor.ToEto();
        if (value != c)
        {
          m_smartTrackSettingsState.GuideColor = value.ToSystemDrawing();
          RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// Gumball colors live in m_gumballSettingsState. MergeGumballOwnedFields includes all four
    /// gumball colors, so they persist on the Gumball and All saves.
    /// </summary>
    public Color XAxisColor
    {
      get => m_gumballSettingsState.XAxisColor.ToEto();
      set
      {
        var c = m_gumballSettingsState.XAxisColor.ToEto();
        if (value != c)
        {
          m_gumballSettingsState.XAxisColor = value.ToSystemDrawing();
          RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// Same pattern as XAxisColor for the Y axis.
    /// </summary>
    public Color YAxisColor
    {
      get => m_gumballSettingsState.YAxisColor.ToEto();
      set
      {
        var c = m_gumballSettingsState.YAxisColor.ToEto();
        if (value != c)
        {
          m_gumballSettingsState.YAxisColor = value.ToSystemDrawing();
          RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// Same pattern as XAxisColor for the Z axis.
    /// </summary>
    public Color ZAxisColor
    {
      get => m_gumballSettingsState.ZAxisColor.ToEto();
      set
      {
        var c = m_gumballSettingsState.ZAxisColor.ToEto();
        if (value != c)
        {
          m_gumballSettingsState.ZAxisColor = value.ToSystemDrawing();
          RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// Same pattern for the menu ball color, which is also one of the merged gumball fields.
    /// </summary>
    public Color MenuBallColor
    {
      get => m_gumballSettingsState.MenuBallColor.ToEto();
      set
      {
        var c = m_gumballSettingsState.MenuBallColor.ToEto();
        if (value != c)
        {
          m_gumballSettingsState.MenuBallColor = value.ToSystemDrawing();
          RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// Cursor tooltip colors are saved whole by SaveSettings(Cursor) or All, with no merge.
    /// </summary>
    public Color BackgroundColor
    {
      get => m_cursorTooltipSettingsState.BackgroundColor.ToEto();
      set
      {
        var c = m_cursorTooltipSettingsState.BackgroundColor.ToEto();
        if (value != c)
        {
          m_cursorTooltipSettingsState.BackgroundColor = value.ToSystemDrawing();
          RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// Same pattern as BackgroundColor for the tooltip text.
    /// </summary>
    public Color TextColor
    {
      get => m_cursorTooltipSettingsState.TextColor.ToEto();
      set
      {
        var c = m_cursorTooltipSettingsState.TextColor.ToEto();
        if (value != c)
        {
          m_cursorTooltipSettingsState.TextColor = value.ToSystemDrawing();
          RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// Reads through AppearanceState and casts the stored length to int. It is saved by the
    /// SmartTrack and All branches of SaveSettings, which write appearance state.
    /// </summary>
    public int CrosshairScreenLength
    {
      get => (int)(AppearanceState.CrosshairScreenLength);
      set => AppearanceState.CrosshairScreenLength = value;
    }

    /// <summary>
    /// Returns true as written. CursorToolTipsRunScript checks it before adding its color options.
    /// </summary>
    public static bool IsThemeActive
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// A new pair is built on each read. The RunScript methods pass No as the off label and Yes as
    /// the on label to OptionToggle, so a true value shows as Yes.
    /// </summary>
    public static LocalizeStringPair YesOption => Localization.LocalizeCommandOptionValue("Yes", 5282);
    public static LocalizeStringPair NoOption => Localization.LocalizeCommandOptionValue("No", 5283);

    /// <summary>
    /// Command-line counterpart of the Gumball page. Each option is seeded from the in-memory
    /// state, and each pick copies the option's new value back into that state. Enter ends with
    /// Success and every other ending gives Cancel. Nothing is persisted here; edits stay in memory
    /// until SaveSettings runs.
    /// </summary>
    public Rhino.Commands.Result GumballRunScript(RhinoDoc doc, RunMode mode)
    {
      var rc = Rhino.Commands.Result.Success;

      #region Build Dialog
      GetOption getOption = new GetOption();
      // Pressing Enter makes Get return GetResult.Nothing, the only result that ends this prompt
      // with Success.
      getOption.AcceptNothing(true);
      // Numbers are accepted, but no branch handles one. A typed number ends the loop and, since
      // it is not Nothing, the method returns Cancel.
      getOption.AcceptNumber(true, true);
      getOption.SetCommandPrompt(Localization.LocalizeString("Choose ortho option", 5164));

      var autoGumballEnabled = new OptionToggle(ModelAidsState.AutoGumballEnabled, NoOption, YesOption);
      var iAutoGumballEnabled = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("EnableGumball", 5205), ref autoGumballEnabled);

      // RotateViewAroundAutogumball is seeded from view state, not model-aid state, in line with
      // the way SaveSettings(Gumball) splits the groups.
      var rotateViewAroundGumball = new OptionToggle(ViewState.RotateViewAroundAutogumball, NoOption, YesOption);
      var iRotateViewAroundGumball = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("RotateViewAroundGumball", 5206), ref rotateViewAroundGumball);

      var gumballExtrudeMergeFaces = new OptionToggle(ModelAidsState.GumballExtrudeMergeFaces, NoOption, YesOption);
      var iGumballExtrudeMergeFaces = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("GumballExtrudeMergeFaces", 5207), ref gumballExtrudeMergeFaces);

      var snappyGumballEnabled = new OptionToggle(ModelAidsState.SnappyGumballEnabled, NoOption, YesOption);
      var iSnappyGumballEnabled = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("SnappyGumball", 5208), ref snappyGumballEnabled);

      var xAxisColor = new OptionColor(GumballState.XAxisColor);
      var yAxisColor = new OptionColor(GumballState.YAxisColor);
      var zAxisColor = new OptionColor(GumballState.ZAxisColor);
      var menuBallColor = new OptionColor(GumballState.MenuBallColor);
      // The color indices start at -1 and are replaced right below by the indices AddOptionColor
      // returns.
      int iXAxisColor = -1;
      int iYAxisColor = -1;
      int iZAxisColor = -1;
      int iMenuBallColor = -1;
      iXAxisColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("XAxisColor", 5209), ref xAxisColor, Localization.LocalizeString("X-axis color", 5165));
      iYAxisColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("YAxisColor", 5210), ref yAxisColor, Localization.LocalizeString("Y-axis color", 5166));
      iZAxisColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("ZAxisColor", 5211), ref zAxisColor, Localization.LocalizeString("Z-axis color", 5167));
      iMenuBallColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("MenuBallColor", 5212), ref menuBallColor, Localization.LocalizeString("Menu ball color", 5168));

      // Most size and location values are integer options. PlaneVisibilityAngle, a few lines down,
      // is the one double option.
      var gumballRadius = new OptionInteger(GumballState.GumballRadius);
      var iGumballRadius = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("Radius", 5213), ref gumballRadius, Localization.LocalizeString("Gumball radius", 5169));
      var tipLength = new OptionInteger(GumballState.TipLength);
      var iTipLength = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("TipLength", 5214), ref tipLength, Localization.LocalizeString("Gumball arrow tip length", 5170));
      var tipWidth = new OptionInteger(GumballState.TipWidth);
      var iTipWidth = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("TipWidth", 5215), ref tipWidth, Localization.LocalizeString("Gumball arrow tip width", 5171));
      var scaleHandleSize = new OptionInteger(GumballState.ScaleHandleSize);
      var iScaleHandleSize = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("ScaleHandleSize", 5216), ref scaleHandleSize, Localization.LocalizeString("Gumball scale handle size", 5172));
      var planeLocation = new OptionInteger(GumballState.PlaneLocation);
      var iPlaneLocation = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("PlaneLocation", 5217), ref planeLocation, Localization.LocalizeString("Gumball planar translation control location", 5173));
      var planeSize = new OptionInteger(GumballState.PlaneSize);
      var iPlaneSize = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("PlaneSize", 5218), ref planeSize, Localization.LocalizeString("Gumball planar translation control size", 5174));
      var planeVisibilityAngle = new OptionDouble(GumballState.PlaneVisibilityAngle);
      var iPlaneVisibilityAngle = getOption.AddOptionDouble(Localization.LocalizeCommandOptionName("PlaneVisibilityAngle", 5219), ref planeVisibilityAngle, Localization.LocalizeString("Gumball planar translation control visibility angle", 5175));
      var axisThickness = new OptionInteger(GumballState.AxisThickness);
      var iAxisThickness = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("AxisThickness", 5220), ref axisThickness, Localization.LocalizeString("Gumball axis thickness", 5176));
      var arcThickness = new OptionInteger(GumballState.ArcThickness);
      var iArcThickness = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("ArcThickness", 5221), ref arcThickness, Localization.LocalizeString("Gumball arc thickness", 5177));
      var menuBallLocation = new OptionInteger(GumballState.MenuBallLocation);
      var iMenuBallLocation = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("MenuBallLocation", 5222), ref menuBallLocation, Localization.LocalizeString("Gumball menu ball location", 5178));
      var menuBallSize = new OptionInteger(GumballState.MenuBallSize);
      var iMenuBallSize = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("MenuBallSize", 5223), ref menuBallSize, Localization.LocalizeString("Gumball menu ball size", 5179));
      var extrudeBallSize = new OptionInteger(GumballState.ExtrudeBallSize);
      var iExtrudeBallSize = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("ExtrudeBallSize", 5224), ref extrudeBallSize, Localization.LocalizeString("Gumball extrude ball size", 5180));

      // get options until a number or enter is pressed
      GetResult result = GetResult.Option;
      // result starts as Option so that the loop runs once. It keeps prompting while the user
      // picks options and stops on Enter, cancel or any other result.
      while (GetResult.Option == result)
      {
        result = getOption.Get();
        if (GetResult.Option == result)
        {
          // The picked index is matched against the index each Add call returned when the option
          // was built.
          var optIndex = getOption.OptionIndex();
          if (iAutoGumballEnabled == optIndex)
          {
            ModelAidsState.AutoGumballEnabled = autoGumballEnabled.CurrentValue;
          }
          else if (iRotateViewAroundGumball == optIndex)
          {
            // This edit goes into view state, which SaveSettings(Gumball) writes whole.
            ViewState.RotateViewAroundAutogumball = rotateViewAroundGumball.CurrentValue;
          }
          else if (iGumballExtrudeMergeFaces == optIndex)
          {
            ModelAidsState.GumballExtrudeMergeFaces = gumballExtrudeMergeFaces.CurrentValue;
          }
          else if (iSnappyGumballEnabled == optIndex)
          {
            ModelAidsState.SnappyGumballEnabled = snappyGumballEnabled.CurrentValue;
          }
          else if (iXAxisColor == optIndex)
          {
            GumballState.XAxisColor = xAxisColor.CurrentValue;
          }
          else if (iYAxisColor == optIndex)
          {
            GumballState.YAxisColor = yAxisColor.CurrentValue;
          }
          else if (iZAxisColor == optIndex)
          {
            GumballState.ZAxisColor = zAxisColor.CurrentValue;
          }
          else if (iMenuBallColor == optIndex)
          {
            GumballState.MenuBallColor = menuBallColor.CurrentValue;
          }
          else if (iGumballRadius == optIndex)
          {
            GumballState.GumballRadius = gumballRadius.CurrentValue;
          }
          else if (iTipLength == optIndex)
          {
            GumballState.TipLength = tipLength.CurrentValue;
          }
          else if (iTipWidth == optIndex)
          {
            GumballState.TipWidth = tipWidth.CurrentValue;
          }
          else if (iScaleHandleSize == optIndex)
          {
            GumballState.ScaleHandleSize = scaleHandleSize.CurrentValue;
          }
          else if (iPlaneLocation == optIndex)
          {
            GumballState.PlaneLocation = planeLocation.CurrentValue;
          }
          else if (iPlaneSize == optIndex)
          {
            GumballState.PlaneSize = planeSize.CurrentValue;
          }
          else if (iPlaneVisibilityAngle == optIndex)
          {
            GumballState.PlaneVisibilityAngle = planeVisibilityAngle.CurrentValue;
          }
          else if (iAxisThickness == optIndex)
          {
            GumballState.AxisThickness = axisThickness.CurrentValue;
          }
          else if (iArcThickness == optIndex)
          {
            GumballState.ArcThickness = arcThickness.CurrentValue;
          }
          else if (iMenuBallLocation == optIndex)
          {
            GumballState.MenuBallLocation = menuBallLocation.CurrentValue;
          }
          else if (iMenuBallSize == optIndex)
          {
            GumballState.MenuBallSize = menuBallSize.CurrentValue;
          }
          else if (iExtrudeBallSize == optIndex)
          {
            GumballState.ExtrudeBallSize = extrudeBallSize.CurrentValue;
          }
        }
      }
      // Only Enter counts as success. Cancel, a typed number or any other result maps to Cancel.
      if (GetResult.Nothing != result)
        rc = Rhino.Commands.Result.Cancel;
      #endregion Build Dialog

      return rc;
    }

    /// <summary>
    /// Command-line counterpart of the Cursor page. It follows the same seed, loop and copy-back
    /// pattern as GumballRunScript and writes only to cursor-tooltip state in memory.
    /// </summary>
    public Rhino.Commands.Result CursorToolTipsRunScript(RhinoDoc doc, RunMode mode)
    {
      var rc = Rhino.Commands.Result.Success;

      #region Build Dialog

      GetOption getOption = new GetOption();
      getOption.AcceptNothing(true);
      getOption.AcceptNumber(true, true);
      getOption.SetCommandPrompt(Localization.LocalizeString("Choose cursor tooltip option", 5181));

      var osnapPane = new OptionToggle(CursorTooltipState.OsnapPane, NoOption, YesOption);
      var iosnapPane = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("OsnapPane", 5225), ref osnapPane);

      var distancePane = new OptionToggle(CursorTooltipState.DistancePane, NoOption, YesOption);
      var iDistancePane = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("DistancePane", 5226), ref distancePane);

      var pointPane = new OptionToggle(CursorTooltipState.PointPane, NoOption, YesOption);
      var iPointPane = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("PointPane", 5227), ref pointPane);

      var relativePointPane = new OptionToggle(CursorTooltipState.RelativePointPane, NoOption, YesOption);
      var iRelativePointPane = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("RelativePointPane", 5228), ref relativePointPane);

      var commandPromptPane = new OptionToggle(CursorTooltipState.CommandPromptPane, NoOption, YesOption);
      var iCommandPromptPane = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("CommandPromptPane", 5229), ref commandPromptPane);

      var autoSuppress = new OptionToggle(CursorTooltipState.AutoSuppress, NoOption, YesOption);
      var iAutoSuppress = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("AutoSuppress", 5230), ref autoSuppress);

      var enableToolTips = new OptionToggle(CursorTooltipState.EnableGumballToolTips, NoOption, YesOption);
      var iEnableToolTips = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("Gumball", 5231), ref enableToolTips);

      // The Offset point is split into separate X and Y integer options, each seeded from one
      // coordinate.
      var crossXOffset = new OptionInteger(CursorTooltipState.Offset.X);
      var iCrossXOffset = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("XOffset", 5232), ref crossXOffset, Localization.LocalizeString("X offset", 5182));

      var crossYOffset = new OptionInteger(CursorTooltipState.Offset.Y);
      var iCrossYOffset = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("YOffset", 5233), ref crossYOffset, Localization.LocalizeString("Y offset", 5183));

      var backgroundColor = new OptionColor(CursorTooltipState.BackgroundColor);
      var textColor = new OptionColor(CursorTooltipState.TextColor);

      // The color indices stay -1 when the color options are not added.
      int iBackgroundColor = -1;
      int iTextColor = -1;

      // The two color options are added only when IsThemeActive is false.
      if (!IsThemeActive)
      {
        iBackgroundColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("BackgroundColor", 5234), ref backgroundColor, Localization.LocalizeString("Background color", 5184));
        iTextColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("TextColor", 5235), ref textColor, Localization.LocalizeString("Text color", 5185));
      }

      // get options until a number or enter is pressed
      GetResult result = GetResult.Option;
      while (GetResult.Option == result)
      {
        result = getOption.Get();
        if (GetResult.Option == result)
        {
          var optIndex = getOption.OptionIndex();
          if (iosnapPane == optIndex)
          {
            CursorTooltipState.OsnapPane = osnapPane.CurrentValue;
          }
          else if (iDistancePane == optIndex)
          {
            CursorTooltipState.DistancePane = distancePane.CurrentValue;
          }
          else if (iPointPane == optIndex)
          {
            CursorTooltipState.PointPane = pointPane.CurrentValue;
          }
          else if (iRelativePointPane == optIndex)
          {
            CursorTooltipState.RelativePointPane = relativePointPane.CurrentValue;
          }
          else if (iCommandPromptPane == optIndex)
          {
            CursorTooltipState.CommandPromptPane = commandPromptPane.CurrentValue;
          }
          else if (iAutoSuppress == optIndex)
          {
            CursorTooltipState.AutoSuppress = autoSuppress.CurrentValue;
          }
          else if (iEnableToolTips == optIndex)
          {
            CursorTooltipState.EnableGumballToolTips = enableToolTips.CurrentValue;
          }
          else if (iCrossXOffset == optIndex || iCrossYOffset == optIndex)
          {
            // Either offset option rebuilds the whole point from both current option values, so
            // editing one keeps the other. Example: with Offset at (10, 20), setting X to 15
            // stores (15, 20).
            CursorTooltipState.Offset = new System.Drawing.Point(crossXOffset.CurrentValue, crossYOffset.CurrentValue);
          }
          else if (iBackgroundColor == optIndex)
          {
            CursorTooltipState.BackgroundColor = backgroundColor.CurrentValue;
          }
          else if (iTextColor == optIndex)
          {
            CursorTooltipState.TextColor = textColor.CurrentValue;
          }
        }
      }
      // As in the other prompts, any ending other than Enter returns Cancel.
      if (GetResult.Nothing != result)
        rc = Rhino.Commands.Result.Cancel;
      #endregion Build Dialog

      return rc;
    }

    /// <summary>
    /// Command-line counterpart of the SmartTrack page. Unlike the gumball, cursor, nudge and ortho
    /// prompts it makes no AcceptNumber call. Each pick writes only to SmartTrack state in memory.
    /// </summary>
    public Rhino.Commands.Result SmartTrackRunScript(RhinoDoc doc, RunMode mode)
    {
      var rc = Rhino.Commands.Result.Success;

      #region Build Dialog
      GetOption getOption = new GetOption();
      getOption.AcceptNothing(true);
      getOption.SetCommandPrompt(Localization.LocalizeString("Choose SmartTrack option", 5186));

      var useSmartTrack = new OptionToggle(SmartTrackState.UseSmartTrack, NoOption, YesOption);
      var iUseSmartTrack = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("EnableSmartTrack", 5236), ref useSmartTrack);

      var activationDelayMilliseconds = new OptionInteger(SmartTrackState.ActivationDelayMilliseconds);
      var iActivationDelayMilliseconds = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("ActivationDelay", 5237), ref activationDelayMilliseconds, Localization.LocalizeString("Activation delay", 5187));

      var maxSmartPoints = new OptionInteger(SmartTrackState.MaxSmartPoints);
      var iMaxSmartPoints = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("MaxSmartPoints", 5238), ref maxSmartPoints, Localization.LocalizeString("Maximum number of smart points", 5188));

      var useDottedLines = new OptionToggle(SmartTrackState.UseDottedLines, NoOption, YesOption);
      var iUseDottedLines = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("DottedLines", 5239), ref useDottedLines);

      // All five SmartTrack colors are built as OptionColor objects first. Their indices are
      // assigned in a second step, in the same order the pick chain tests them.
      var lineColor = new OptionColor(SmartTrackState.LineColor);
      var tanPerpLineColor = new OptionColor(SmartTrackState.TanPerpLineColor);
      var pointColor = new OptionColor(SmartTrackState.PointColor);
      var activePointColor = new OptionColor(SmartTrackState.ActivePointColor);
      var guideColor = new OptionColor(SmartTrackState.GuideColor);
      int iLineColor = -1;
      int iTanPerpLineColor = -1;
      int iPointColor = -1;
      int iActivePointColor = -1;
      int iGuideColor = -1;
      iLineColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("LineColor", 5240), ref lineColor, Localization.LocalizeString("Line color", 5189));
      iTanPerpLineColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("TanPerpLineColor", 5241), ref tanPerpLineColor, Localization.LocalizeString("Tan and perp line color", 5190));
      iPointColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("PointColor", 5242), ref pointColor, Localization.LocalizeString("Point color", 5191));
      iActivePointColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("ActivePointColor", 5243), ref activePointColor, Localization.LocalizeString("Active point color", 5192));
      iGuideColor = getOption.AddOptionColor(Localization.LocalizeCommandOptionName("GuideColor", 5244), ref guideColor, Localization.LocalizeString("Guide color", 5193));

      var smartBasePoint = new OptionToggle(SmartTrackState.SmartBasePoint, NoOption, YesOption);
      var iSmartBasePoint = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("SmartBasePoint", 5245), ref smartBasePoint);

      var smartOrtho = new OptionToggle(SmartTrackState.SmartOrtho, NoOption, YesOption);
      var iSmartOrtho = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("SmartOrtho", 5246), ref smartOrtho);

      var smartTangents = new OptionToggle(SmartTrackState.SmartTangents, NoOption, YesOption);
      var iSmartTangents = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("SmartTangents", 5247), ref smartTangents);

      var parallels = new OptionToggle(SmartTrackState.Parallels, NoOption, YesOption);
      var iParallels = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("Parallels", 5248), ref parallels);

      var semiPermanentPoints = new OptionToggle(SmartTrackState.SemiPermanentPoints, NoOption, YesOption);
      var iSemiPermanentPoints = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("Semi-PermanentPoints", 5249), ref semiPermanentPoints);

      var smartPointAtCPlaneOrigin = new OptionToggle(SmartTrackState.SmartPointAtCPlaneOrigin, NoOption, YesOption);
      var iSmartPointAtCPlaneOrigin = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("SmartPointAtCPlaneOrigin", 5250), ref smartPointAtCPlaneOrigin);

      // get options until a number or enter is pressed
      GetResult result = GetResult.Option;
      // Same loop as the other prompts: it repeats while options are picked and exits on any other
      // result.
      while (GetResult.Option == result)
      {
        result = getOption.Get();
        if (GetResult.Option == result)
        {
          var optIndex = getOption.OptionIndex();
          if (iUseSmartTrack == optIndex)
          {
            SmartTrackState.UseSmartTrack = useSmartTrack.CurrentValue;
          }
          else if (iActivationDelayMilliseconds == optIndex)
          {
            SmartTrackState.ActivationDelayMilliseconds = activationDelayMilliseconds.CurrentValue;
          }
          else if (iMaxSmartPoints == optIndex)
          {
            SmartTrackState.MaxSmartPoints = maxSmartPoints.CurrentValue;
          }
          else if (iUseDottedLines == optIndex)
          {
            SmartTrackState.UseDottedLines = useDottedLines.CurrentValue;
          }
          else if (iLineColor == optIndex)
          {
            SmartTrackState.LineColor = lineColor.CurrentValue;
          }
          else if (iTanPerpLineColor == optIndex)
          {
            SmartTrackState.TanPerpLineColor = tanPerpLineColor.CurrentValue;
          }
          else if (iPointColor == optIndex)
          {
            SmartTrackState.PointColor = pointColor.CurrentValue;
          }
          else if (iActivePointColor == optIndex)
          {
            SmartTrackState.ActivePointColor = activePointColor.CurrentValue;
          }
          else if (iGuideColor == optIndex)
          {
            SmartTrackState.GuideColor = guideColor.CurrentValue;
          }
          else if (iSmartBasePoint == optIndex)
          {
            SmartTrackState.SmartBasePoint = smartBasePoint.CurrentValue;
          }
          else if (iSmartOrtho == optIndex)
          {
            SmartTrackState.SmartOrtho = smartOrtho.CurrentValue;
          }
          else if (iSmartTangents == optIndex)
          {
            SmartTrackState.SmartTangents = smartTangents.CurrentValue;
          }
          else if (iParallels == optIndex)
          {
            SmartTrackState.Parallels = parallels.CurrentValue;
          }
          else if (iSemiPermanentPoints == optIndex)
          {
            SmartTrackState.SemiPermanentPoints = semiPermanentPoints.CurrentValue;
          }
          else if (iSmartPointAtCPlaneOrigin == optIndex)
          {
            SmartTrackState.SmartPointAtCPlaneOrigin = smartPointAtCPlaneOrigin.CurrentValue;
          }
        }
      }
      if (GetResult.Nothing != result)
        rc = Rhino.Commands.Result.Cancel;
      #endregion Build Dialog

      return rc;
    }
    /// <summary>
    /// Command-line counterpart of the Nudge page. It edits only the nudge fields of model-aid
    /// state, the same set that MergeModelAidOwnedFields(Nudge) saves.
    /// </summary>
    public Rhino.Commands.Result NudgeRunScript(RhinoDoc doc, RunMode mode)
    {
      var rc = Rhino.Commands.Result.Success;

      #region Build Dialog
      GetOption getOption = new GetOption();
      getOption.AcceptNothing(true);
      getOption.AcceptNumber(true, true);
      getOption.SetCommandPrompt(Localization.LocalizeString("Choose nudge option", 5194));

      var altPlusArrows = new OptionToggle(ModelAidsState.AltPlusArrow, NoOption, YesOption);
      var iAltPlusArrows = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("AltPlusArrows", 5251), ref altPlusArrows);

      // The positions in this list are the stored NudgeMode values, so reordering it changes what
      // each stored number means.
      LocalizeStringPair[] list = new[]
      {
        Localization.LocalizeCommandOptionValue("World", 5284),
        Localization.LocalizeCommandOptionValue("CPlane", 5285),
        Localization.LocalizeCommandOptionValue("View", 5286),
        Localization.LocalizeCommandOptionValue("UVN", 5287),
        Localization.LocalizeCommandOptionValue("ControlPolygon", 5288)
      };
      // The list option opens at the stored NudgeMode position.
      var directionIndex = getOption.AddOptionList(Localization.LocalizeCommandOptionName("Direction", 5252), list, ModelAidsState.NudgeMode);
      var nudgeKeyStep = new OptionDouble(ModelAidsState.NudgeKeyStep);
      var inudgeKeyStep = getOption.AddOptionDouble(Localization.LocalizeCommandOptionName("Step", 5253), ref nudgeKeyStep, Localization.LocalizeString("Nudge step", 5195));

      var shiftNudgeKeyStep = new OptionDouble(ModelAidsState.ShiftNudgeKeyStep);
      var iShiftNudgeKeyStep = getOption.AddOptionDouble(Localization.LocalizeCommandOptionName("ShiftStep", 5254), ref shiftNudgeKeyStep, Localization.LocalizeString("Nudge step with Shift key", 5196));
      var ctrlNudgeKeyStep = new OptionDouble(ModelAidsState.CtrlNudgeKeyStep);
      var iCtrlNudgeKeyStep = getOption.AddOptionDouble(Localization.LocalizeCommandOptionName("ControlStep", 5255), ref ctrlNudgeKeyStep, Localization.LocalizeString("Nudge step with Control key", 5197));

      // get options until a number or enter is pressed
      GetResult result = GetResult.Option;
      while (GetResult.Option == result)
      {
        result = getOption.Get();
        if (GetResult.Option == result)
        {
          var optIndex = getOption.OptionIndex();
          if (iAltPlusArrows == optIndex)
          {
            ModelAidsState.AltPlusArrow = altPlusArrows.CurrentValue;
          }
          else if (directionIndex == optIndex)
          {
            // A list option has no backing object, so the chosen position is read from the option
            // that was just picked.
            ModelAidsState.NudgeMode = getOption.Option().CurrentListOptionIndex;
          }
          else if (inudgeKeyStep == optIndex)
          {
            ModelAidsState.NudgeKeyStep = nudgeKeyStep.CurrentValue;
          }
          else if (iShiftNudgeKeyStep == optIndex)
          {
            ModelAidsState.ShiftNudgeKeyStep = shiftNudgeKeyStep.CurrentValue;
          }
          else if (iCtrlNudgeKeyStep == optIndex)
          {
            ModelAidsState.CtrlNudgeKeyStep = ctrlNudgeKeyStep.CurrentValue;
          }
        }
      }
      if (GetResult.Nothing != result)
        rc = Rhino.Commands.Result.Cancel;
      #endregion Build Dialog

      return rc;
    }

    /// <summary>
    /// Command-line prompt for ortho. Besides the options, it takes a typed number as the ortho
    /// angle in degrees and keeps prompting afterwards.
    /// </summary>
    public Rhino.Commands.Result OrthoRunScript(RhinoDoc doc, RunMode mode)
    {
      var rc = Rhino.Commands.Result.Success;

      #region Build Dialog
      GetOption getOption = new GetOption();
      getOption.AcceptNothing(true);
      getOption.AcceptNumber(true, true);
      getOption.SetCommandPrompt(Localization.LocalizeString("Choose ortho option", 5198));

      var orthoEnabled = new OptionToggle(ModelAidsState.Ortho, NoOption, YesOption);
      var iOrthoEnabled = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("Enabled", 5256), ref orthoEnabled);
      // Seeded through OrthoDegrees, so the prompt shows degrees while storage keeps radians.
      var orthoDegrees = new OptionDouble(OrthoDegrees);
      var iOrthoDegrees = getOption.AddOptionDouble(Localization.LocalizeCommandOptionName("OrthoAngle", 5257), ref orthoDegrees, Localization.LocalizeString("Ortho angle in degrees", 5199));

      // get options until a number or enter is pressed
      GetResult result = GetResult.Option;
      while (GetResult.Option == result)
      {
        result = getOption.Get();
        if (GetResult.Number == result)
        {
          // The typed degrees go through the OrthoDegrees setter, which stores radians. The option
          // display gets the same number, so the next prompt shows the new angle.
          orthoDegrees.CurrentValue = OrthoDegrees = getOption.Number();
          // Forcing result back to Option keeps the loop going after a number. Without it a typed
          // angle would end the prompt and be reported as Cancel.
          result = GetResult.Option;
        }
        else if (GetResult.Option == result)
        {
          var optIndex = getOption.OptionIndex();
          if (iOrthoEnabled == optIndex)
          {
            ModelAidsState.Ortho = orthoEnabled.CurrentValue;
          }
          else if (iOrthoDegrees == optIndex)
          {
            // Goes through the property so that the degree value from the option is converted to
            // radians before it is stored.
            OrthoDegrees = orthoDegrees.CurrentValue;
          }
        }
      }
      if (GetResult.Nothing != result)
        rc = Rhino.Commands.Result.Cancel;
      #endregion Build Dialog

      return rc;
    }

    /// <summary>
    /// Command-line prompt for object snap. Each pick changes model-aid state in memory.
    /// OsnapCursorMode is edited here but, unlike the other snap fields, only SaveSettings(All)
    /// persists it.
    /// </summary>
    public Rhino.Commands.Result OsnapRunScript(RhinoDoc doc, RunMode mode)
    {
      var rc = Rhino.Commands.Result.Success;

      #region Build Dialog
      GetOption getOption = new GetOption();
      getOption.AcceptNothing(true);
      getOption.SetCommandPrompt(Localization.LocalizeString("Choose object snap option", 5200));

      var osnapPickboxRadius = new OptionInteger(ModelAidsState.OsnapPickboxRadius);
      var iOsnapPickboxRadius = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("Radius", 5258), ref osnapPickboxRadius, Localization.LocalizeString("Object snap radius", 5201));

      var digitizerOsnapPickboxRadius = new OptionDouble(ModelAidsState.DigitizerOsnapPickboxRadius);
      var iDigitizerOsnapPickboxRadius = getOption.AddOptionDouble(Localization.LocalizeCommandOptionName("DigitizerSnapRadius", 5259), ref digitizerOsnapPickboxRadius, Localization.LocalizeString("3D digitizer object snap radius", 5202));

      var projectToCPlane = new OptionToggle(ModelAidsState.ProjectSnapToCPlane, NoOption, YesOption);
      var projectToCPlaneInPlanParallelViews = new OptionToggle(ModelAidsState.ProjectToCPlaneInPlanParallelViews, NoOption, YesOption);

      var projectCPlane = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("Project", 5260), ref projectToCPlane);
      var ProjectCPlaneInPlanParallelViews = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("ProjectInPlanParallelViews", 5261), ref projectToCPlaneInPlanParallelViews);

      // The toggle is seeded from the inverted DisableOsnaps view, so Yes means object snaps are
      // off.
      var disableOsnaps = new OptionToggle(DisableOsnaps, NoOption, YesOption);
      var iDisableOsnaps = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("Disabled", 5262), ref disableOsnaps);

      var osnapSnapToLocked = new OptionToggle(ModelAidsState.SnapToLocked, NoOption, YesOption);
      var iOsnapSnapToLocked = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("SnapToLocked", 5263), ref osnapSnapToLocked);

      var osnapSnapToOccluded = new OptionToggle(ModelAidsState.SnapToOccluded, NoOption, YesOption);
      var iOsnapSnapToOccluded = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("SnapToOccluded", 5264), ref osnapSnapToOccluded);

      var osnapSnapToFiltered = new OptionToggle(ModelAidsState.SnapToFiltered, NoOption, YesOption);
      var iOsnapSnapToFiltered = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("SnapToFiltered", 5265), ref osnapSnapToFiltered);

      var onlySnapToSelected = new OptionToggle(ModelAidsState.OnlySnapToSelected, NoOption, YesOption);
      var ionlySnapToSelected = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("OnlySnapToSelected", 5266), ref onlySnapToSelected);

      var nearMidIntPerpSnapToMeshes = new OptionToggle(ModelAidsState.NearMidIntPerpSnapToMeshes, NoOption, YesOption);
      var iNearMidIntPerpSnapToMeshes = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("NearMidIntPerpSnapToMeshes", 5267), ref nearMidIntPerpSnapToMeshes);

      var extendToApparent = new OptionToggle(ModelAidsState.ExtendToApparentIntersection, NoOption, YesOption);
      var iExtendToApparentWithList = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("ApparentIntersection", 5268), ref extendToApparent);

      var centerSnapToApproximations = new OptionToggle(ModelAidsState.CenterSnapToApproximations, NoOption, YesOption);
      var iCenterSnapToApproximations = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("CenterSnapToApproximations", 5269), ref centerSnapToApproximations);

      // The chosen position is cast straight to CursorMode, so the order of this list must follow
      // that enum's numeric values.
      LocalizeStringPair[] cursordisplaylist = new[]
        {
          Localization.LocalizeCommandOptionValue("None", 5289),
          Localization.LocalizeCommandOptionValue("BlackOnWhite", 5290),
          Localization.LocalizeCommandOptionValue("WhiteOnBlack", 5291)
        };
      // The list opens at the current OsnapCursorMode, taken as an integer position.
      var iosnapcursordisplay = getOption.AddOptionList(Localization.LocalizeCommandOptionName("DynamicOsnapDisplay", 5270), cursordisplaylist, (int)(ModelAidsState.OsnapCursorMode));

      var osnapHighlight = new OptionToggle(ModelAidsState.EnableOsnapHighlight, NoOption, YesOption);
      var iosnapHighlight = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("ObjectSnapHighlight", 5271), ref osnapHighlight);

      // get options until a number or enter is pressed
      GetResult result = GetResult.Option;
      while (GetResult.Option == result)
      {
        result = getOption.Get();
        if (GetResult.Option == result)
        {
          var optIndex = getOption.OptionIndex();
          if (iOsnapPickboxRadius == optIndex)
          {
            ModelAidsState.OsnapPickboxRadius = osnapPickboxRadius.CurrentValue;
          }
          else if (iDigitizerOsnapPickboxRadius == optIndex)
          {
            ModelAidsState.DigitizerOsnapPickboxRadius = digitizerOsnapPickboxRadius.CurrentValue;
          }
          else if (projectCPlane == optIndex)
          {
            ModelAidsState.ProjectSnapToCPlane = projectToCPlane.CurrentValue;
          }
          else if (ProjectCPlaneInPlanParallelViews == optIndex)
          {
            ModelAidsState.ProjectToCPlaneInPlanParallelViews = projectToCPlaneInPlanParallelViews.CurrentValue;
          }
          else if (iDisableOsnaps == optIndex)
          {
            // Assigned through DisableOsnaps so that the inversion to Osnap is applied.
            DisableOsnaps = disableOsnaps.CurrentValue;
          }
          else if (iOsnapSnapToLocked == optIndex)
          {
            ModelAidsState.SnapToLocked = osnapSnapToLocked.CurrentValue;
          }
          else if (iOsnapSnapToOccluded == optIndex)
          {
            ModelAidsState.SnapToOccluded = osnapSnapToOccluded.CurrentValue;
          }
          else if (iOsnapSnapToFiltered == optIndex)
          {
            ModelAidsState.SnapToFiltered = osnapSnapToFiltered.CurrentValue;
          }
          else if (ionlySnapToSelected == optIndex)
          {
            ModelAidsState.OnlySnapToSelected = onlySnapToSelected.CurrentValue;
          }
          else if (iNearMidIntPerpSnapToMeshes == optIndex)
          {
            ModelAidsState.NearMidIntPerpSnapToMeshes = nearMidIntPerpSnapToMeshes.CurrentValue;
          }
          else if (iExtendToApparentWithList == optIndex)
          {
            ModelAidsState.ExtendToApparentIntersection = extendToApparent.CurrentValue;
          }
          else if (iCenterSnapToApproximations == optIndex)
          {
            ModelAidsState.CenterSnapToApproximations = centerSnapToApproximations.CurrentValue;
          }
          else if (iosnapcursordisplay == optIndex)
          {
            // Turns the picked list position back into the enum, the reverse of the seeding cast.
            ModelAidsState.OsnapCursorMode = (ApplicationSettings.CursorMode)getOption.Option().CurrentListOptionIndex;
          }
          else if (iosnapHighlight == optIndex)
          {
            ModelAidsState.EnableOsnapHighlight = osnapHighlight.CurrentValue;
          }
        }
      }
      if (GetResult.Nothing != result)
        rc = Rhino.Commands.Result.Cancel;
      #endregion Build Dialog

      return rc;
    }

    /// <summary>
    /// Top-level modeling aids prompt. Toggles and the pickbox size are edited here. Picking Ortho,
    /// Osnaps, Nudge, SmartTrack, CursorTooltips or Gumball hands control to that prompt and
    /// returns its result, which ends this one. No Cancel is set here, so leaving this prompt by
    /// Enter or any other result returns Success.
    /// </summary>
    public Rhino.Commands.Result ModelingAidsRunScript(RhinoDoc doc, RunMode mode)
    {
      var rc = Rhino.Commands.Result.Success;

      #region Build Dialog
      GetOption getOption = new GetOption();
      getOption.AcceptNothing(true);
      getOption.SetCommandPrompt(Localization.LocalizeString("Choose modeling aids option", 5203));

      var gridSnapEnabled = new OptionToggle(ModelAidsState.GridSnap, NoOption, YesOption);
      var iGridSnapEnabled = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("GridSnap", 5272), ref gridSnapEnabled);

      // A plain option with no value; its index only routes the pick to OrthoRunScript.
      var iOrthoEnabled = getOption.AddOption(Localization.LocalizeCommandOptionName("Ortho", 5273));

      var planarEnabled = new OptionToggle(ModelAidsState.Planar, NoOption, YesOption);
      var iPlanarEnabled = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("Planar", 5274), ref planarEnabled);

      var iOsnaps = getOption.AddOption(Localization.LocalizeCommandOptionName("Osnaps", 5275));

      // The toggle's off label is CPlanes and its on label is Standard, so a true
      // UniversalConstructionPlaneMode shows as Standard.
      var useCPlanes = new OptionToggle(ModelAidsState.UniversalConstructionPlaneMode, Localization.LocalizeCommandOptionValue("CPlanes", 5292), Localization.LocalizeCommandOptionValue("Standard", 5293));
      var iUseCPlanes = getOption.AddOptionToggle(Localization.LocalizeCommandOptionName("CPlanes", 5276), ref useCPlanes);

      var iNudge = getOption.AddOption(Localization.LocalizeCommandOptionName("Nudge", 5277));
      var iSmartTrack = getOption.AddOption(Localization.LocalizeCommandOptionName("SmartTrack", 5278));
      var iCursor = getOption.AddOption(Localization.LocalizeCommandOptionName("CursorTooltips", 5279));
      var iGumball = getOption.AddOption(Localization.LocalizeCommandOptionName("Gumball", 5280));
      // MousePickboxRadius is not among the snap fields MergeModelAidOwnedFields saves, so only
      // SaveSettings(All) persists this value.
      var mousePickBoxRadius = new OptionInteger(ModelAidsState.MousePickboxRadius);
      var iMousePickBoxRadius = getOption.AddOptionInteger(Localization.LocalizeCommandOptionName("MousePickboxSize", 5281), ref mousePickBoxRadius, Localization.LocalizeString("Mouse pickbox size", 5204));

      // get options until a number or enter is pressed
      GetResult result = GetResult.Option;
      while (GetResult.Option == result)
      {
        result = getOption.Get();
        if (GetResult.Option == result)
        {
          var optIndex = getOption.OptionIndex();
          if (iGridSnapEnabled == optIndex)
          {
            ModelAidsState.GridSnap = gridSnapEnabled.CurrentValue;
          }
          else if (iOrthoEnabled == optIndex)
          {
            // Returning here ends the top-level prompt. Toggles edited before the jump stay in
            // memory.
            return OrthoRunScript(doc, mode);
          }
          else if (iPlanarEnabled == optIndex)
          {
            ModelAidsState.Planar = planarEnabled.CurrentValue;
          }
          else if (iOsnaps == optIndex)
          {
            return OsnapRunScript(doc, mode);
          }
          else if (iUseCPlanes == optIndex)
          {
            ModelAidsState.UniversalConstructionPlaneMode = useCPlanes.CurrentValue;
          }
          else if (iNudge == optIndex)
          {
            return NudgeRunScript(doc, mode);
          }
          else if (iSmartTrack == optIndex)
          {
            return SmartTrackRunScript(doc, mode);
          }
          else if (iCursor == optIndex)
          {
            return CursorToolTipsRunScript(doc, mode);
          }
          else if (iGumball == optIndex)
          {
            return GumballRunScript(doc, mode);
          }
          else if (iMousePickBoxRadius == optIndex)
          {
            ModelAidsState.MousePickboxRadius = mousePickBoxRadius.CurrentValue;
          }
        }
      }
      #endregion Build Dialog

      // rc is never changed in this method, so every path that reaches this point returns Success.
      return rc;
    }


    #region Named constants and formatting properties
    public static bool RunningOnWindows => Rhino.Runtime.HostUtils.RunningOnWindows;
    public static int ColorSwatchWidth => 100;
    public static int ColorSwatchHeight => -1;
    /// <summary>
    /// A new Size is built on each read.
    /// </summary>
    public static Size DialogSpacing => new Size(5, 5);
    public static int NumberWidth => 65;
    #endregion

    /// <summary>
    /// Selects which settings groups ReadSettings, SaveSettings and RestoreDefaults touch. All goes
    /// to the default branch of each switch, and so does any cast integer that is not defined, such
    /// as 7.
    /// </summary>
    public enum DialogIndex
    {
      ModelAid = 0,
      Nudge = 1,
      SmartTrack = 2,
      Cursor = 3,
      Gumball = 4,
      All = 5,
    }

    /// <summary>
    /// Selects which model-aid fields MergeModelAidOwnedFields lays over stored state. It is
    /// private because only SaveSettings passes these values.
    /// </summary>
    private enum ModelAidOwner
    {
      Snap = 0,
      Nudge = 1,
      Gumball = 2,
    }
  }
}
