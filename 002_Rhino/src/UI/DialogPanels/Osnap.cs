/*
 * Keeps a panel of object-snap toggles in step with the application's snap settings and writes
 * user changes back. Each mode property mirrors one flag of ModelAidSettings.OsnapModes, and an
 * assignment made while EventSet is false flips that flag in the settings. GetAppFilterState pulls
 * the settings into the properties with EventSet raised, so loading never writes back. It runs on
 * construction, when the OSnap status bar pane is pressed, and after app settings change. The
 * Shift and one-shot properties run a snap command script during point picking, then clear
 * themselves shortly after. Right clicks on an OSnapCheckBox go to DetermineRightClickCheckStates,
 * which switches between a single mode and a remembered set.
 */
#pragma warning disable IDE1006 // Naming Styles

using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading.Tasks;

namespace Rhino.UI.DialogPanels
{
  #region View Model

  internal class OSnapViewModel : ViewModel
  {
    /// <summary>
    /// Subscribes to the status bar hook so that pressing the OSnap pane reloads the properties,
    /// then loads them once so the panel starts in step with the settings.
    /// </summary>
    public OSnapViewModel()
    {
      StatusBar.PushStatusBarButtonHookCalled += ((_, e) =>
      {
        if (e.Pane == StatusBarPaneType.OSnap)
          GetAppFilterState();
      });
      GetAppFilterState();
    }

    #region Eto Util

    /// <summary>
    /// Resolved on every access, so it follows the active document and can be null when there is
    /// none.
    /// </summary>
    private RhinoDoc Document => RhinoDoc.ActiveDoc;

    #endregion

    #region Properties

    /// <summary>
    /// Set to true whenever either one-shot flag actually changes value; nothing in this class
    /// resets it to false.
    /// </summary>
    public bool UiLayoutIsDirty { get; set; }

    public bool OneShotFilterActive
    {
      get => m_one_shot_filter_active;
      set
      {
        // SetProperty returns false for an unchanged value, so reassigning the same value does not
        // mark the layout dirty.
        if (!this.SetProperty(value, ref m_one_shot_filter_active, nameof(OneShotFilterActive)))
          return;

        this.UiLayoutIsDirty = true;
      }
    }
    private bool m_one_shot_filter_active;

    public bool OneShotPersistentActive
    {
      get => m_one_shot_persistent_active;
      set
      {
        if (!this.SetProperty(value, ref m_one_shot_persistent_active, nameof(OneShotPersistentActive)))
          return;

        this.UiLayoutIsDirty = true;
      }
    }
    private bool m_one_shot_persistent_active;

    /// <summary>
    /// Every mode property follows this pattern. An unchanged value returns early, and EventSet
    /// blocks write-back while GetAppFilterState is loading. Otherwise the mode bit is XOR-flipped,
    /// so the property and the settings flag must already agree. Example: with End on in settings,
    /// loading sets End to true with no toggle; the user then unchecks it, End becomes false, and
    /// ToggleModeState clears the End bit.
    /// </summary>
    public bool End
    {
      get => m_end;
      set
      {
        if (!SetProperty(value, ref m_end))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.End);
      }
    }
    private bool m_end;
    /// <summary>
    /// A momentary button: setting it to true runs the snap script and queues a reset to false.
    /// That later false assignment passes SetProperty but skips the script branch, so the script
    /// runs once per press.
    /// </summary>
    public bool EndShift
    {
      get => m_end_shift;
      set
      {
        if (!this.SetProperty(value, ref m_end_shift))
          return;

        if (value is true)
        {
          // RunScript does nothing unless the active document is inside GetPoint, but the button
          // still resets either way.
          RunScript("_EndSnap");
          DelayedUncheck(() => { this.EndShift = false; });
        }

      }
    }
    private bool m_end_shift;

    /// <summary>
    /// Same pattern as End, bound to the Near flag; the Shift partner below runs the matching
    /// one-shot script.
    /// </summary>
    public bool Near
    {
      get => m_near;
      set
      {
        if (!SetProperty(value, ref m_near))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.Near);
      }
    }
    private bool m_near;

    public bool NearShift
    {
      get => m_near_shift;
      set
      {
        if (!this.SetProperty(value, ref m_near_shift))
          return;

        if (value is true)
        {
          RunScript("_NearSnap");
          DelayedUncheck(() => { this.NearShift = false; });
        }
      }
    }
    private bool m_near_shift;

    public bool Mid
    {
      get => m_mid;
      set
      {
        if (!SetProperty(value, ref m_mid))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.Midpoint);
      }
    }
    private bool m_mid;

    public bool MidShift
    {
      get => m_mid_shift;
      set
      {
        if (!this.SetProperty(value, ref m_mid_shift))
          return;

        if (value is true)
        {
          RunScript("_MidPointSnap");
          DelayedUncheck(() => { this.MidShift = false; });
        }
      }
    }
    private bool m_mid_shift;

    public bool Cen
    {
      get => m_cen;
      set
      {
        if (!SetProperty(value, ref m_cen))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.Center);
      }
    }
    private bool m_cen;

    public bool CenShift
    {
      get => m_cen_shift;
      set
      {
        if (!this.SetProperty(value, ref m_cen_shift))
          return;

        if (value is true)
        {
          RunScript("_CenterSnap");
          DelayedUncheck(() => { this.CenShift = false; });
        }
      }
    }
    private bool m_cen_shift;

    /// <summary>
    /// Same pattern as End for the Point flag.
    /// </summary>
    public bool Point
    {
      get => m_point;
      set
      {
        if (!SetProperty(value, ref m_point))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.Point);
      }
    }
    private bool m_point;

    public bool PointShift
    {
      get => m_point_shift;
      set
      {
        if (!this.SetProperty(value, ref m_point_shift))
          return;

        if (value is true)
        {
          RunScript("_PointSnap");
          DelayedUncheck(() => { this.PointShift = false; });
        }
      }
    }
    private bool m_point_shift;

    public bool Intersect
    {
      get => m_intersect;
      set
      {
        if (!SetProperty(value, ref m_intersect))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.Intersection);
      }
    }
    private bool m_intersect;

    public bool IntersectShift
    {
      get => m_intersect_shift;
      set
      {
        if (!this.SetProperty(value, ref m_intersect_shift))
          return;

        if (value is true)
        {
          RunScript("_IntersectionSnap");
          DelayedUncheck(() => { this.IntersectShift = false; });
        }
      }
    }
    private bool m_intersect_shift;

    public bool Perp
    {
      get => m_perp;
      set
      {
        if (!SetProperty(value, ref m_perp))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.Perpendicular);
      }
    }
    private bool m_perp;

    public bool PerpShift
    {
      get => m_perp_shift;
      set
      {
        if (!this.SetProperty(value, ref m_perp_shift))
          return;

        if (value is true)
        {
          RunScript("_PerpendicularSnap");
          DelayedUncheck(() => { this.PerpShift = false; });
        }
      }
    }
    private bool m_perp_shift;

    public bool Tan
    {
      get => m_tan;
      set
      {
        if (!SetProperty(value, ref m_tan))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.Tangent);
      }
    }
    private bool m_tan;

    public bool TanShift
    {
      get => m_tan_shift;
      set
      {
        if (!this.SetProperty(value, ref m_tan_shift))
          return;

        if (value is true)
        {
          RunScript("_TangentSnap");
          DelayedUncheck(() => { this.TanShift = false; });
        }
      }
    }
    private bool m_tan_shift;

    public bool Quad
    {
      get => m_quad;
      set
      {
        if (!SetProperty(value, ref m_quad))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.Quadrant);
      }
    }
    private bool m_quad;

    public bool QuadShift
    {
      get => m_quad_shift;
      set
      {
        if (!this.SetProperty(value, ref m_quad_shift))
          return;

        if (value is true)
        {
          RunScript("_QuadrantSnap");
          DelayedUncheck(() => { this.QuadShift = false; });
        }
      }
    }
    private bool m_quad_shift;

    public bool Knot
    {
      get => m_knot;
      set
      {
        if (!SetProperty(value, ref m_knot))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.Knot);
      }
    }
    private bool m_knot;

    public bool KnotShift
    {
      get => m_knot_shift;
      set
      {
        if (!this.SetProperty(value, ref m_knot_shift))
          return;

        if (value is true)
        {
          RunScript("_KnotSnap");
          DelayedUncheck(() => { this.KnotShift = false; });
        }
      }
    }
    private bool m_knot_shift;

    /// <summary>
    /// Same pattern as End for the Vertex flag, the last of the flags handled by GetAppFilterState.
    /// </summary>
    public bool Vertex
    {
      get => m_vertex;
      set
      {
        if (!SetProperty(value, ref m_vertex))
          return;

        if (this.EventSet)
          return;

        this.ToggleModeState(ApplicationSettings.OsnapModes.Vertex);
      }
    }
    private bool m_vertex;
    public bool VertexShift
    {
      get => m_vertex_shift;
      set
      {
        if (!this.SetProperty(value, ref m_vertex_shift))
          return;

        if (value is true)
        {
          RunScript("_VertexSnap");
          DelayedUncheck(() => { this.VertexShift = false; });
        }
      }
    }
    private bool m_vertex_shift;

    /// <summary>
    /// Writes ProjectSnapToCPlane instead of a mode bit. The settings are read, edited and written
    /// as a whole state. The SetProperty result is not tested, so each non-EventSet assignment
    /// writes, even with an unchanged value.
    /// </summary>
    public bool Project
    {
      get => m_project;
      set
      {
        this.SetProperty(
            value,
            ref m_project
        );

        if (this.EventSet)
          return;

        var mass = ApplicationSettings.ModelAidSettings.GetCurrentState();
        mass.ProjectSnapToCPlane = this.m_project;
        ApplicationSettings.ModelAidSettings.UpdateFromState(mass);
      }
    }
    private bool m_project;

    /// <summary>
    /// A plain auto-property with no script or write-through; ResetChecks sets it to false.
    /// </summary>
    public bool ProjectShift { get; set; }

    /// <summary>
    /// From here on, the properties run commands that have no OsnapModes flag, so GetAppFilterState
    /// never loads them. Each is momentary in the same way as EndShift.
    /// </summary>
    public bool Between
    {
      get => m_between;
      set
      {
        if (!SetProperty(value, ref m_between))
          return;

        if (value is true)
        {
          RunScript("_Between");
          DelayedUncheck(() => { this.Between = false; });
        }
      }
    }
    private bool m_between;

    public bool Percent
    {
      get => m_percent;
      set
      {
        if (!this.SetProperty(value, ref m_percent))
          return;

        if (value is true)
        {
          RunScript("_Percentage");
          DelayedUncheck(() => { this.Percent = false; });
        }
      }
    }
    private bool m_percent;

    public bool From
    {
      get => m_from;
      set
      {
        if (!this.SetProperty(value, ref m_from))
          return;

        if (value is true)
        {
          RunScript("_From");
          DelayedUncheck(() => { this.From = false; });
        }
      }
    }
    private bool m_from;

    public bool PerpFrom
    {
      get => m_perp_from;
      set
      {
        if (!this.SetProperty(value, ref m_perp_from))
          return;

        if (value is true)
        {
          RunScript("_PerpendicularFrom");
          DelayedUncheck(() => { this.PerpFrom = false; });
        }
      }
    }
    private bool m_perp_from;

    public bool TanFrom
    {
      get => m_tan_from;
      set
      {
        if (!this.SetProperty(value, ref m_tan_from))
          return;

        if (value is true)
        {
          RunScript("_TangentFrom");
          DelayedUncheck(() => { this.TanFrom = false; });
        }
      }
    }
    private bool m_tan_from;

    public bool AlongL
    {
      get => m_along_l;
      set
      {
        if (!this.SetProperty(value, ref m_along_l))
          return;

        if (value is true)
        {
          RunScript("_AlongLine");
          DelayedUncheck(() => { this.AlongL = false; });
        }
      }
    }
    private bool m_along_l;

    public bool AlongP
    {
      get => m_along_p;
      set
      {
        if (!this.SetProperty(value, ref m_along_p))
          return;

        if (value is true)
        {
          RunScript("_AlongParallel");
          DelayedUncheck(() => { this.AlongP = false; });
        }
      }
    }
    private bool m_along_p;

    public bool OnCrv
    {
      get => m_on_crv;
      set
      {
        if (!this.SetProperty(value, ref m_on_crv))
          return;

        if (value is true)
        {
          RunScript("_OnCurve");
          DelayedUncheck(() => { this.OnCrv = false; });
        }
      }
    }
    private bool m_on_crv;

    public bool OnSrf
    {
      get => m_on_srf;
      set
      {
        if (!this.SetProperty(value, ref m_on_srf))
          return;

        if (value is true)
        {
          RunScript("_OnSurface");
          DelayedUncheck(() => { this.OnSrf = false; });
        }
      }
    }
    private bool m_on_srf;

    public bool OnPSrf
    {
      get => m_on_p_srf;
      set
      {
        if (!this.SetProperty(value, ref m_on_p_srf))
          return;

        if (value is true)
        {
          RunScript("_OnPolysurface");
          DelayedUncheck(() => { this.OnPSrf = false; });
        }
      }
    }
    private bool m_on_p_srf;

    public bool OnMesh
    {
      get => m_on_mesh;
      set
      {
        if (!this.SetProperty(value, ref m_on_mesh))
          return;

        if (value is true)
        {
          RunScript("_OnMesh");
          DelayedUncheck(() => { this.OnMesh = false; });
        }
      }
    }
    private bool m_on_mesh;

    /// <summary>
    /// The Persistent variants differ from OnCrv and the others only in the script they run.
    /// </summary>
    public bool POnCrv
    {
      get => m_p_on_crv;
      set
      {
        if (!this.SetProperty(value, ref m_p_on_crv))
          return;

        if (value is true)
        {
          RunScript("_PersistentOnCurve");
          DelayedUncheck(() => { this.POnCrv = false; });
        }
      }
    }
    private bool m_p_on_crv;

    public bool POnSrf
    {
      get => m_p_on_srf;
      set
      {
        if (!this.SetProperty(value, ref m_p_on_srf))
          return;

        if (value is true)
        {
          RunScript("_PersistentOnSurface");
          DelayedUncheck(() => { this.POnSrf = false; });
        }
      }
    }
    private bool m_p_on_srf;

    public bool POnPSrf
    {
      get => m_p_on_p_srf;
      set
      {
        if (!this.SetProperty(value, ref m_p_on_p_srf))
          return;

        if (value is true)
        {
          RunScript("_PersistentOnPolySurface");
          DelayedUncheck(() => { this.POnPSrf = false; });
        }
      }
    }
    private bool m_p_on_p_srf;

    public bool POnMesh
    {
      get => m_p_on_mesh;
      set
      {
        if (!this.SetProperty(value, ref m_p_on_mesh))
          return;

        if (value is true)
        {
          RunScript("_PersistentOnMesh");
          DelayedUncheck(() => { this.POnMesh = false; });
        }
      }
    }
    private bool m_p_on_mesh;

    /// <summary>
    /// Posts the work to the UI thread. After a 350 ms wait it runs reset, so a momentary button
    /// shows as pressed briefly before clearing. Exceptions from the wait or the reset are caught
    /// and discarded.
    /// </summary>
    private static void DelayedUncheck(Action reset)
    {
      Application.Instance.AsyncInvoke(async () =>
      {
        try
        {
          await Task.Delay(350);
          reset();
        }
        catch { }
      });
    }

    /// <summary>
    /// Maps to the global Osnap switch, inverted: true here means Osnap is off. Both settings
    /// writes are posted with InvokeAsync, so they run after the setter returns, not inside it.
    /// </summary>
    public bool Disable
    {
      get => m_disable;
      set
      {
        if (!SetProperty(value, ref m_disable))
          return;

        var masv = ApplicationSettings.ModelAidSettings.GetCurrentState();

        // While loading, the settings are written only in one case: when no mode bit is set and
        // Disable became true. That turns the global Osnap switch off to match an empty mode set.
        // Otherwise loading never writes back.
        if (EventSet)
        {
          if (masv.OsnapModes == ApplicationSettings.OsnapModes.None && m_disable)
          {
            masv.Osnap = !m_disable;
            Application.Instance.InvokeAsync(() => ApplicationSettings.ModelAidSettings.UpdateFromState(masv));
          }

          return;
        }

        masv.Osnap = !m_disable;

        Application.Instance.InvokeAsync(() =>
        {
          ApplicationSettings.ModelAidSettings.UpdateFromState(masv);
        });
      }
    }
    private bool m_disable;

    /// <summary>
    /// Not guarded by SetProperty's result, so every non-EventSet assignment writes UseSmartTrack.
    /// </summary>
    public bool SmartTrackEnabled
    {
      get => m_smart_track_enabled;
      set
      {
        this.SetProperty(value, ref m_smart_track_enabled);

        if (this.EventSet)
          return;

        ApplicationSettings.SmartTrackSettings.UseSmartTrack = value;
      }
    }
    private bool m_smart_track_enabled;

    /// <summary>
    /// Tracks InGetPoint; UpdateInGetPointState copies it here at each command begin and end.
    /// </summary>
    public bool InCommandOneShotEnabled
    {
      get => m_in_command_one_shot_enabled;
      set => this.SetProperty(value, ref m_in_command_one_shot_enabled);
    }
    private bool m_in_command_one_shot_enabled;

    /// <summary>
    /// Set by GetAppFilterState from the effective global Osnap state, after the Alt adjustment.
    /// </summary>
    public bool CheckBoxEnabledState
    {
      get => m_check_box_enabled_state;
      set => this.SetProperty(value, ref m_check_box_enabled_state);
    }
    private bool m_check_box_enabled_state;

    /// <summary>
    /// Guard flag. While true, the mode, Project, Disable and SmartTrack setters update their
    /// fields and notify without writing settings; Disable keeps the one exception described above.
    /// </summary>
    public bool EventSet { get; set; }
    /// <summary>
    /// Saved mode set used by right-click isolate and restore. ToggleModeState and
    /// RecordCurrentAppSettingsState overwrite it, and RestorePreviousOSnapState swaps it with the
    /// live set.
    /// </summary>
    private ApplicationSettings.OsnapModes CurrentOSnapModes { get; set; }

    #endregion Properties

    #region Util

    /// <summary>
    /// The eleven mode flags that have a property here. The disable right click and isolate use
    /// them as "all modes".
    /// </summary>
    private const ApplicationSettings.OsnapModes UserControllableModes =
      ApplicationSettings.OsnapModes.Near |
      ApplicationSettings.OsnapModes.Center |
      ApplicationSettings.OsnapModes.Vertex |
      ApplicationSettings.OsnapModes.Knot |
      ApplicationSettings.OsnapModes.Quadrant |
      ApplicationSettings.OsnapModes.Midpoint |
      ApplicationSettings.OsnapModes.Intersection |
      ApplicationSettings.OsnapModes.End |
      ApplicationSettings.OsnapModes.Perpendicular |
      ApplicationSettings.OsnapModes.Tangent |
      ApplicationSettings.OsnapModes.Point;

    /// <summary>
    /// Gated on GetPoint; otherwise the call is silently skipped, and a null document also skips
    /// it.
    /// </summary>
    private void RunScript(string command)
    {
      var doc = this.Document;

      // command scripting can only run during a call to GetPoint
      if (doc?.InGetPoint is true)
        RhinoApp.RunScript(doc.RuntimeSerialNumber, command, true);
    }

    /// <summary>
    /// Snapshots the current set into CurrentOSnapModes before the change. XOR then flips only the
    /// given bit. Example: End|Midpoint toggled with Midpoint leaves End; toggled again, it
    /// restores End|Midpoint.
    /// </summary>
    public void ToggleModeState(ApplicationSettings.OsnapModes mode)
    {
      RecordCurrentAppSettingsState();

      var prev = ApplicationSettings.ModelAidSettings.GetCurrentState();
      prev.OsnapModes ^= mode;
      ApplicationSettings.ModelAidSettings.UpdateFromState(prev);
    }

    /// <summary>
    /// EventSet is raised for the whole load so that the setters below only refresh fields and
    /// raise notifications.
    /// </summary>
    public void GetAppFilterState()
    {
      this.EventSet = true;

      var mass = ApplicationSettings.ModelAidSettings.GetCurrentState();

      var globalState = mass.Osnap;
      var inGetPointWithAltDown = this.InGetPointAndAltDown;

      // When in get point with Alt key down the global state will need to be toggled
      // because ModelAidSettingsState.Osnap will be stale during this period:
      if (inGetPointWithAltDown)
        globalState = !globalState;

      // Each check masks one bit and tests that exactly that bit remains, which yields a bool per
      // mode.
      this.End = (mass.OsnapModes & ApplicationSettings.OsnapModes.End) is ApplicationSettings.OsnapModes.End;
      this.Near = (mass.OsnapModes & ApplicationSettings.OsnapModes.Near) is ApplicationSettings.OsnapModes.Near;
      this.Mid = (mass.OsnapModes & ApplicationSettings.OsnapModes.Midpoint) is ApplicationSettings.OsnapModes.Midpoint;
      this.Cen = (mass.OsnapModes & ApplicationSettings.OsnapModes.Center) is ApplicationSettings.OsnapModes.Center;
      this.Point = (mass.OsnapModes & ApplicationSettings.OsnapModes.Point) is ApplicationSettings.OsnapModes.Point;
      this.Intersect = (mass.OsnapModes & ApplicationSettings.OsnapModes.Intersection) is ApplicationSettings.OsnapModes.Intersection;
      this.Perp = (mass.OsnapModes & ApplicationSettings.OsnapModes.Perpendicular) is ApplicationSettings.OsnapModes.Perpendicular;
      this.Tan = (mass.OsnapModes & ApplicationSettings.OsnapModes.Tangent) is ApplicationSettings.OsnapModes.Tangent;
      this.Quad = (mass.OsnapModes & ApplicationSettings.OsnapModes.Quadrant) is ApplicationSettings.OsnapModes.Quadrant;
      this.Knot = (mass.OsnapModes & ApplicationSettings.OsnapModes.Knot) is ApplicationSettings.OsnapModes.Knot;
      this.Vertex = (mass.OsnapModes & ApplicationSettings.OsnapModes.Vertex) is ApplicationSettings.OsnapModes.Vertex;
      this.Project = mass.ProjectSnapToCPlane;

      // EventSet is still true here, so Disable is assigned under its loading branch whether or
      // not Alt is down.
      var prev = this.EventSet;

      // Force the set so that the toggle buttons are visually available when the alt key is held down
      if (inGetPointWithAltDown)
        this.EventSet = true;

      // Example: Osnap on in settings with Alt held during GetPoint makes globalState false.
      // Disable then becomes true, and CheckBoxEnabledState becomes false.
      this.Disable = !globalState;

      this.EventSet = prev;

      this.CheckBoxEnabledState = globalState;

      this.SmartTrackEnabled = ApplicationSettings.SmartTrackSettings.UseSmartTrack;

      // Always leaves EventSet false, so later user changes write through regardless of its value
      // on entry.
      this.EventSet = false;
    }

    /// <summary>
    /// Queries native code with the active document's serial number, passing 0 when there is no
    /// active document.
    /// </summary>
    private bool InGetPointAndAltDown => global::UnsafeNativeMethods.RHC_InGetPointAndAltDown(RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0);

    /// <summary>
    /// Clears the momentary properties; assigning false skips their script branches, so no commands
    /// run.
    /// </summary>
    public void ResetChecks()
    {
      this.EndShift = false;
      this.NearShift = false;
      this.MidShift = false;
      this.CenShift = false;
      this.PointShift = false;
      this.IntersectShift = false;
      this.PerpShift = false;
      this.TanShift = false;
      this.QuadShift = false;
      this.KnotShift = false;
      this.VertexShift = false;
      this.ProjectShift = false;

      this.Between = false;
      this.Percent = false;
    }

    /// <summary>
    /// Copies the live mode set into CurrentOSnapModes for a later restore.
    /// </summary>
    public void RecordCurrentAppSettingsState()
    {
      var mass = ApplicationSettings.ModelAidSettings.GetCurrentState();
      this.CurrentOSnapModes = mass.OsnapModes;
    }

    /// <summary>
    /// Right-click logic. A control that is neither an OSnapCheckBox nor an OSnapButtonToggle
    /// leaves id and factory_mode null, so nothing changes. "project" is ignored, and "disable"
    /// switches between no modes and all user modes.
    /// </summary>
    public void DetermineRightClickCheckStates(Control control)
    {
      var current_state = ApplicationSettings.ModelAidSettings.GetCurrentState();

      ApplicationSettings.OsnapModes? factory_mode = null;
      string id = null;

      if (control is OSnapCheckBox check_box)
      {
        factory_mode = check_box.OSnapMode;
        id = check_box.ID;
      }
      else if (control is OSnapButtonToggle toggle)
      {
        factory_mode = toggle.OSnapMode;
        id = toggle.ID;
      }

      if (id == "project")
        return;
      else if (id == "disable")
      {
        current_state.OsnapModes = current_state.OsnapModes == ApplicationSettings.OsnapModes.None ? UserControllableModes : ApplicationSettings.OsnapModes.None;
        ApplicationSettings.ModelAidSettings.UpdateFromState(current_state);
        return;
      }
      else if (factory_mode.HasValue)
      {
        // The live set is exactly this one mode. If the saved set is also just this mode, every
        // other user mode is switched on; otherwise the saved set is restored.
        if (current_state.OsnapModes == factory_mode.Value)
        {
          // Enable the UserControllable flags:
          if (this.CurrentOSnapModes == factory_mode.Value)
          {
            // Example: with Midpoint isolated and Midpoint saved, the result is the ten other user
            // modes.
            current_state.OsnapModes = UserControllableModes;
            // Disable the requested Factory Default flag:
            current_state.OsnapModes &= ~factory_mode.Value;

            ApplicationSettings.ModelAidSettings.UpdateFromState(current_state);
          }
          else
            // Restore the previous filter state:
            this.RestorePreviousOSnapState();
        }
        else
        {
          // Isolate path. Example: End|Midpoint|Center, right-clicking Midpoint saves
          // End|Midpoint|Center and leaves only Midpoint. A second right click on Midpoint
          // restores the saved set.
          if (current_state.OsnapModes != ApplicationSettings.OsnapModes.None)
          {
            // Record the current filter state
            this.RecordCurrentAppSettingsState();

            // Disable the UserControllable flags:
            current_state.OsnapModes = ApplicationSettings.OsnapModes.None;

            // Enable the "Factory Defaults" flag:
            current_state.OsnapModes |= factory_mode.Value;

            ApplicationSettings.ModelAidSettings.UpdateFromState(current_state);
          }
          else
          {
            // From an empty set, the mode is enabled alone without recording, so the previously
            // saved set stays as it was.
            current_state.OsnapModes = factory_mode.Value;
            ApplicationSettings.ModelAidSettings.UpdateFromState(current_state);
          }
        }
      }
    }

    /// <summary>
    /// Swaps the live and saved sets, so repeated calls alternate between the two.
    /// </summary>
    public void RestorePreviousOSnapState()
    {
      var prev = ApplicationSettings.ModelAidSettings.GetCurrentState();

      var prev_mode = prev.OsnapModes;
      prev.OsnapModes = this.CurrentOSnapModes;
      ApplicationSettings.ModelAidSettings.UpdateFromState(prev);

      this.CurrentOSnapModes = prev_mode;
    }

    #endregion Util

    #region Event handlers

    /// <summary>
    /// Posts the reload to the UI thread rather than running it inside the settings event.
    /// </summary>
    private void RhinoApp_AppSettingsChanged(object sender, EventArgs e) => Eto.Forms.Application.Instance.InvokeAsync(GetAppFilterState);

    /// <summary>
    /// Removing each handler before adding it keeps repeated calls from subscribing twice.
    /// </summary>
    public void EnableEventWatchers()
    {
      RhinoApp.AppSettingsChanged -= RhinoApp_AppSettingsChanged;
      RhinoApp.AppSettingsChanged += RhinoApp_AppSettingsChanged;

      Rhino.Commands.Command.BeginCommand -= Command_BeginCommand;
      Rhino.Commands.Command.EndCommand -= Command_EndCommand;

      Rhino.Commands.Command.BeginCommand += Command_BeginCommand;
      Rhino.Commands.Command.EndCommand += Command_EndCommand;
    }

    /// <summary>
    /// Detaches the handlers that EnableEventWatchers adds, and no others.
    /// </summary>
    public void DisableEventWatchers()
    {
      RhinoApp.AppSettingsChanged -= RhinoApp_AppSettingsChanged;

      Rhino.Commands.Command.BeginCommand -= Command_BeginCommand;
      Rhino.Commands.Command.EndCommand -= Command_EndCommand;
    }

    public bool InGetPoint
    {
      get => m_in_get_point;
      set => this.SetProperty(value, ref m_in_get_point);
    }
    private bool m_in_get_point;

    private void Command_BeginCommand(object sender, CommandEventArgs e) => this.UpdateInGetPointState();

    private void Command_EndCommand(object sender, CommandEventArgs e) => this.UpdateInGetPointState();

    /// <summary>
    /// Samples the document's GetPoint state at each command begin and end; it reads false when
    /// there is no active document.
    /// </summary>
    private void UpdateInGetPointState()
    {
      this.InGetPoint = RhinoDoc.ActiveDoc?.InGetPoint ?? false;
      this.InCommandOneShotEnabled = this.InGetPoint;
    }

    #endregion Event handlers
  }

  #endregion

  #region Classes

  /// <summary>
  /// Check box that carries the snap flag it represents and sends right clicks to the view model.
  /// </summary>
  internal class OSnapCheckBox : CheckBox
  {

    #region Properties

    /// <summary>
    /// Read by DetermineRightClickCheckStates as the single mode to isolate or restore around.
    /// </summary>
    public ApplicationSettings.OsnapModes OSnapMode { get; set; }

    #endregion Properties

    #region Event handlers

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // The base handler runs first, so normal left-click checking is unchanged.
      base.OnMouseDown(e);


      // Remain neutral if the click is anything but the right button:
      if (e.Buttons is not MouseButtons.Alternate)
        return;

      // No reason to attempt to run the DataContext method
      // if the DataContext is not the view model
      if (this.DataContext is not OSnapViewModel vm)
        return;

      // Ignore right clicks when in one-shot mode:
      if (vm.OneShotFilterActive || vm.OneShotPersistentActive)
        return;

      // Right clicks reach here only with the view model as DataContext and neither one-shot flag
      // active.
      vm.DetermineRightClickCheckStates(this);
    }

    #endregion Event handlers

  }

  #endregion Classes

}
