/*
 * Writes the panel's hatch edits (pattern, gradient type, color stops, start and end points,
 * repeat) back into the Rhino document. Each write path reads the gradient fill from the hatches
 * in m_list_hatches and edits it. It sets the gradient back on the hatch geometry and swaps the
 * document object through ReplaceHatchObject, usually inside Host.ModifyPage and a
 * RhinoDocUndoRecord so the change becomes one undo step. UpdateHatchSelections then re-reads the
 * selected hatches and refreshes m_list_hatches and the preview conduit. Gradient types have
 * Disabled variants, which let a hatch turn its gradient off while keeping its Linear or Radial
 * choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.ObjectProperties;
using Color = System.Drawing.Color;

namespace Rhino.UI.ViewModels
{
  partial class HatchObjectPropertiesViewModel : ViewModel
  {
    /// <summary>
    /// Deletes from every selected hatch the stops that sit at the same positions as the given
    /// stops. All hatches are edited under one undo record, and the selection is re-read at the
    /// end.
    /// </summary>
    void RemoveSelectedHatchColorStops(List<ColorStop> colorStops)
    {
      if (Document == null)
        return;

      // Stops found for one hatch stay in this list while later hatches are processed. Removing a
      // stop that a list does not hold leaves that list unchanged.
      var list_removed = new List<ColorStop>();

      using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Delete Stop", 3411)))
      {
        foreach (var h in m_list_hatches)
        {
          var cg = h.HatchGeometry.GetGradientFill();
          var cstops = cg.GetColorStops().ToList();
          foreach (var color_stop in colorStops)
          {
            // Stops match on Position alone, so a stop at 0.5 is removed from a hatch whatever its
            // color.
            var list_current_stops = cstops.Where(c => c.Position == color_stop.Position).ToList();
            if (!list_current_stops.Any()) continue;
            list_removed.AddRange(list_current_stops);
            foreach (var stop in list_removed)
            {
              cstops.Remove(stop);
            }
          }

          // Writes the edited stop list back into the gradient, and the gradient back into the
          // hatch geometry, before the document object is replaced.
          cg.SetColorStops(cstops);
          h.HatchGeometry.SetGradientFill(cg);

          Host?.ModifyPage(e =>
          {
            var obj_ref = new ObjRef(Document, h.Id);
            ReplaceHatchObject(obj_ref, h.HatchGeometry, false);
          });
        }
      }

      UpdateHatchSelections();
    }

    /// <summary>
    /// Rebuilds the view model's state from the document's current selection, then redraws the
    /// views. It runs after edits that replace objects, so that later edits act on the new hatch
    /// objects.
    /// </summary>
    void UpdateHatchSelections()
    {
      if (Document == null)
        return;

      SelectedObjects = Document.Objects.GetObjectsByType<HatchObject>(new ObjectEnumeratorSettings { SelectedObjectsFilter = true }).ToArray();
      // Both fields hold the same array, so the preview conduit and the edit methods see the same
      // hatches.
      m_list_hatches = SelectedObjects;

      m_preview_conduit.SetHatches(m_list_hatches);

      var first_ho = SelectedObjects.FirstOrDefault();
      if (first_ho != null)
      {
        // The flag is true when any selected hatch's background fill color differs from the first
        // hatch's color. Display and print share the same value. When nothing is selected, both
        // flags keep their earlier values.
        var b = SelectedObjects.Any(ho => first_ho.Attributes.HatchBackgroundFillColor != ho.Attributes.HatchBackgroundFillColor);
        BackFillDisplayVaries = b;
        BackFillPrintVaries = b;
      }

      foreach (var so in SelectedObjects)
      {
        // Entries whose pattern index matches a selected hatch are written back into their own
        // slot of HatchCollection; the item itself does not change.
        var selected = HatchCollection.FirstOrDefault(c => c.HatchPattern?.Index == so.HatchGeometry.PatternIndex);
        if (selected != null)
        {
          var index = HatchCollection.IndexOf(selected);

          if (HatchCollection.ElementAtOrDefault(index) != null)
            HatchCollection[index] = selected;
        }
      }

      RaisePropertyChanged(nameof(HatchRotationAndScaleEnabled));
      UpdateBoundaryPrintWidthFromLinetype();
      Document.Views.Redraw();
    }

    /// <summary>
    /// Interactive removal of one stop: the user picks a point in a view, and the stops nearest to
    /// it are deleted from all selected hatches. The panel is disabled during the pick and enabled
    /// again afterwards.
    /// </summary>
    void RemoveStop()
    {
      // Proper visual representation of the active editing mode
      DrawGradientHandles(true);
      EnablePanel = false;

      m_getting_point = true;
      // A fresh temporary stop is set on the conduit before the stops are written back by
      // UpdateDocumentHatchGradientHatchStops.
      m_preview_conduit.TempColorStop = new ColorStop();

      var cg = m_list_hatches.FirstOrDefault()?.HatchGeometry?.GetGradientFill();
      if (cg == null)
        return;

      // Update these so the start and stop handles are still there for removal
      UpdateConduitStartStopLocations(cg);

      // Stops are gathered from every hatch only to decide whether there is anything to pick; the
      // prompt is skipped when no hatch has any stops.
      var clrStopsList = new List<ColorStop>();

      foreach (var h in m_list_hatches)
      {
        var colorstops = h.HatchGeometry.GetGradientFill().GetColorStops();

        if (colorstops.Any())
          clrStopsList.AddRange(colorstops);
      }

      if (clrStopsList.Count > 0)
      {
        var gp = new GetPoint();
        gp.SetCommandPrompt(Localization.LocalizeString("Select stop to remove", 618));

        if (gp.Get() == GetResult.Point)
        {
          // Finds the stops nearest the picked point in the view where the pick was made.
          var list_selected_stops = GetNearestColorStop(gp.View(), gp.Point());

          if (list_selected_stops.Any())
          {
            RemoveSelectedHatchColorStops(list_selected_stops);
            UpdateDocumentHatchGradientHatchStops();
          }
        }

        // Returns the handle display to normal editing after the pick, whether or not a stop was
        // removed.
        DrawGradientHandles(false);
      }

      GradientChanged.Invoke(this, null);

      EnablePanel = true;
      m_getting_point = false;
    }

    void SetStartLocationPoint()
    {
      var selected_stops = GetSelectedHatchColorStops();
      UpdateStartStopLocation(true, ref selected_stops);
    }

    void SetEndLocationPoint()
    {
      var selected_stops = GetSelectedHatchColorStops();
      UpdateStartStopLocation(false, ref selected_stops);
    }

    /// <summary>
    /// Color used to seed a two-stop gradient. An object colored by layer gets its layer's color.
    /// Any other color source returns the attribute's own ObjectColor. Black is returned when there
    /// is no document or the layer lookup yields null.
    /// </summary>
    System.Drawing.Color GetObjectColor(RhinoObject ro)
    {
      if (Document == null)
        return Color.Black;

      // Get the color from the object
      var attrs = ro.Attributes;
      if (attrs.ColorSource != ObjectColorSource.ColorFromLayer)
      {
        return attrs.ObjectColor;
      }

      var layer = Document.Layers[attrs.LayerIndex];
      return layer?.Color ?? Color.Black;
    }

    /// <summary>
    /// Applies a pattern to every selected hatch that does not already use it. The pattern's index
    /// must exist in the document's hatch pattern table. Unlike UpdateDocumentHatchPatternIndex, no
    /// undo record is opened here.
    /// </summary>
    public void UpdateDocumentHatchPatternPreview(HatchPattern hatchPattern)
    {
      if (hatchPattern == null)
        return;

      var hp = Document.HatchPatterns.FindIndex(hatchPattern.Index);
      if (hp == null)
        return;

      Host?.ModifyPage(e =>
      {
        foreach (var h in m_list_hatches)
        {
          if (!(Document.Objects.Find(h.Id) is HatchObject rh))
            continue;

          // Hatches that already use the pattern are skipped, so they are not replaced.
          if (rh.HatchGeometry.PatternIndex == hatchPattern.Index) continue;

          rh.HatchGeometry.PatternIndex = hatchPattern.Index;
          var obj_ref = new ObjRef(Document, rh.Id);
          // The geometry of the found document object is changed in place and passed with true as
          // the third argument, where the other write paths pass false.
          ReplaceHatchObject(obj_ref, rh.HatchGeometry, true);
        }
      });
    }

    /// <summary>
    /// Applies the pattern of the selected HatchCollection row to every selected hatch. It does
    /// nothing when no row is selected (-1) or while SystemSet is true.
    /// </summary>
    void UpdateDocumentHatchPatternIndex()
    {
      Host?.ModifyPage(e =>
      {
        if (m_selected_row == -1)
          return;

        if (SystemSet)
          return;

        var ht = HatchCollection[m_selected_row];
        if (ht.HatchPattern == null)
          return;

        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Pattern Change", 3413)))
        {
          foreach (var h in m_list_hatches)
          {
            if (!(Document.Objects.FindId(h.Id) is HatchObject rh))
              continue;

            if (rh.HatchGeometry == null)
              continue;

            if (rh.HatchGeometry.PatternIndex == ht.HatchPattern.Index)
              continue;

            // The change goes onto a duplicate, so the document object's own geometry is left as
            // it was until ReplaceHatchObject swaps it.
            if (!(rh.HatchGeometry.Duplicate() is Hatch h2))
              continue;

            h2.PatternIndex = ht.HatchPattern.Index;
            var obj_ref = new ObjRef(Document, rh.Id);
            ReplaceHatchObject(obj_ref, h2, false);
          }

          // Re-reads the selection inside the undo record, because the replaced hatches are new
          // objects.
          UpdateHatchSelections();
        }
      });
    }

    /// <summary>
    /// Writes the current stop lists back to the document, merging in the conduit's temporary stop
    /// when its Position is not -1.
    /// </summary>
    public void UpdateDocumentHatchGradientHatchStops()
    {
      if (Document == null)
        return;

      Host?.ModifyPage(e =>
      {
        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Stop Change", 3414)))
        {
          foreach (var h in m_list_hatches)
          {
            var cg = h.HatchGeometry.GetGradientFill();
            var clrStops = cg.GetColorStops().ToList();

            // Check to add or remove temp color stop
            if (m_preview_conduit.TempColorStop.Position != -1)
            {
              // A temporary stop at an end replaces the stop already at that end. For example,
              // stops at 0, 0.5 and 1 with a temporary stop at 0 lose their first stop; after the
              // add and sort, the list is temp@0, 0.5, 1.
              if (m_preview_conduit.TempColorStop.Position == 0 && clrStops[0].Position == 0)
                // remove so we can add to fix around stop duplicate issue
                clrStops.RemoveAt(0);

              if (m_preview_conduit.TempColorStop.Position == 1 && clrStops.Last().Position == 1)
                clrStops.Remove(clrStops.Last());

              clrStops.Add(m_preview_conduit.TempColorStop);

              // Sorting by Position puts the appended temporary stop into its place in the list.
              var ordered_stops = clrStops.OrderBy(c => c.Position);
              cg.SetColorStops(ordered_stops);
            }

            h.HatchGeometry.SetGradientFill(cg);

            var ro = Document?.Objects.Find(h.Id);
            // A hatch missing from the document ends the whole callback, so later hatches and the
            // conduit refresh at the end are skipped.
            if (ro == null)
              return;

            var obj_ref = new ObjRef(Document, ro.Id);
            ReplaceHatchObject(obj_ref, h.HatchGeometry, false);
          }
        }

        m_preview_conduit.SetHatches(m_list_hatches);
      });
    }

    void UpdateConduitStartStopLocations(ColorGradient cg)
    {
      m_preview_conduit.StartPoint = cg.StartPoint;
      m_preview_conduit.EndPoint = cg.EndPoint;
    }

    /// <summary>
    /// Turns stop editing on only when every selected hatch has the same stops as the first one.
    /// When EnableButtons is false, StopsEnabled is left untouched.
    /// </summary>
    void EnableEditingButtons()
    {
      if (!EnableButtons)
        return;

      var cg = m_list_hatches.FirstOrDefault()?.HatchGeometry?.GetGradientFill();
      // Despite its name, this flag stays true while the stops match and becomes the StopsEnabled
      // value; an empty selection leaves it true.
      var disable = true;

      foreach (var h in m_list_hatches)
      {
        if (!GradientStopsMatch(h.HatchGeometry?.GetGradientFill(), cg))
        {
          disable = false;
          break;
        }
      }

      StopsEnabled = disable;
      RaisePropertyChanged(nameof(StopsEnabled));
    }

    /// <summary>
    /// Applies a gradient edit from the panel to each selected hatch. isEnabled copies the
    /// conduit's start point, and isEnabledSpecified copies its end point. isWrappedRepeat forces
    /// Radial.
    /// </summary>
    void CreateRhinoObjectHatchGradients(bool isStartColorChange, bool isEndColorChange, bool isRepeat, bool isGradientTypeLinear, bool isWrappedRepeat,
      bool isEnabled, bool isEnabledSpecified)
    {
      // Skipped during setup, during system-driven updates and while a command runs, so
      // programmatic changes to the properties do not write to the document.
      if (m_setup || SystemSet || CommandIsRunning)
        return;

      Host?.ModifyPage(e =>
      {
        if (m_gradient_control_set)
          return;

        if (m_preview_conduit == null)
          return;

        if (Document == null)
          return;

        if (SelectedObjects == null)
          return;

        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Gradient Change", 3415)))
        {
          foreach (var h in m_list_hatches)
          {
            // A null or disposed hatch ends the whole loop, not just that iteration.
            if (h == null || h.Disposed)
              return;

            var cg = h.HatchGeometry.GetGradientFill();

            // A hatch without an active gradient is first turned into one. None and RadialDisabled
            // become Radial, and LinearDisabled becomes Linear.
            if (cg.GradientType == GradientType.None ||
              cg.GradientType == GradientType.LinearDisabled ||
              cg.GradientType == GradientType.RadialDisabled)
            {
              if (cg.GradientType == GradientType.RadialDisabled || cg.GradientType == GradientType.None)
                cg.GradientType = GradientType.Radial;

              if (cg.GradientType == GradientType.LinearDisabled)
                cg.GradientType = GradientType.Linear;

              // With no start point, the gradient runs from this hatch's bounding-box center to
              // its max corner.
              if (cg.StartPoint == Point3d.Unset)
              {
                var bounds = h.HatchGeometry.GetBoundingBox(true);
                cg.StartPoint = bounds.Center;
                cg.EndPoint = bounds.Max;
              }

              // Check the color stops
              var color_stops = cg.GetColorStops().ToList();
              // With no stops, it gets the object color at 0 and white at 1, or black at 1 when
              // the object itself is white.
              if (!color_stops.Any())
              {
                var obj_color = GetObjectColor(h);
                var second_color = Color.White;
                if (obj_color == second_color)
                  second_color = Color.Black;
                //did not have any color stops and is not a gradient type...
                color_stops.Add(new ColorStop(obj_color, 0));
                color_stops.Add(new ColorStop(second_color, 1));

                cg.SetColorStops(color_stops);
              }
            }

            var colorstops = cg.GetColorStops().ToList();
            // Replaces the first stop with StartColor at position 0, or just inserts that stop
            // when the list is empty.
            if (isStartColorChange)
            {
              var c = Color.FromArgb(StartColor.ToArgb());

              if (colorstops.Any())
                colorstops.RemoveAt(0);

              colorstops.Insert(0, new ColorStop(c, 0));
            }

            if (isEndColorChange)
            {
              var c = Color.FromArgb(EndColor.ToArgb());

              // With two or more stops, the last stop is replaced by EndColor at 1. With fewer, a
              // StartColor stop is inserted at 0 and EndColor is appended: an empty list becomes
              // start@0, end@1, and a single stop ends up between them.
              if (colorstops.Count > 1)
              {
                colorstops.Remove(colorstops.Last());
                colorstops.Add(new ColorStop(c, 1));
              }
              else
              {
                colorstops.Insert(0, new ColorStop(Color.FromArgb(StartColor.ToArgb()), 0));
                colorstops.Add(new ColorStop(c, 1));
              }
            }

            if (isGradientTypeLinear) cg.GradientType = GradientType.Linear;
            if (isWrappedRepeat) cg.GradientType = GradientType.Radial;

            if (isEnabled) cg.StartPoint = m_preview_conduit.StartPoint;
            if (isEnabledSpecified) cg.EndPoint = m_preview_conduit.EndPoint;

            cg.SetColorStops(colorstops);

            // The type flags are applied before this check, so turning the gradient off keeps the
            // requested type as its Disabled variant.
            if (EnableGradientHatch == false)
            {
              if (cg.GradientType == GradientType.Linear)
                cg.GradientType = GradientType.LinearDisabled;
              else if (cg.GradientType == GradientType.Radial)
                cg.GradientType = GradientType.RadialDisabled;
              else
                cg.GradientType = GradientType.None;
            }
            else
            {
              if (isGradientTypeLinear) cg.GradientType = GradientType.Linear;
              if (isWrappedRepeat) cg.GradientType = GradientType.Radial;

              // Repeat is stored negated when isRepeat is set; for example, Repeat 3 becomes -3,
              // and otherwise 3 is stored.
              if (isRepeat)
                cg.Repeat = Repeat * -1;
              else if (!isRepeat)
                cg.Repeat = Repeat;
            }

            h.HatchGeometry.SetGradientFill(cg);

            var obj_ref = new ObjRef(Document, h.Id);
            ReplaceHatchObject(obj_ref, h.HatchGeometry, false);
          }
        }

        m_preview_conduit.SetHatches(m_list_hatches);
      });
    }

    /// <summary>
    /// Gives every selected hatch whose type is neither Radial nor Linear a gradient frame and
    /// default stops. Hatches already Radial or Linear are left unchanged.
    /// </summary>
    void ApplySingleColorGradientDefaults()
    {
      if (Document == null)
        return;

      Host?.ModifyPage(e =>
      {
        if (m_gradient_control_set)
          return;

        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Apply Gradient", 3416)))
        {
          // One box spans all selected hatches, so every converted hatch shares the same start and
          // end points.
          var bbox = BoundingBox.Unset;
          foreach (var h in m_list_hatches)
          {
            bbox.Union(h.HatchGeometry.GetBoundingBox(true));
          }

          foreach (var h in m_list_hatches)
          {
            var cg = h.HatchGeometry.GetGradientFill();

            // Disabled types return to their base type. None stays None but still gets the frame
            // and stops below.
            if (cg.GradientType != GradientType.Radial
              && cg.GradientType != GradientType.Linear)
            {
              //Convert disabled types to the base type
              if (cg.GradientType == GradientType.RadialDisabled)
                cg.GradientType = GradientType.Radial;
              else if (cg.GradientType == GradientType.LinearDisabled)
                cg.GradientType = GradientType.Linear;
              else if (cg.GradientType == GradientType.None)
                // keep None type
                cg.GradientType = GradientType.None;

              cg.StartPoint = bbox.Center;
              cg.EndPoint = bbox.Max;

              // Check the color stops
              var colorstops = cg.GetColorStops().ToList();
              if (!colorstops.Any())
              {
                // Default color stops
                var default_stops = Rhino.UI.Controls.Gradient.GetDefaultStops();
                // The control's default stops are preferred. The object-color-to-white pair is
                // used only when no defaults are returned.
                if (default_stops != null && default_stops.Length > 0)
                {
                  colorstops.AddRange(default_stops);
                }
                else
                {
                  var first_color = GetObjectColor(h);
                  var second_color = Color.White;
                  if (first_color == second_color)
                    second_color = Color.Black;
                  //did not have any color stops and is not a gradient type...
                  colorstops.Add(new ColorStop(first_color, 0));
                  colorstops.Add(new ColorStop(second_color, 1));
                }

                cg.SetColorStops(colorstops);
              }

              h.HatchGeometry.SetGradientFill(cg);

              var obj_ref = new ObjRef(Document, h.Id);
              ReplaceHatchObject(obj_ref, h.HatchGeometry, false);
            }
          }
        }

        UpdateHatchSelections();
      });
    }

    /// <summary>
    /// Turns gradients off on every selected hatch while keeping whether each was Linear or Radial.
    /// </summary>
    void DisableGradientHatch()
    {
      if (m_gradient_control_set)
        return;

      Host?.ModifyPage(e =>
      {
        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Disable Gradient", 3417)))
        {
          foreach (var h in m_list_hatches)
          {
            var colorGradient = h.HatchGeometry.GetGradientFill();

            // Other types are left as they are, but the hatch is still written back and replaced.
            if (colorGradient.GradientType == GradientType.Linear)
              colorGradient.GradientType = GradientType.LinearDisabled;
            else if (colorGradient.GradientType == GradientType.Radial)
              colorGradient.GradientType = GradientType.RadialDisabled;

            h.HatchGeometry.SetGradientFill(colorGradient);

            var obj_ref = new ObjRef(Document, h.Id);
            ReplaceHatchObject(obj_ref, h.HatchGeometry, false);
          }
        }

        // Re-reads the selection so later edits act on the replaced objects.
        UpdateHatchSelections();
      });
    }
  }
}
