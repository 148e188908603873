/*
 * Drives the hatch property page's Match Properties flow and its on-screen gradient editor. Match
 * picks a source hatch and asks which fields to copy. It writes geometry fields onto each selected
 * non-reference hatch and attribute fields through ApplyMatchedAttributes, all inside one undo
 * record, then reselects the original set. EditLive runs a pick loop. GetNearestColorStop turns a
 * click into gradient stops, or into the sentinel positions -2 and -3 for the gradient's start and
 * end. AddStop, ChangeStopColor, UpdateStopColor and UpdateStartStopLocation then rewrite the
 * hatches' gradients and push the geometry back through ReplaceHatchObject. These methods share
 * m_list_hatches, m_preview_conduit, m_selected_stops, m_edit_color, m_edit_stop and
 * m_getting_point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.Internal;
using Rhino.UI.ObjectProperties;
using Color = Rhino.Display.Color4f;
using Command = Rhino.Commands.Command;

namespace Rhino.UI.ViewModels
{
  internal partial class HatchObjectPropertiesViewModel : ViewModel
  {
    /// <summary>
    /// Each base point is rounded to 3 decimals and formatted as "x, y, z"; one shared string is
    /// shown, otherwise "(varies)". For example, (1.0004, 2, 0) and (1.0001, 2, 0) both become "1,
    /// 2, 0" and display as a single value. An empty selection gives no strings, a distinct count
    /// of 0, and so "(varies)".
    /// </summary>
    public string BaseLocation
    {
      get
      {
        var result = Localization.LocalizeString("(varies)", 621);
        if (SelectedObjects == null)
          return "0 , 0 , 0";

        var baseLocationList = SelectedObjects.Select(ho => ho.HatchGeometry.BasePoint).Select(basePoint => Math.Round(basePoint.X, 3) + ", " + Math.Round(basePoint.Y, 3) + ", " + Math.Round(basePoint.Z, 3)).ToList();
        if (baseLocationList.Distinct().Count() == 1)
          result = baseLocationList.FirstOrDefault();
        return result;
      }
    }

    /// <summary>
    /// The whole flow runs inside Host.ModifyPage. The panel stays disabled while the user picks
    /// and answers the dialog, and every return path sets EnablePanel back to true.
    /// </summary>
    public void Match()
    {
      Host?.ModifyPage(args =>
      {
        EnablePanel = false;

        // The selection is captured before the pick so the same hatches can be reselected after a
        // cancel and after the match.
        var all_objs = SelectedObjects;

        var go = new GetObject();
        // Preselected objects are not accepted, so the user must click the source hatch even when
        // hatches are already selected.
        go.EnablePreSelect(false, true);
        go.SetCommandPrompt(Localization.LocalizeString("Select hatch to match", 345));
        go.GeometryFilter = ObjectType.Hatch;

        go.Get();
        // Anything but a picked object (Esc, Enter, option) counts as a cancel: the original
        // hatches are reselected and nothing is changed.
        if (go.Result() != Rhino.Input.GetResult.Object)
        {
          foreach (var hatch in all_objs)
          {
            Document.Objects.Select(hatch.Id);
          }
          Document.Views.Redraw();
          EnablePanel = true;
          return;
        }

        if (!(go.Object(0).Geometry() is Hatch srchatch))
        {
          EnablePanel = true;
          return;
        }

        var srcAttr = go.Object(0).Object().Attributes;

        // The picked source is deselected before the field dialog opens.
        Document.Objects.Select(go.Object(0).ObjectId, false);
        var fields = MatchHatchPropertiesDialog.Show();
        // A null or empty field set from the dialog is treated like a cancel.
        if (fields == null || fields.Count == 0)
        {
          foreach (var objRef in all_objs)
          {
            Document.Objects.Select(objRef.Id);
          }
          Document.Views.Redraw();
          EnablePanel = true;
          return;
        }

        // Only these five fields change Hatch geometry. When only attribute fields are chosen, the
        // object replace below is skipped and just the attributes are written.
        var changed_geometry = fields.Contains(MatchHatchField.Pattern)
                               || fields.Contains(MatchHatchField.BasePoint)
                               || fields.Contains(MatchHatchField.Rotation)
                               || fields.Contains(MatchHatchField.Scale)
                               || fields.Contains(MatchHatchField.FillStyle);

        // All per-object replaces and attribute changes are grouped under one undo record.
        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Match Hatch Properties", 3407)))
        {
          foreach (var objRef in all_objs)
          {
            if (objRef.IsReference)
              continue;

            var geometry = objRef.Geometry as Hatch;
            if (geometry == null)
              continue;

            if (fields.Contains(MatchHatchField.Pattern))
              geometry.PatternIndex = srchatch.PatternIndex;

            if (fields.Contains(MatchHatchField.BasePoint))
              geometry.BasePoint = srchatch.BasePoint;

            if (fields.Contains(MatchHatchField.Rotation))
              geometry.PatternRotation = srchatch.PatternRotation;

            if (fields.Contains(MatchHatchField.Scale))
              geometry.PatternScale = srchatch.PatternScale;

            if (fields.Contains(MatchHatchField.FillStyle))
            {
              // If the source returns no gradient fill, the target's fill is left as it was.
              var gradient = srchatch.GetGradientFill();
              if (gradient != null)
              {
                var start = new Point3d(gradient.StartPoint);
                var end = new Point3d(gradient.EndPoint);
                gradient.StartPoint = start;
                gradient.EndPoint = end;
                geometry.SetGradientFill(gradient);
              }
            }

            // The attributes are edited on a duplicate, and ModifyAttributes then commits the copy
            // to the document object.
            var attr = objRef.Attributes.Duplicate();
            ApplyMatchedAttributes(attr, srcAttr, fields);

            // A fresh ObjRef built from the id addresses the document object for both the replace
            // and the attribute write.
            var single_objref = new ObjRef(Document, objRef.Id);

            // The geometry is replaced before ModifyAttributes runs, so the matched attributes are
            // written onto the object after its new geometry is in place.
            if (changed_geometry)
              ReplaceHatchObject(single_objref, geometry);

            Document.Objects.ModifyAttributes(single_objref.ObjectId, attr, true);
          }
        }

        //select objects in the client
        foreach (var objRef in all_objs)
        {
          Document.Objects.Select(objRef.Id);
        }
        // After the explicit reselect, SelLast runs as a script with echo off.
        RhinoApp.RunScript("-_SelLast _EnterEnd", false);

        Document.Views.Redraw();

        EnablePanel = true;
      });
    }

    /// <summary>
    /// Each chosen field copies its paired "source" setting together with the value. For example,
    /// PatternColor copies ColorSource and ObjectColor plus PlotColorSource and PlotColor. Without
    /// the source setting, the target's own source choice would still decide which color is shown.
    /// </summary>
    private static void ApplyMatchedAttributes(ObjectAttributes target, ObjectAttributes source, ISet<MatchHatchField> fields)
    {
      if (fields.Contains(MatchHatchField.Layer))
        target.LayerIndex = source.LayerIndex;

      if (fields.Contains(MatchHatchField.Name))
        target.Name = source.Name;

      if (fields.Contains(MatchHatchField.PatternColor))
      {
        target.ColorSource = source.ColorSource;
        target.ObjectColor = source.ObjectColor;
        target.PlotColorSource = source.PlotColorSource;
        target.PlotColor = source.PlotColor;
      }

      if (fields.Contains(MatchHatchField.PatternPrintWidth))
      {
        target.PlotWeightSource = source.PlotWeightSource;
        target.PlotWeight = source.PlotWeight;
      }

      if (fields.Contains(MatchHatchField.BackgroundColor))
      {
        target.HatchBackgroundFillColor = source.HatchBackgroundFillColor;
        target.HatchBackgroundFillPrintColor = source.HatchBackgroundFillPrintColor;
      }

      if (fields.Contains(MatchHatchField.BoundaryColor))
      {
        target.HatchBoundaryColorSource = source.HatchBoundaryColorSource;
        target.HatchBoundaryColor = source.HatchBoundaryColor;
        target.HatchBoundaryPlotColorSource = source.HatchBoundaryPlotColorSource;
        target.HatchBoundaryPlotColor = source.HatchBoundaryPlotColor;
      }

      if (fields.Contains(MatchHatchField.ShowBoundary))
        target.HatchBoundaryVisible = source.HatchBoundaryVisible;

      if (fields.Contains(MatchHatchField.BoundaryLinetype))
      {
        target.LinetypeSource = source.LinetypeSource;
        target.LinetypeIndex = source.LinetypeIndex;
      }

      if (fields.Contains(MatchHatchField.BoundaryLinetypeScale))
        target.LinetypePatternScale = source.LinetypePatternScale;

      if (fields.Contains(MatchHatchField.BoundaryPrintWidth))
        target.HatchBoundaryPlotWeightMillimeters = source.HatchBoundaryPlotWeightMillimeters;

      // Argument order is source first, then target.
      if (fields.Contains(MatchHatchField.UserText))
        MatchHatchPropertiesDialog.CopyUserStrings(source, target);
    }

    /// <summary>
    /// Reference objects are never replaced. When keepHistory is false and no history parent is a
    /// HatchObject, copy-history is turned on for the replace. Otherwise a broken-history check is
    /// queued instead. The flag is turned off after Replace so later replaces of the same object
    /// are not affected.
    /// </summary>
    void ReplaceHatchObject(ObjRef objRef, Hatch hatchGeometry, bool keepHistory = false)
    {
      if (objRef.Object()?.IsReference == true)
        return;

      //Using special handling when there is history, so we don't destroy it with the replace.
      if (!keepHistory && !(objRef.Object()?.HistoryParents().Any(
         id => Document.Objects.FindId(id) is HatchObject) == true))
      {
        objRef.Object()?.SetCopyHistoryOnReplace(true);
      }
      else
      {
        ReportBrokenHistoryAfterEdit();
      }
      Document.Objects.Replace(objRef, hatchGeometry);
      objRef.Object()?.SetCopyHistoryOnReplace(false);
    }

    /// <summary>
    /// Repeated calls before the queued callback runs collapse into one check, and nothing is
    /// queued while a command is running. The document is captured by runtime serial number, and
    /// the check runs later on the UI thread through AsyncInvoke.
    /// </summary>
    void ReportBrokenHistoryAfterEdit()
    {
      if (m_broken_history_report_pending || Command.InCommand())
        return;

      m_broken_history_report_pending = true;
      var doc_sn = Document.RuntimeSerialNumber;
      Application.Instance.AsyncInvoke(() =>
      {
        m_broken_history_report_pending = false;
        global::UnsafeNativeMethods.CRhinoHistoryManager_CheckForBrokenRecords(doc_sn);
      });
    }

    /// <summary>
    /// Stops are gathered from every hatch but are placed along the first hatch's gradient line
    /// only. Each stop is projected to screen pixels and kept if it lies within 2.2 times the
    /// pickbox radius of the click. For example, a radius of 5 gives an 11 px reach. If no stop
    /// qualifies, the line's start and then its end are tested, returning a single stop with
    /// Position -2 or -3. An empty list means nothing was hit.
    /// </summary>
    List<Display.ColorStop> GetNearestColorStop(Display.RhinoView view, Point3d point)
    {
      var result = new List<Display.ColorStop>();
      var list_colorstops = new List<Display.ColorStop>();

      foreach (var hatch in m_list_hatches)
      {
        var list_stop = hatch.HatchGeometry.GetGradientFill().GetColorStops();
        list_colorstops.AddRange(list_stop);
      }

      var first_hatch = m_list_hatches.FirstOrDefault()?.HatchGeometry;
      var gradient = first_hatch?.GetGradientFill();
      if (gradient == null)
        return new List<Display.ColorStop>();
      var line = new Line(gradient.StartPoint, gradient.EndPoint);

      if (view == null)
        return new List<Display.ColorStop>();

      // The world-to-screen transform makes every distance test below a pixel distance in the
      // clicked view.
      var xform = view.ActiveViewport.GetTransform(CoordinateSystem.World, CoordinateSystem.Screen);
      var screen_pt = new Point2d(xform * point);
      foreach (var colorstop in list_colorstops)
      {
        var p3d = line.PointAt(colorstop.Position);
        var cs_pt = new Point2d(xform * p3d);
        var d = screen_pt.DistanceTo(cs_pt);
        if (d > ApplicationSettings.ModelAidSettings.MousePickboxRadius * 2.2)
          continue;
        result.Add(colorstop);
      }

      if (result.Any())
        return result;

      // The start is tested before the end, so when both ends are within reach on a short
      // on-screen line, the start wins.
      var pt_start = new Point2d(xform * line.PointAt(0.0));
      var d_start = screen_pt.DistanceTo(pt_start);
      if (d_start <= ApplicationSettings.ModelAidSettings.MousePickboxRadius * 2.2)
        return new List<Display.ColorStop> { new Display.ColorStop { Position = -2 } };

      var pt_end = new Point2d(xform * line.PointAt(1.0));
      var d_end = screen_pt.DistanceTo(pt_end);
      if (d_end <= ApplicationSettings.ModelAidSettings.MousePickboxRadius * 2.2)
        return new List<Display.ColorStop> { new Display.ColorStop { Position = -3 } };

      return result;
    }

    /// <summary>
    /// Adds or re-places a color stop by a point constrained to the preview gradient line. When
    /// m_edit_stop is set, the caller has already supplied m_edit_color and manages the handles, so
    /// both the color dialog and the handle toggling are skipped.
    /// </summary>
    void AddStop()
    {
      if (!m_edit_stop)
        DrawGradientHandles(true);

      EnablePanel = false;

      var first_hatch_that_has_no_references = m_list_hatches.FirstOrDefault()?.HatchGeometry;
      var color_gradient = first_hatch_that_has_no_references?.GetGradientFill();
      if (color_gradient == null)
        return;
      m_getting_point = true;
      UpdateConduitStartStopLocations(color_gradient);

      var list_colorstop = color_gradient.GetColorStops();
      // Color4f.Empty marks "no color chosen yet"; the first existing stop's color then seeds the
      // dialog.
      if (m_edit_color == Display.Color4f.Empty)
        m_edit_color = new Display.Color4f(list_colorstop.FirstOrDefault().Color);
      if (!m_edit_stop && !Dialogs.ShowColorDialog(ref m_edit_color, true))
      {
        m_getting_point = false;
        EnablePanel = true;
        return;
      }

      var line = new Line(m_preview_conduit.StartPoint, m_preview_conduit.EndPoint);
      var gp = new GetPoint { FullFrameRedrawDuringGet = true };
      gp.Constrain(line);
      gp.MouseMove += (s, e) =>
      {
        var parameter = line.ClosestParameter(e.Point);
        // Parameters below 0.001 or above 0.99 are ignored, so the temporary stop stays off the
        // endpoints. At 0.995, for example, the previous temporary stop stays where it was.
        if (parameter < 0.001 || parameter > 0.99)
          return;
        m_preview_conduit.TempColorStop = new Display.ColorStop(m_edit_color.AsSystemColor(), parameter);

        GradientChanged.Invoke(this, null);
      };

      var result = gp.Get();
      // If the point pick is cancelled, the temporary stop reverts to the first selected stop. The
      // document update below still runs in either case.
      if (result != GetResult.Point && m_selected_stops.Any())
        m_preview_conduit.TempColorStop = m_selected_stops.FirstOrDefault();

      UpdateDocumentHatchGradientHatchStops();

      m_getting_point = false;
      EnablePanel = true;

      if (!m_edit_stop)
        DrawGradientHandles(false);
    }

    void DrawGradientHandles(bool visible)
    {
      m_preview_conduit.ShowGradientHandles = visible;
      Document.Views.Redraw();
    }

    /// <summary>
    /// Loops until Get returns something other than an option or a point, such as Enter or Esc. The
    /// options are rebuilt on every pass because ClearCommandOptions runs first. Buttons, stops and
    /// m_getting_point are restored only after the loop ends.
    /// </summary>
    void EditLive()
    {
      DrawGradientHandles(true);
      var pts = GetSelectedHatchColorStops();
      m_getting_point = true;

      // Repeat is limited to the range 1 to int.MaxValue.
      var opt_repeat = new OptionDouble(Repeat, 1.0, int.MaxValue);

      var opt_wraprepeat = new OptionToggle(Convert.ToBoolean(WrappedRepeat),
                                            Localization.LocalizeString("Off", 607),
                                            Localization.LocalizeString("On", 608));
      var gp = new GetGradientGripLocation();
      gp.AcceptEnterWhenDone(true);
      gp.SetCommandPrompt(Localization.LocalizeString("Select location to add or edit. Shift Click stops to change color", 609));
      gp.FullFrameRedrawDuringGet = true;
      // The shift state is recorded on every mouse move so a later click can tell a color edit
      // from a move.
      gp.MouseMove += (sender, e) => { m_shift_key = e.ShiftKeyDown; };
      gp.EnableObjectSnapCursors(true);
      EnableButtons = false;
      StopsEnabled = false;
      while (true)
      {
        gp.SetCursor(CursorStyle.Default);
        gp.ClearCommandOptions();
        var idx_add = gp.AddOption(Localization.LocalizeCommandOptionName("AddStop", 2981));
        var idx_remove = gp.AddOption(Localization.LocalizeCommandOptionName("RemoveStop", 2982));
        var idx_editcolor = gp.AddOption(Localization.LocalizeCommandOptionName("EditColor", 2983));
        var idx_setdistance = gp.AddOption(Localization.LocalizeCommandOptionName("SetRepeatDistance", 2984));
        gp.AddOptionDouble(Localization.LocalizeCommandOptionName("Repeat", 2985), ref opt_repeat);

        gp.ClearSnapPoints();
        gp.Get();
        if (gp.Result() == GetResult.Option)
        {
          if (gp.OptionIndex() == idx_add)
          {
            AddStop();
            DrawGradientHandles(true);
          }
          else if (gp.OptionIndex() == idx_remove)
          {
            RemoveStop();
            DrawGradientHandles(true);
          }
          else if (gp.OptionIndex() == idx_editcolor)
          {
            ChangeStopColor(gp.GetSnapPoints());
            DrawGradientHandles(true);
            m_preview_conduit.OnHatchesChanged();
          }
          else
          {
            // Any other option, including the Repeat number itself, writes the option's value back
            // to Repeat. SetRepeatDistance first computes Repeat and syncs the option so the
            // write-back keeps the new value.
            if (gp.OptionIndex() == idx_setdistance)
            {
              SetDistanceRepeat();
              opt_repeat.CurrentValue = Repeat;
            }
            Repeat = opt_repeat.CurrentValue;
            WrappedRepeat = opt_wraprepeat.CurrentValue;
          }
        }
        else if (gp.Result() == GetResult.Point)
        {
          //if there is a stop there, then update the selected. if not add or switch to set start/end
          var colorStop = GetNearestColorStop(gp.View(), gp.Point());
          // All hit stops become selected, but only the first one decides the action.
          if (colorStop.Any())
          {
            m_selected_stops.Clear();
            m_selected_stops.AddRange(colorStop);
            var interest = colorStop.FirstOrDefault();
            //hard coded that start of -2 means starting point, and -3 means end point
            if (interest.Position == -2)
            {
              UpdateStartStopLocation(true, ref pts);
              pts = GetSelectedHatchColorStops();
              gp.ClearSnapPoints();
            }
            else if (interest.Position == -3)
            {
              UpdateStartStopLocation(false, ref pts);
              pts = GetSelectedHatchColorStops();
              gp.ClearSnapPoints();
            }
            else if (interest.Position == 0.0)
            {
              // At exact positions 0 and 1, a shift click edits StartColor or EndColor, and a
              // plain click moves that gradient end.
              if (m_shift_key)
              {
                var color = new Color(StartColor.R, StartColor.G, StartColor.B, StartColor.A);
                if (Dialogs.ShowColorDialog(ref color, true))
                  StartColor = global::Eto.Drawing.Color.FromArgb(color.AsSystemColor().ToArgb());
              }
              else
              {
                UpdateStartStopLocation(true, ref pts);
                pts = GetSelectedHatchColorStops();
                gp.ClearSnapPoints();
              }
            }
            else if (interest.Position == 1.0)
            {
              if (m_shift_key)
              {
                var color = new Color(EndColor.R, EndColor.G, EndColor.B, EndColor.A);
                if (Dialogs.ShowColorDialog(ref color, true))
                  EndColor = global::Eto.Drawing.Color.FromArgb(color.AsSystemColor().ToArgb());
              }
              else
              {
                UpdateStartStopLocation(false, ref pts);
                pts = GetSelectedHatchColorStops();
                gp.ClearSnapPoints();
              }
            }
            else if (interest.Position > 0.0)
            {
              if (interest.Position < 1)
              {
                if (m_shift_key)
                {
                  var color = new Color(interest.Color);
                  if (Dialogs.ShowColorDialog(ref color, true))
                    UpdateStopColor(new Rhino.Display.ColorStop(color.AsSystemColor(), interest.Position));
                }
                else //start editing the stop as a new stop. and remove the previous
                {
                  // A plain click on an inner stop removes it and re-adds it through AddStop with
                  // m_edit_stop set, which reuses its color and skips the dialog. The removal and
                  // the re-add share one undo record.
                  using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Edit Stop", 3408)))
                  {
                    RemoveSelectedHatchColorStops(colorStop);
                    gp.ClearSnapPoints();

                    m_edit_color = new Display.Color4f(interest.Color);
                    m_edit_stop = true;
                    AddStop();
                    m_edit_stop = false;
                    pts = GetSelectedHatchColorStops();
                    gp.ClearSnapPoints();
                    // AddStop clears m_getting_point on exit, so it is set again while the loop
                    // continues.
                    m_getting_point = true;
                  }
                }
              }
            }
          }
        }
        else
          break;
      }

      StopsEnabled = true;
      EnableButtons = true;
      m_getting_point = false;
      DrawGradientHandles(false);
    }

    /// <summary>
    /// The stop nearest the second click is recolored. The gradient and selection refresh run even
    /// when the color dialog is cancelled.
    /// </summary>
    void ChangeStopColor(Point3d[] snapPoint3ds)
    {
      var gp = new GetGradientGripLocation();
      gp.SetCursor(CursorStyle.Default);
      gp.SetCommandPrompt(Localization.LocalizeString("Select color stop to edit color", 615));
      gp.Get();
      if (gp.Result() != GetResult.Point)
        return;

      var colorStop = GetNearestColorStop(gp.View(), gp.Point());
      if (!colorStop.Any())
        return;

      var interest = colorStop.FirstOrDefault();
      var color = new Color(interest.Color);
      if (Dialogs.ShowColorDialog(ref color, true))
        UpdateStopColor(new Display.ColorStop(color.AsSystemColor(), interest.Position));
      UpdateDocumentHatchGradientHatchStops();
      UpdateHatchSelections();
    }

    /// <summary>
    /// A stop at position 0 or 1 also updates StartColor or EndColor. Then every hatch's stop whose
    /// position exactly equals colorStop.Position takes the new color. Because the match is exact,
    /// the position must come from the existing stop data, as GetNearestColorStop supplies.
    /// </summary>
    void UpdateStopColor(Display.ColorStop colorStop)
    {
      if (Document == null)
        return;

      if (colorStop.Position == 0.0f)
        StartColor = global::Eto.Drawing.Color.FromArgb(colorStop.Color.ToArgb());
      if (colorStop.Position == 1.0f)
        EndColor = global::Eto.Drawing.Color.FromArgb(colorStop.Color.ToArgb());

      Host?.ModifyPage(e =>
      {
        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Update Stop Color", 3409)))
        {
          foreach (var hatch in m_list_hatches)
          {
            var gradFill = hatch.HatchGeometry.GetGradientFill();
            var stops = gradFill.GetColorStops();
            for (var i = 0; i < stops.Length; i++)
            {
              if (stops[i].Position == colorStop.Position)
                stops[i].Color = colorStop.Color;
            }
            gradFill.SetColorStops(stops);
            hatch.HatchGeometry.SetGradientFill(gradFill);
            var objRef = new ObjRef(Document, hatch.Id);
            // Hatches whose id resolves to Guid.Empty get their geometry updated in memory but are
            // not replaced in the document.
            if (objRef.ObjectId != Guid.Empty)
              ReplaceHatchObject(objRef, hatch.HatchGeometry);
          }
        }
      });
      UpdateHatchSelections();
    }

    /// <summary>
    /// The base point is set to the opposite end, so the rubber band runs from the fixed end. Mouse
    /// moves drag the conduit's moving end live. On accept, that end is written to every hatch's
    /// gradient and each hatch is replaced in the document.
    /// </summary>
    void UpdateStartStopLocation(bool start, ref List<Point3d> snapList)
    {
      if (Document == null)
        return;

      m_getting_point = true;

      var gp = new GetPoint();
      gp.PermitOrthoSnap(true);
      gp.PermitObjectSnap(true);
      if (start)
      {
        gp.SetCommandPrompt(Localization.LocalizeString("Start point location", 616));
        gp.SetBasePoint(m_preview_conduit.EndPoint, true);
        m_preview_conduit.SettingStartPoint = true;
      }
      else
      {
        gp.SetCommandPrompt(Localization.LocalizeString("End point location", 617));
        gp.SetBasePoint(m_preview_conduit.StartPoint, true);
        m_preview_conduit.SettingEndPoint = true;
      }

      // The current end is saved so a cancelled pick can put the preview back exactly where it
      // was.
      var tempendpoint = start ? m_preview_conduit.StartPoint : m_preview_conduit.EndPoint;
      gp.FullFrameRedrawDuringGet = true;
      gp.MouseMove += (s, e) =>
      {
        if (start)
          m_preview_conduit.StartPoint = e.Point;
        else
          m_preview_conduit.EndPoint = e.Point;
      };

      var result = gp.Get();
      if (result != GetResult.Point)
      {
        if (start)
          m_preview_conduit.StartPoint = tempendpoint;
        else
          m_preview_conduit.EndPoint = tempendpoint;
        return;
      }
      EnableEditingButtons();
      using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Gradient Locations", 3410)))
      {
        foreach (var hatch in m_list_hatches)
        {
          var gradient = hatch.HatchGeometry.GetGradientFill();
          if (start)
            gradient.StartPoint = m_preview_conduit.StartPoint;
          else
            gradient.EndPoint = m_preview_conduit.EndPoint;
          hatch.HatchGeometry.SetGradientFill(gradient);

          Host?.ModifyPage(e =>
          {
            ReplaceHatchObject(new ObjRef(Document, hatch.Id), hatch.HatchGeometry);
          });
        }
      }
      // The conduit is resynced from the updated hatches before its setting flag is cleared.
      m_preview_conduit.SetHatches(m_list_hatches.ToArray());
      if (start)
        m_preview_conduit.SettingStartPoint = false;
      else
        m_preview_conduit.SettingEndPoint = false;
      UpdateHatchSelections();
    }

    /// <summary>
    /// For each hatch, the list holds the gradient start, the gradient end, then every stop mapped
    /// onto that line. For example, start (0,0,0), end (10,0,0) and stops at 0, 0.5 and 1 give
    /// (0,0,0), (10,0,0), (0,0,0), (5,0,0), (10,0,0). As a side effect, the preview conduit is left
    /// holding the last hatch's start and end.
    /// </summary>
    List<Point3d> GetSelectedHatchColorStops()
    {
      var list_of_colorstop_pts = new List<Point3d>();

      foreach (var hatch in m_list_hatches)
      {
        var color_gradient = hatch.HatchGeometry.GetGradientFill();
        var start_pt = color_gradient.StartPoint;
        var end_pt = color_gradient.EndPoint;
        list_of_colorstop_pts.Add(start_pt);
        list_of_colorstop_pts.Add(end_pt);

        Line line = new Line(start_pt, end_pt);
        m_preview_conduit.StartPoint = color_gradient.StartPoint;
        m_preview_conduit.EndPoint = color_gradient.EndPoint;
        foreach (var item in color_gradient.GetColorStops().ToList())
        {
          Point3d p3d = line.PointAt(item.Position);
          list_of_colorstop_pts.Add(p3d);
        }
      }

      return list_of_colorstop_pts;
    }
  }
}
