/*
 * Exposes the properties of a section object as individual getters and setters, each forwarding
 * one request to the host's named callback "SectionTools". Every method builds a fresh
 * NamedParametersEventArgs and sets "mode" to a SectionToolsCallMode value cast to int and "sn" to
 * the object's runtime serial. Setters also add a value, then return whatever ExecuteNamedCallback
 * returns. Getters ignore that return value and instead read a named result from the same args
 * after the callback runs. When that result is missing, getters fall back to false, -1,
 * Point3d.Unset or null. No state is kept between calls.
 */
using System;
using Rhino.Geometry;
using System.Collections.Generic;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// All members are static and the class declares no fields, so callers need no instance, and each
  /// call stands alone apart from what the handler itself stores.
  /// </summary>
  class SectionToolsCall
  {
    #region Query
    /// <summary>
    /// Returns true only when the handler wrote a bool "IsSectionObject" that is true. A missing
    /// key and an explicit false both give false, so a false result cannot tell "not a section"
    /// from "no answer".
    /// </summary>
    public static bool IsSectionObject(uint runtimeSerial)
    {
      // The using block disposes the args when it ends, so every result must be read inside it.
      // Moving the TryGet call after the block would read from a disposed object.
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        // The mode is passed as an int rather than the enum, so the handler must decode the same
        // numeric values that SectionToolsCallMode defines.
        eventargs.Set("mode", (int)SectionToolsCallMode.IsSectionObject);
        eventargs.Set("sn", runtimeSerial);
        // The bool returned by the callback is discarded here. The answer arrives only through the
        // output key read on the next lines.
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("IsSectionObject", out rc) && rc;
      }
    }

    /// <summary>
    /// Returns -1.0 when the handler leaves "Angle" unset. A caller cannot tell that fallback apart
    /// from a real angle of -1.0 by value alone.
    /// </summary>
    public static double GetAngle(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.Angle);
        eventargs.Set("sn", runtimeSerial);

        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        return eventargs.TryGetDouble("Angle", out double rc) ? rc : -1.0;
      }
    }
    /// <summary>
    /// Sends the new angle under the key "SetAngle", which is the mode's name. The result reports
    /// only the callback's success. To see the stored value, call GetAngle afterwards.
    /// </summary>
    public static bool SetAngle(uint runtimeSerial, double angle)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetAngle);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetAngle", angle);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Returns Point3d.Unset when "PlacementPoint" is absent. Callers should check IsValid before
    /// using the point in geometry, because Unset coordinates are huge sentinel values.
    /// </summary>
    public static Point3d GetPlacementPoint(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.PlacementPoint);
        eventargs.Set("sn", runtimeSerial);

        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        return eventargs.TryGetPoint("PlacementPoint", out Rhino.Geometry.Point3d pt) ? pt : Point3d.Unset;
      }
    }
    /// <summary>
    /// The point is forwarded without validation, so passing Point3d.Unset is left to the handler
    /// to accept or reject.
    /// </summary>
    public static bool SetPlacementPoint(uint runtimeSerial, Rhino.Geometry.Point3d pt)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetPlacementPoint);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetPlacementPoint", pt);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// The integer's meaning is defined by the handler, not here. A return of -1 signals that
    /// "PropertyType" was not provided.
    /// </summary>
    public static int GetPropertyType(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.PropertyType);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        return eventargs.TryGetInt("PropertyType", out int rc) ? rc : -1;
      }
    }
    /// <summary>
    /// ptype goes through unchecked, so any range limits are enforced, if at all, by the handler.
    /// </summary>
    public static bool SetPropertyType(uint runtimeSerial, int ptype)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetPropertyType);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetPropertyType", ptype);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// The result key is "AddHatch", not the mode name. Getter output keys do not follow one
    /// pattern across this class, so each key must match exactly what the handler writes.
    /// </summary>
    public static bool IsHatch(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.IsHatch);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("AddHatch", out rc) && rc;
      }
    }
    /// <summary>
    /// Setters write their input under "Set" plus the property name, while the matching getters
    /// read a different key ("AddHatch" here). Changing either string breaks only one direction of
    /// the round trip.
    /// </summary>
    public static bool SetHatch(uint runtimeSerial, bool isHatch)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetHatch);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetHatch", isHatch);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Reads the "AddSurface" key. Like the other flag getters, it returns false both for an
    /// explicit false and for a missing key.
    /// </summary>
    public static bool IsSurface(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.IsSurface);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("AddSurface", out rc) && rc;
      }
    }
    /// <summary>
    /// Forwards the flag under "SetSurface" and returns the callback's success, not the flag's new
    /// state.
    /// </summary>
    public static bool SetSurface(uint runtimeSerial, bool isSurface)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetSurface);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetSurface", isSurface);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Reads the "AddBackground" key. It gives false when the key is absent.
    /// </summary>
    public static bool IsBackground(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.IsBackground);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("AddBackground", out rc) && rc;
      }
    }
    /// <summary>
    /// The return value reports only whether the callback ran successfully. Confirm the new state
    /// with IsBackground.
    /// </summary>
    public static bool SetBackground(uint runtimeSerial, bool isBackground)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetBackground);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetBackground", isBackground);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Uses the same -1 fallback as GetPropertyType, so callers treating the result as an index
    /// must reject -1 first.
    /// </summary>
    public static int GetProjectionType(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.ProjectionType);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        return eventargs.TryGetInt("ProjectionType", out int rc) ? rc : -1;
      }
    }
    /// <summary>
    /// projType is not range-checked here.
    /// </summary>
    public static bool SetProjectionType(uint runtimeSerial, int projType)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetProjectionType);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetProjectionType", projType);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Returns Point3d.Unset when "TargetPoint" is missing, the same fallback used by the other
    /// point getters.
    /// </summary>
    public static Point3d GetTargetPoint(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.TargetPoint);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        return eventargs.TryGetPoint("TargetPoint", out Rhino.Geometry.Point3d pt) ? pt : Point3d.Unset;
      }
    }
    /// <summary>
    /// The point is sent under "SetTargetPoint". Reading it back goes through GetTargetPoint, which
    /// reads the key "TargetPoint".
    /// </summary>
    public static bool SetTargetPoint(uint runtimeSerial, Rhino.Geometry.Point3d pt)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetTargetPoint);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetTargetPoint", pt);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Reads the "AddHidden" key. It gives false when the key is unset.
    /// </summary>
    public static bool IsHidden(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.IsHidden);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("AddHidden", out rc) && rc;
      }
    }
    /// <summary>
    /// Sends the flag under "SetHidden". There is no readback inside this call.
    /// </summary>
    public static bool SetHidden(uint runtimeSerial, bool isHidden)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetHidden);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetHidden", isHidden);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Reads the "AddTangent" key. A missing key counts as false.
    /// </summary>
    public static bool IsTangent(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.IsTangent);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("AddTangent", out rc) && rc;
      }
    }
    /// <summary>
    /// Returns the callback's bool, not the resulting tangent flag.
    /// </summary>
    public static bool SetTangent(uint runtimeSerial, bool isTangent)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetTangent);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetTangent", isTangent);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Reads the "AddSilhouette" key. A missing key counts as false.
    /// </summary>
    public static bool IsSilhouette(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.IsSilhouette);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("AddSilhouette", out rc) && rc;
      }
    }
    /// <summary>
    /// Sends the flag under "SetSilhouette".
    /// </summary>
    public static bool SetSilhouette(uint runtimeSerial, bool isSilhouette)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetSilhouette);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetSilhouette", isSilhouette);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Reads the key "LabelType" and returns -1 when it is absent. Note the lower-case "l" in the
    /// method name when searching for callers.
    /// </summary>
    public static int GetlabelType(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.LabelType);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        return eventargs.TryGetInt("LabelType", out int rc) ? rc : -1;
      }
    }
    /// <summary>
    /// labelType is forwarded without range checks.
    /// </summary>
    public static bool SetLabelType(uint runtimeSerial, int labelType)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetLabelType);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetLabelType", labelType);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Reads the key "Isolate", which has no "Add" or "Is" prefix, unlike the neighbouring flag
    /// getters.
    /// </summary>
    public static bool IsIsolate(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.IsIsolate);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("Isolate", out rc) && rc;
      }
    }
    /// <summary>
    /// Sends the flag under "SetIsolate". Which viewports it affects is set separately through
    /// SetIsolateViewportIds or UpdateIsolateToViewports.
    /// </summary>
    public static bool SetIsolate(uint runtimeSerial, bool isIsolate)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetIsolate);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetIsolate", isIsolate);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Returns Point3d.Unset when "ReferencePoint" is missing.
    /// </summary>
    public static Point3d GetReferencePoint(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.ReferencePoint);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        return eventargs.TryGetPoint("ReferencePoint", out Rhino.Geometry.Point3d pt) ? pt : Point3d.Unset;
      }
    }
    /// <summary>
    /// The point is forwarded unchanged under "SetReferencePoint".
    /// </summary>
    public static bool SetReferencePoint(uint runtimeSerial, Rhino.Geometry.Point3d pt)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetReferencePoint);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetReferencePoint", pt);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Uses mode LayoutExists and reads the key "LayoutExists". No setter for it exists in this
    /// class, so it is read-only from here.
    /// </summary>
    public static bool IsLayout(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.LayoutExists);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("LayoutExists", out rc) && rc;
      }
    }
    /// <summary>
    /// Reads "ProjectInPlace". It gives false when that key is absent.
    /// </summary>
    public static bool IsProjectInPlace(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.ProjectInPlace);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("ProjectInPlace", out rc) && rc;
      }
    }
    /// <summary>
    /// Sends the flag under "SetProjectInPlace" and returns the callback's success.
    /// </summary>
    public static bool SetProjectInPlace(uint runtimeSerial, bool projInPlace)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetProjectInPlace);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetProjectInPlace", projInPlace);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Reads "AutoUpdate". A missing key counts as false.
    /// </summary>
    public static bool IsAutoUpdate(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.AutoUpdate);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("AutoUpdate", out rc) && rc;
      }
    }
    /// <summary>
    /// Sends the flag under "SetAutoUpdate". There is no readback inside this call.
    /// </summary>
    public static bool SetAutoUpdate(uint runtimeSerial, bool autoUpdate)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetAutoUpdate);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetAutoUpdate", autoUpdate);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Reads the key "IsShowLabel" although the mode is ShowLabel. Again the output key differs
    /// from the mode name.
    /// </summary>
    public static bool IsShowLabel(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.ShowLabel);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        bool rc;
        return eventargs.TryGetBool("IsShowLabel", out rc) && rc;
      }
    }
    /// <summary>
    /// Sends the flag under "SetShowLabel".
    /// </summary>
    public static bool SetShowLabel(uint runtimeSerial, bool showLabel)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetShowLabel);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetShowLabel", showLabel);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Unlike the Set methods, this has no paired getter here. The bool is passed unchanged under
    /// "UpdateLayout", and the result is only the callback's success.
    /// </summary>
    public static bool UpdateLayout(uint runtimeSerial, bool update)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.UpdateLayout);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("UpdateLayout", update);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Same pattern as UpdateLayout, with the flag under "UpdateLabels".
    /// </summary>
    public static bool UpdateLabels(uint runtimeSerial, bool update)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.UpdateLabels);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("UpdateLabels", update);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Same pattern as UpdateLayout, with the flag under "UpdateIsolate". Viewport targeting is
    /// handled by UpdateIsolateToViewports.
    /// </summary>
    public static bool UpdateIsolate(uint runtimeSerial, bool update)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.UpdateIsolate);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("UpdateIsolate", update);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// The viewport list is handed to Set as is. A null or empty list is not checked here, so how
    /// those cases behave is up to Set and the handler.
    /// </summary>
    public static bool UpdateIsolateToViewports(uint runtimeSerial, List<System.Guid> viewports)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.UpdateIsolateToViewports);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("UpdateIsolateToViewports", viewports);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    /// <summary>
    /// Returns null when "GetDrawingCorners" is absent. The array length comes from the handler and
    /// is not checked, so callers should test for null and length before indexing.
    /// </summary>
    public static Point3d[] GetDrawingCorners(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.GetDrawingCorners);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        return eventargs.TryGetPoints("GetDrawingCorners", out Point3d[] pts) ? pts : null;
      }
    }
    /// <summary>
    /// Reads "IsolateViewportIds", while the setter writes "SetIsolateViewportIds". It returns
    /// null, not an empty array, when nothing was provided.
    /// </summary>
    public static System.Guid[] GetIsolateViewportIds(uint runtimeSerial)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.GetIsolateViewportIds);
        eventargs.Set("sn", runtimeSerial);
        Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);

        return eventargs.TryGetGuids("IsolateViewportIds", out System.Guid[] viewports) ? viewports : null;
      }
    }
    /// <summary>
    /// Passes the caller's list straight through under "SetIsolateViewportIds". The result reports
    /// the callback's success, not the stored ids, so use GetIsolateViewportIds to confirm them.
    /// </summary>
    public static bool SetIsolateViewportIds(uint runtimeSerial, List<System.Guid> viewportIds)
    {
      using (var eventargs = new Rhino.Runtime.NamedParametersEventArgs())
      {
        eventargs.Set("mode", (int)SectionToolsCallMode.SetIsolateViewportIds);
        eventargs.Set("sn", runtimeSerial);
        eventargs.Set("SetIsolateViewportIds", viewportIds);

        return Rhino.Runtime.HostUtils.ExecuteNamedCallback("SectionTools", eventargs);
      }
    }
    #endregion
  }
}
