/*
 * Represents an open or closed polyline stored as a list of world points. It counts as closed when
 * it has more than two points and the last lies within 0.01 of the first. Each point's grip id is
 * its index, except that the closing point of a closed polyline shares grip 0 with the first
 * point, so the two move together. BuildPath turns the points, an optional trailing point and a
 * world-to-screen transform into a path, which Draw strokes as ghost, highlight and normal line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rhino.Geometry;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class SvgPolylineElement : SvgElement
  {
    List<Point2d> _points = new List<Point2d>();
   
    public SvgPolylineElement(Eto.Drawing.Color stroke, float strokeWidth, Eto.Drawing.Color fill, Eto.Drawing.Color strokeDark, Eto.Drawing.Color fillDark)
      : base(stroke, strokeWidth, fill, strokeDark, fillDark)
    { }

    public SvgPolylineElement(SvgPolylineElement other) : base(other)
    {
      _points = new List<Point2d>(other._points.ToArray()); //deep copy
    }

    /// <summary>
    /// Example: a closed polyline of four points has indices 0 to 3. Index 3 is treated as grip 0,
    /// so moving grip 0 moves both the first point and the closing point.
    /// </summary>
    public override SvgElement CloneWithAppliedTransform()
    {
      var isClosed = IsClosed();
      var el = new SvgPolylineElement(this);
      for(int i=0; i<_points.Count; i++)
      {
        byte gripId = (byte)i;
        if (isClosed && i == _points.Count - 1)
          gripId = 0;
        var pt = _points[i];
        if (IsTopLevelObjectSelected || IsGripSelected(gripId))
          pt.Transform(_dynamicTransform);
        el._points[i] = pt;
      }
      return el;
    }

    public override string ComposeSvgString(SSE_SvgViewModel8 vm)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("  <polyline points=\"");
      for(int i=0; i<_points.Count; i++)
      {
        if (i > 0)
          sb.Append(" ");
        var pt = _points[i];
        sb.Append(Format(pt.X) + "," + Format(pt.Y));
      }
      sb.Append("\"");
      sb.Append(" " + ComposeStroke());
      var closed = IsClosed();
      sb.Append("  " + ComposeFill(closed));
      sb.Append("/>");
      return sb.ToString();
    }

    public void AddPoint(Point2d point)
    {
      // Only the previous point is checked, so a repeat that is not consecutive, such as a closing
      // point, is still added.
      if(_points.Count>0)
      {
        //Make sure we never add two points that are within about 0.01 of each other.
        if (_points[_points.Count - 1].DistanceTo(point) < 0.01)
          return;
      }
      _points.Add(point);
    }


    public bool IsClosed()
    {
      // EpsilonEquals compares each coordinate within 0.01. Two points alone never count as
      // closed.
      if (_points.Count > 2 && _points[0].EpsilonEquals(_points[_points.Count - 1], 0.01))
        return true;
      return false;
    }

    public override bool IsValid => _points.Count > 1;

    /// <summary>
    /// dynamicDrawPoint is an optional extra end point; Point2d.Unset fails IsValid and means none.
    /// Returns null when fewer than two points exist in all. Closing is judged against the last
    /// point drawn, which is the extra one when present. Without it, the last stored point of a
    /// closed list becomes CloseFigure instead of LineTo: for A, B, C, A' with A' near A, nPts is 4
    /// and i = 3 closes. With it, nPts - 1 equals points.Count, so every stored point gets a line
    /// and the extra point either closes or extends the path.
    /// </summary>
    private static Eto.Drawing.GraphicsPath BuildPath(List<Point2d> points, Point2d dynamicDrawPoint, Transform xf)
    {
      var nPts = points.Count;
      if (dynamicDrawPoint.IsValid) nPts++;
      if (nPts < 2) return null;

      var lastPt = nPts > points.Count ? dynamicDrawPoint : points[points.Count-1];
      bool bClosed = points[0].EpsilonEquals(lastPt, 0.01);

      var path = new Eto.Drawing.GraphicsPath();
      Point2d xfPt = points[0];
      xfPt.Transform(xf);
      path.MoveTo((float)xfPt.X, (float)xfPt.Y);
      for (int i = 1; i < points.Count; i++)
      {
        xfPt = points[i];
        xfPt.Transform(xf);
        if (bClosed && i == nPts - 1) path.CloseFigure();
        else path.LineTo((float)xfPt.X, (float)xfPt.Y);
      }
      if(dynamicDrawPoint.IsValid)
      {
        xfPt = dynamicDrawPoint;
        xfPt.Transform(xf);
        if (bClosed) path.CloseFigure();
        else path.LineTo((float)xfPt.X, (float)xfPt.Y);
      }
      return path;
    }

    public override void Draw(Eto.Drawing.Graphics g, SSE_SvgViewModel8 vm)
    {
      Draw(g, vm, Point2d.Unset);
    }

    /// <summary>
    /// Draws with an optional extra trailing point; the override passes Point2d.Unset for none.
    /// </summary>
    public void Draw(Eto.Drawing.Graphics g, SSE_SvgViewModel8 vm, Point2d dynamicDrawPoint)
    {
      var nPts = _points.Count;
      if (dynamicDrawPoint.IsValid) nPts++;
      if (nPts < 2) return;

      var xf = vm.WorldToScreenTransform();

      var path = BuildPath(_points, dynamicDrawPoint, xf);
      if (path == null) return;
      double width = vm.WorldWidthToScreenWidthScale() * StrokeWidth;

      if (!vm.CreatingSelectionBuffer && this.IsSelectedOrHasSelectedGrips)
      {
        if(_hasDynamicTransform)
        {
          var color = DynamicGhostColor(ComputedStrokeColor(vm));
          using (var pen = BuildStrokePen(color, (float)width))
          {
            // MiterLimit 4 caps how far a sharp miter join may stick out.
            pen.MiterLimit = 4;
            g.DrawPath(pen, path);
          }

          //From here on, we need the true dynamic transform of the object
          path.Dispose();
          if (IsTopLevelObjectSelected)
          {
            // Composed so that each point is moved by the preview before it is mapped to screen.
            xf *= _dynamicTransform;
            path = BuildPath(_points, dynamicDrawPoint, xf);
          } else
          {
            // Moves only the grip-selected points, on a copy of the list, and maps the closing
            // point to grip 0 as CloneWithAppliedTransform does. The extra dynamic point is not
            // moved.
            var xfPoints = new List<Point2d>(_points);
            bool isClosed = IsClosed();
            for(var i=0; i<xfPoints.Count; i++)
            {
              byte gripId = (byte)i;
              if (isClosed && i == xfPoints.Count - 1)
                gripId = 0;
              if(IsGripSelected(gripId))
              {
                var pt = xfPoints[i];
                pt.Transform(_dynamicTransform);
                xfPoints[i] = pt;
              }
            }
            path = BuildPath(xfPoints, dynamicDrawPoint, xf);
          }
        }
        using (var pen = BuildStrokePen(SelectionColor, (float)width + 4))
        {
          pen.MiterLimit = 4;
          g.DrawPath(pen, path);
        }
      }

      using (var pen = BuildStrokePen(ComputedStrokeColor(vm), (float)width))
      {
        pen.MiterLimit = 4;
        g.DrawPath(pen, path);
      }
      path.Dispose();
    }

    public override void DrawGrips(Eto.Drawing.Graphics g, SSE_SvgViewModel8 vm)
    {
      //used to allow for dynamic grip manipulation.
      List<Point2d> dynamicPoints = new List<Point2d>(_points);
      Point2d prevScreenPt = Point2d.Unset;
      // Each point is moved by the preview if its grip or the whole element is selected, and a
      // wire links it to the previous point.
      for (int i = 0; i < _points.Count; i++)
      {
        var pt = _points[i];
        if (HasDynamicTransform)
        {
          if (IsTopLevelObjectSelected || IsGripSelected((byte)i) )
            pt.Transform(_dynamicTransform);
        }
        if (i > 0)
          DrawGripWire(g, prevScreenPt, pt, GripColor, vm);
        dynamicPoints[i] = pt;
        prevScreenPt = pt;
      }

      //avoid drawing on top of already drawn grips
      int numPointsToDrawGrips = IsClosed() ? dynamicPoints.Count - 1 : dynamicPoints.Count;
      for (int i = 0; i < numPointsToDrawGrips; i++)
      {
        DrawGrip(g, dynamicPoints[i], GripColor, vm, this, (byte)i);
      }
    }
  }
}
