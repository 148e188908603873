/*
 * Stores a freehand curve as a list of world-space 2D points and renders it as a smooth NURBS
 * curve that uses those points as control points, both on screen and as an SVG path. Points are
 * appended with AddPoint, which drops near-duplicates. A curve whose last point comes back within
 * 0.01 of its first counts as closed, and that duplicate end point shares grip 0 with the start.
 * Draw and ComposeSvgString each build a NurbsCurve and sample it into 40 straight segments, and
 * BuildPath can preview a pending cursor point as an extra point. Drags apply the base class's
 * dynamic transform to the whole curve or only to selected grips.
 */
using Eto.Drawing;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class SvgCurveElement: SvgElement
  {
    /// <summary>
    /// World-space points in input order; for a closed curve the last entry repeats the first.
    /// </summary>
    List<Point2d> _points = new List<Point2d>();

    public SvgCurveElement(Color stroke, float strokeWidth, Color fill, Color strokeDark, Color fillDark)
      : base(stroke, strokeWidth, fill, strokeDark, fillDark)
    {
    }
    public SvgCurveElement(SvgCurveElement other) : base(other)
    {
      // Copies the list so that editing the clone's points leaves the source unchanged.
      _points = new List<Point2d>(other._points.ToArray());
    }
    public Point2d[] Points()
    {
      return _points.ToArray();
    }
    public override SvgElement CloneWithAppliedTransform()
    {
      // Closedness decides whether the last point shares grip 0 with the first.
      bool closed = IsClosed();
      SvgCurveElement curve = new SvgCurveElement(this);
      for (int i = 0; i < _points.Count; i++)
      {
        byte gripIndex = (byte)i;
        // The closing duplicate point uses grip 0, so it moves together with the start point.
        if (closed && i == _points.Count - 1)
          gripIndex = 0;
        Point2d pt = _points[i];
        // Every point moves when the whole element is selected; otherwise only points whose grip
        // is selected move.
        if(IsTopLevelObjectSelected || IsGripSelected(gripIndex))
          pt.Transform(_dynamicTransform);
        curve._points[i] = pt;
      }
      return curve;
    }
    public override string ComposeSvgString(SSE_SvgViewModel8 vm)
    {
      int cp = _points.Count;
      // A single point or an empty curve produces no SVG output (null).
      if (cp < 2)
        return null;

      // filter out duplicate origin-end point
      Point2d end_pt = _points[_points.Count - 1];
      bool closed = _points[0].EpsilonEquals(end_pt, 0.01);
      // The duplicate end point is left out of the control points because a periodic curve closes
      // itself.
      Point3d[] points = closed ? new Point3d[cp-1] : new Point3d[cp];
      for (int ci = 0; ci < points.Length; ci++)
      {
        points[ci] = new Point3d(_points[ci].X, _points[ci].Y, 0);
      }
      // Cubic by default, lowered to cp - 1 for short inputs: 2 points give a degree-1 line and 3
      // points a degree-2 curve. cp still counts the duplicate end point of a closed curve.
      int degree = 3;
      if (cp <= 3)
        degree = cp - 1;
      NurbsCurve nc = NurbsCurve.Create(closed, degree, points);
      // If the curve cannot be built, no SVG is written.
      if (null == nc)
        return null;

      // 41 samples give 40 line segments; a two-point input is a straight line, so its start and
      // end samples are enough.
      int nc_count = 41;
      if (cp < 3)
        nc_count = 2;
      Interval domain = nc.Domain;
      StringBuilder sb_path = new StringBuilder();
      sb_path.Append("  <path d=\"");
      for (int i = 0; i < nc_count; i++)
      {
        // Spreads i evenly across the domain: with domain [0, 2] and 41 samples, i = 10 gives t =
        // 10/40 * 2 + 0 = 0.5.
        double t = (double)i / (double)(nc_count - 1) * domain.Length + domain.T0;
        Point3d point = nc.PointAt(t);
        if (i == 0)
        {
          sb_path.Append("M" + Format(point.X, 3) + "," + Format(point.Y, 3));
        }
        else if (closed && i == nc_count - 1)
        {
          // For a closed curve the final sample equals the first, so the path is closed with Z
          // instead of a line back to it.
          sb_path.Append(" Z");
        }
        else
        {
          sb_path.Append(" L" + Format(point.X, 3) + "," + Format(point.Y, 3));
        }
      }
      sb_path.Append("\"");
      sb_path.Append(" "+ComposeStroke());
      sb_path.Append("  " + ComposeFill(closed));
      sb_path.Append("/>");

      nc.Dispose();

      return sb_path.ToString();
    }
    public void AddPoint(Point2d point)
    {
      if (_points.Count > 0)
      {
        // A point within 0.01 world units of the previous one is ignored, so repeated input at the
        // same spot adds no duplicate control points.
        if(_points[_points.Count-1].DistanceTo(point) < 0.01)
          return;
      }
      _points.Add(point);
    }
    public bool IsClosed()
    {
      // Requires three or more points, with the first and last within 0.01 of each other.
      if(_points.Count > 2 && _points[0].EpsilonEquals(_points[_points.Count-1], 0.01))
        return true;
      return false;
    }
    /// <summary>
    /// Two points are the minimum that ComposeSvgString and Draw will render.
    /// </summary>
    public override bool IsValid => _points.Count > 1;
    /// <summary>
    /// Builds a screen-space GraphicsPath from world points, with dynamicDrawPoint (Point2d.Unset
    /// for none) appended as a provisional last point and xf mapping world to screen. Returns null
    /// when there are no points or fewer than two in total.
    /// </summary>
    static GraphicsPath BuildPath(List<Point2d> points, Point2d dynamicDrawPoint, Transform xf)
    {
      int cp = points.Count;
      if (cp < 1)
        return null;

      // A cursor point on top of the last stored point would add a zero-length segment, so it is
      // dropped.
      if (points[cp-1].EpsilonEquals(dynamicDrawPoint, 0.01))
        dynamicDrawPoint = Point2d.Unset;

      Point2d endpoint = points[points.Count - 1];
      if(dynamicDrawPoint.IsValid)
      {
        cp += 1;
        endpoint = dynamicDrawPoint;
      }

      if (cp < 2)
        return null;

      // Closure is judged against the provisional end, so previewing a point near the start
      // already shows the closed shape.
      bool closed = points[0].EpsilonEquals(endpoint, 0.01);
      Point3d[] nc_cps = new Point3d[cp];
      for (int i = 0; i < points.Count; i++)
      {
        nc_cps[i] = new Point3d(points[i].X, points[i].Y, 0);
      }
      // cp is larger than the stored count only when the dynamic point was kept, and that point
      // fills the final slot.
      if(cp > points.Count)
        nc_cps[cp-1] = new Point3d(dynamicDrawPoint.X, dynamicDrawPoint.Y, 0);

      int degree = 3;
      if (cp <= 3)
        degree = cp - 1;
      // A closed curve drops its duplicate end point, as in ComposeSvgString, because the periodic
      // curve closes itself.
      if(closed)
      {
        Point3d[] nc_cps_cp = nc_cps;
        nc_cps = new Point3d[nc_cps.Length - 1];
        for (int i = 0; i < nc_cps.Length; i++)
        {
          nc_cps[i] = nc_cps_cp[i];
        }
      }
      NurbsCurve nc = NurbsCurve.Create(closed, degree, nc_cps);

      GraphicsPath graphics_path = new GraphicsPath();
      // Polyline fallback for two points, or when the curve cannot be created: it walks the stored
      // points and then the dynamic point, each mapped through xf.
      if (cp < 3 || null == nc)
      {
        Point2d pt = points[0];
        pt.Transform(xf);
        graphics_path.MoveTo((float)pt.X, (float)pt.Y);
        for (int i = 1; i < points.Count; i++)
        {
          pt = points[i];
          pt.Transform(xf);
          graphics_path.LineTo((float)pt.X, (float)pt.Y);
        }
        if(dynamicDrawPoint.IsValid)
        {
          pt = dynamicDrawPoint;
          pt.Transform(xf);
          graphics_path.LineTo((float)pt.X, (float)pt.Y);
        }
      }
      else
      {
        // Transforming the curve itself makes sampling return screen coordinates directly.
        nc.Transform(xf);
        Interval domain = nc.Domain;
        int nc_count = 40 + 1;
        for(int i=0; i<nc_count; i++)
        {
          double t = i / (double)(nc_count - 1) * domain.Length + domain.T0;
          Point3d point = nc.PointAt(t);
          // The last sample of a closed curve coincides with the first, so the figure is closed
          // instead of adding that point.
          if (closed && i == nc_count-1)
            graphics_path.CloseFigure();
          else
          {
            if (i == 0)
              graphics_path.MoveTo((float)point.X, (float)point.Y);
            else
              graphics_path.LineTo((float)point.X, (float)point.Y);
          }
        }
      }
      // nc is null here when creation failed.
      nc?.Dispose();
      return graphics_path;
    }
    public override void Draw(Graphics g, SSE_SvgViewModel8 vm)
    {
      Draw(g, vm, Point2d.Unset);
    }
    public void Draw(Graphics g, SSE_SvgViewModel8 vm, Point2d dynamicDrawPoint)
    {
      int cp = _points.Count;
      // The cursor point counts toward the two-point minimum, so a one-point curve can already be
      // previewed as a line.
      if(dynamicDrawPoint.IsValid)
        cp += 1;
      if (cp < 2)
        return;

      Transform xf = vm.WorldToScreenTransform();


      GraphicsPath path = BuildPath(_points, dynamicDrawPoint, xf);
      if (null == path)
        return;

      bool closed = IsClosed();
      // While drawing, closure depends on the cursor point rather than on the stored end.
      if(dynamicDrawPoint.IsValid)
        closed = _points[0].EpsilonEquals(dynamicDrawPoint, 0.01);

      // Stroke width converted from world units to screen pixels.
      double w2s = vm.WorldWidthToScreenWidthScale() * StrokeWidth;

      // Selection highlights are left out of the selection buffer pass.
      if (!vm.CreatingSelectionBuffer && IsSelectedOrHasSelectedGrips)
      {
        // During a drag, the untransformed shape is drawn in ghost colours first. The path is then
        // rebuilt at the dragged position for the highlight and for the normal drawing below.
        if (_hasDynamicTransform)
        {
          if (closed)
          {
            Color c = DynamicGhostColor(ComputedFillColor(vm));
            if (c.A > 0.0f)
            {
              g.FillPath(c, path);
            }
          }
          Color ghostcolor = DynamicGhostColor(ComputedStrokeColor(vm));
          using (Pen p = BuildStrokePen(ghostcolor, (float)w2s))
          {
            g.DrawPath(p, path);
          }
          path.Dispose();
          if (IsTopLevelObjectSelected)
          {
            // Rhino transforms compose right to left, so the drag is applied in world space before
            // the mapping to screen.
            xf = xf * _dynamicTransform;
            path = BuildPath(_points, dynamicDrawPoint, xf);
          }
          else
          {
            // Only points with selected grips move; the copied list leaves _points unchanged.
            List<Point2d> points = new List<Point2d>(_points);
            for (int i = 0; i < points.Count; i++)
            {
              byte gripIndex = (byte)i;
              if (closed && i == points.Count - 1)
                gripIndex = 0;
              if (IsGripSelected(gripIndex))
              {
                Point2d pt = points[i];
                pt.Transform(_dynamicTransform);
                points[i] = pt;
              }
            }
            path = BuildPath(points, dynamicDrawPoint, xf);
          }
        }
        // Outline 4 pixels wider than the stroke, drawn before the normal stroke so it shows as a
        // 2-pixel border on each side.
        using (Pen p = BuildStrokePen(SelectionColor, (float)w2s + 4.0f))
        {
          g.DrawPath(p, path);
        }
      }
      // Only closed shapes whose fill is not fully transparent are filled.
      if (closed)
      {
        Color fill_color = ComputedFillColor(vm);
        if (fill_color.Ab > 0)
        {
          g.FillPath(fill_color, path);
        }
      }
      using (Pen p = BuildStrokePen(ComputedStrokeColor(vm), (float)w2s))
      {
        g.DrawPath(p, path);
      }
      path.Dispose();
    }
    public override void DrawGrips(Graphics g, SSE_SvgViewModel8 vm)
    {
      // Copy that receives the dragged positions, so grips are drawn where the points will land.
      List<Point2d> points = new List<Point2d>(_points);
      Point2d lastPoint = Point2d.Unset;
      for (int i = 0; i < _points.Count; i++)
      {
        Point2d pt = _points[i];
        if (HasDynamicTransform)
        {
          if (IsTopLevelObjectSelected || IsGripSelected((byte)i))
            pt.Transform(_dynamicTransform);
        }
        // Wires join consecutive points and show the control polygon.
        if (i > 0)
          DrawGripWire(g, lastPoint, pt, GripColor, vm);
        points[i] = pt;
        lastPoint = pt;
      }
      // A closed curve's last point duplicates the first, so its grip is not drawn twice.
      int count = IsClosed() ? points.Count - 1 : points.Count;
      for (int i = 0; i < count; i++)
      {
        DrawGrip(g, points[i], GripColor, vm, this, (byte)i);
      }
    }
  }
}
