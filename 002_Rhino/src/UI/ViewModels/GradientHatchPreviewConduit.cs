/*
 * Draws a selection-style preview of a set of hatches in the overlay pass, including any pending
 * color stop and, on request, the gradient's direction line, radius circle and stop handles. A
 * caller passes the hatches to SetHatches, which records the current draw-list serial numbers,
 * grows the bounding box and clears the pending stop. GetColorStops and SetColorStops read and
 * write the gradient stops of those same hatches. DrawOverlay uses the stored hatches only while
 * the draw list is unchanged; otherwise it uses the document's selected hatches. Editing,
 * SettingStartPoint, SettingEndPoint, StartPoint, EndPoint and TempColorStop are set from outside
 * and change what the next redraw shows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.ApplicationSettings;

namespace Rhino.UI.ViewModels
{
  internal sealed class GradientHatchPreviewConduit : DisplayConduit
  {
    public bool Adding;
    public Point3d StartPoint { get; set; } = Point3d.Unset;
    public Point3d EndPoint { get; set; } = Point3d.Unset;
    private HatchObject[] m_hatches;
    /// <summary>
    /// Serial numbers taken in SetHatches; DrawOverlay compares them with the current ones to tell
    /// whether the stored hatch array is still current.
    /// </summary>
    private uint m_layour_draw_serial_number;
    private uint m_model_draw_serial_number;
    public bool ShowGradientHandles { get; set; }
    public bool ShowGradientStops { get; set; }
    /// <summary>
    /// When true, DrawOverlay draws from StartPoint instead of the gradient's stored start, so a
    /// point being picked shows live.
    /// </summary>
    public bool SettingStartPoint { private get; set; }
    public bool SettingEndPoint { private get; set; }
    /// <summary>
    /// A Position of -1 means there is no pending stop; SetHatches resets it to that value.
    /// </summary>
    public ColorStop TempColorStop { get; set; }
    public bool Editing { get; set; }
    protected override void OnEnable(bool enable)
    {
      base.OnEnable(enable);
      UnsafeNativeMethods.RHC_HatchOverlayEnabled(enable);
    }

    /// <summary>
    /// Merges the stops of every gradient hatch into one list sorted by position, or returns an
    /// empty list when there are no hatches. A pending stop at exactly 0 or 1 replaces an existing
    /// end stop. A stop whose position is already in the list is dropped, so an earlier hatch wins.
    /// Example: stops 0, 0.5 and 1 with a pending stop at 1 give 0, 0.5 and the pending stop.
    /// </summary>
    public List<ColorStop> GetColorStops()
    {
      if (m_hatches == null) return new List<ColorStop>();
      var stops = new List<ColorStop>();
      foreach (var hatch in m_hatches)
      {
        var gradient = hatch.HatchGeometry.GetGradientFill();
        if (gradient != null)
        {
          var origStops = gradient.GetColorStops().ToList();
          if (TempColorStop.Position != -1)
          {
            if (origStops.Any())
            {
              // Compares the first and last stops in the order the gradient returns them, not
              // after sorting.
              if (TempColorStop.Position == 0 && origStops.FirstOrDefault().Position == 0) origStops.Remove(origStops.FirstOrDefault());
              if (TempColorStop.Position == 1 && origStops.Last().Position == 1) origStops.Remove(origStops.Last());
            }
            stops.Add(TempColorStop);
          }

          foreach (var origStop in origStops.Where(s => stops.All(c => c.Position != s.Position)).ToList())
          {
            stops.Add(origStop);
          }
        }
      }
      return stops.OrderBy(c => c.Position).ToList();
    }

    /// <summary>
    /// Writes the same stops into every hatch that has a gradient and stores the changed gradient
    /// back with SetGradientFill. Hatches without a gradient are left as they are, and no event is
    /// raised.
    /// </summary>
    public void SetColorStops(ColorStop[] colorStops)
    {
      if (m_hatches == null) return;
      foreach (HatchObject hatch in m_hatches)
      {
        var gradient = hatch.HatchGeometry.GetGradientFill();
        if (gradient != null)
        {
          gradient.SetColorStops(colorStops);
          hatch.HatchGeometry.SetGradientFill(gradient);
        }
      }
    }

    public event EventHandler HatchesChanged;

    /// <summary>
    /// A null argument clears the stored hatches and returns before TempColorStop is reset.
    /// </summary>
    public void SetHatches(IEnumerable<HatchObject> hatches)
    {
      DisplayPipeline.GetDrawListSerialNumbers(out m_model_draw_serial_number, out m_layour_draw_serial_number);
      m_hatches = null;
      if (hatches == null) return;
      m_hatches = hatches.ToArray();
      foreach(var hatch in m_hatches)
      {
        var bbox = hatch.HatchGeometry.GetBoundingBox(true);
        if (bbox.IsValid) bbox.MakeValid();
        // Each hatch's box is grown by 2.0 and merged into BoundingBox, which is never reset here,
        // so the box only grows across calls.
        bbox.Inflate(2.0);
        var b = BoundingBox; b.Union(bbox);
        BoundingBox = b;
      }
      TempColorStop = new ColorStop { Position = -1 };
    }

    public BoundingBox BoundingBox { get; set; } = BoundingBox.Unset;

    /// <summary>
    /// The box is only included after SetHatches has merged at least one valid box.
    /// </summary>
    protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs e)
    {
      if (BoundingBox.IsValid) e.IncludeBoundingBox(BoundingBox);
      base.CalculateBoundingBox(e);
    }

    protected override void DrawOverlay(DrawEventArgs e)
    {
      if (UnsafeNativeMethods.RHC_SkipOverlayConduitDrawing())
        return;

      var active_hatches = m_hatches;
      uint model_draw_serial_number;
      uint layout_draw_serial_number;
      DisplayPipeline.GetDrawListSerialNumbers(out model_draw_serial_number, out layout_draw_serial_number);
      // Model viewports are checked against the model serial and page main viewports against the
      // layout serial. A change means the draw list moved on since SetHatches, so the current
      // selection is drawn instead.
      if (model_draw_serial_number != m_model_draw_serial_number && e.Viewport.ViewportType != ViewportType.PageViewMainViewport||
          layout_draw_serial_number != m_layour_draw_serial_number && e.Viewport.ViewportType == ViewportType.PageViewMainViewport)
        active_hatches = e.RhinoDoc.Objects.GetSelectedObjects(false, false).ToArray().OfType<HatchObject>().ToArray();

      if (active_hatches == null) return;
      foreach (var hatch in active_hatches)
      {
        // Skips null hatches and hatches that belong to another document.
        if (hatch?.Document?.RuntimeSerialNumber == e.RhinoDoc.RuntimeSerialNumber)
        {
          var gradient = hatch.HatchGeometry.GetGradientFill();
          // Missing gradients, None and the disable-repeat types are drawn as plain hatches in the
          // selection color.
          if (gradient == null || gradient.GradientType == GradientType.None || gradient.GradientType == GradientType.LinearDisableRepeat || gradient.GradientType == GradientType.RadialDisableRepeat)
          {
            if (hatch != null)
            {
              if (hatch.Attributes.HatchBackgroundFillColor == Color.Empty)
                e.Display.DrawHatch(hatch.HatchGeometry, AppearanceSettings.SelectedObjectColor, AppearanceSettings.SelectedObjectColor);
              else
              {
                var col = Color.Empty;
                // The boundary pen takes the object color only when the boundary is visible;
                // otherwise it stays Color.Empty.
                if (hatch.Attributes.HatchBoundaryVisible)
                  col = hatch.Attributes.ObjectColor;

                e.Display.DrawHatch(hatch.HatchGeometry, AppearanceSettings.SelectedObjectColor, new DisplayPen { Color = col }, hatch.Attributes.HatchBackgroundFillColor);
              }
            }
          }
          else
          {
            var startPt = gradient.StartPoint;
            var endPt = gradient.EndPoint;

            if (SettingStartPoint) startPt = StartPoint;
            if (SettingEndPoint) endPt = EndPoint;

            var gradientStops = gradient.GetColorStops().ToList();
            // Same pending-stop rule as GetColorStops, applied to this hatch alone.
            if (TempColorStop.Position != -1)
            {
              if (gradientStops.FirstOrDefault().Position == 0)
                if (TempColorStop.Position == 0)
                  gradientStops.Remove(gradientStops.FirstOrDefault());
              if (gradientStops.Last().Position == 1)
                if (TempColorStop.Position == 1)
                  gradientStops.Remove(gradientStops.Last());
              gradientStops.Add(TempColorStop);
            }
            var stops = gradientStops.OrderBy(c => c.Position).ToList();
            // Any gradient type other than Linear, such as Radial, is drawn as non-linear.
            var linear = gradient.GradientType == GradientType.Linear;
            // Both points must be valid and at least one stop present; otherwise the hatch falls
            // back to a plain selection-colored draw.
            if (stops.Count > 0 && startPt.IsValid && endPt.IsValid)
            {
              if (hatch.Attributes.HatchBackgroundFillColor == Color.Empty)
                e.Display.DrawGradientHatch(hatch.HatchGeometry, stops, startPt, endPt, linear, (float)gradient.Repeat, 2, AppearanceSettings.SelectedObjectColor);
              else
                e.Display.DrawGradientHatch(hatch.HatchGeometry, stops, startPt, endPt, linear, (float)gradient.Repeat, new DisplayPen{Color = AppearanceSettings.SelectedObjectColor, Thickness = 2}, hatch.Attributes.HatchBackgroundFillColor);
            }
            else e.Display.DrawHatch(hatch.HatchGeometry, AppearanceSettings.SelectedObjectColor, AppearanceSettings.SelectedObjectColor);

            if (ShowGradientHandles || ShowGradientStops)
            {
              var hotPointSize = 4;
              var handleSizeNormal = 3;
              var stopSizeNormal = 2;

              var col1 = AppearanceSettings.LockedObjectColor;
              var col2 = AppearanceSettings.LockedObjectColor;

              // Editing enlarges the markers, uses the tracking color and draws a solid direction
              // line instead of a dotted one.
              if (Editing)
              {
                handleSizeNormal = 6;
                hotPointSize = 5;
                stopSizeNormal = 4;
                col2 = AppearanceSettings.TrackingColor;
              }

              var directionLine = new Line(startPt, endPt);
              if (Editing)
                e.Display.DrawLine(directionLine, col2);
              else
                e.Display.DrawDottedLine(directionLine, col2);

              if (gradient.GradientType == GradientType.Radial)
              {
                var radius = startPt.DistanceTo(endPt);
                // The circle lies in the hatch plane, centered on the start point, with a radius
                // equal to the start-to-end distance.
                var circler = new Circle(hatch.HatchGeometry.Plane, startPt, radius);
                e.Display.DrawCircle(circler, col2, 1);
              }

              if (stops == null) return;
              // An end with no stop still gets a control point, so both ends of the line stay
              // visible.
              if (stops[0].Position != 0)
              {
                e.Display.DrawPoint(directionLine.PointAt(0), PointStyle.ControlPoint, hotPointSize, col1);
                e.Display.DrawPoint(directionLine.PointAt(0), PointStyle.ControlPoint, stopSizeNormal, col2);
              }
              if(stops[stops.Count - 1].Position != 1)
              {
                e.Display.DrawPoint(directionLine.PointAt(1), PointStyle.ControlPoint, hotPointSize, col1);
                e.Display.DrawPoint(directionLine.PointAt(1), PointStyle.ControlPoint, stopSizeNormal, col2);
              }
              foreach (var stop in stops)
              {
                // Position maps linearly onto the line; for example, 0.25 lies a quarter of the
                // way from start to end.
                var pt = directionLine.PointAt(stop.Position);
                e.Display.DrawPoint(pt, PointStyle.RoundSimple, handleSizeNormal, col2);
                e.Display.DrawPoint(pt, PointStyle.RoundSimple, hotPointSize, col1);
                // Alpha is forced to 255 so that a transparent stop still shows a visible center
                // dot.
                var centerCol = Color.FromArgb(255, stop.Color.R, stop.Color.G, stop.Color.B);
                e.Display.DrawPoint(pt, PointStyle.RoundSimple, stopSizeNormal, centerCol);
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Returns the object's own color unless its color source is the layer, in which case the
    /// layer's color is used.
    /// </summary>
    private static Color GetColor(RhinoDoc doc, RhinoObject ro)
    {
      var col = ro.Attributes.ObjectColor;
      if (ro.Attributes.ColorSource != ObjectColorSource.ColorFromLayer)
        return col;

      var layer_index = ro.Attributes.LayerIndex;
      col = Color.FromArgb(doc.Layers.FindIndex(layer_index).Color.ToArgb());
      return col;
    }
    /// <summary>
    /// SetHatches and SetColorStops do not raise HatchesChanged themselves; callers invoke this to
    /// notify subscribers.
    /// </summary>
    public void OnHatchesChanged()
    {
      HatchesChanged?.Invoke(this, System.EventArgs.Empty);
    }
  }
}
