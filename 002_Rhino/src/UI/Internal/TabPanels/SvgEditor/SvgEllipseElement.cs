/*
 * Represents an axis-aligned ellipse by two opposite corners of its bounding box, from which the
 * center and both radii are derived. Dragging uses three grips. The center grip moves both corners
 * by the dynamic transform, while the top-middle and right-middle grips each move one edge, so
 * only one radius changes. CloneWithAppliedTransform produces the dragged result: Draw uses it for
 * the selection highlight and DrawGrips for grip positions. ComposeSvgString writes the current
 * shape as an SVG ellipse.
 */
using Eto.Drawing;
using Rhino.Geometry;
using System;
using System.Linq;
using System.Text;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class SvgEllipseElement: SvgElement
  {
    public SvgEllipseElement(Color stroke, float strokeWidth, Color fill, Color strokeDark, Color fillDark)
      : base (stroke, strokeWidth, fill, strokeDark, fillDark)
    {

    }
    public SvgEllipseElement(SvgEllipseElement other) : base(other)
    {
      _point1 = other._point1;
      _point2 = other._point2;
    }
    public override SvgElement CloneWithAppliedTransform()
    {
      SvgEllipseElement ellipse = new SvgEllipseElement(this);
      // Moving the whole element or the center grip shifts both corners and keeps the size.
      if (IsTopLevelObjectSelected || IsGripSelected((byte)GripIds.Center))
      {
        ellipse._point1.Transform(_dynamicTransform);
        ellipse._point2.Transform(_dynamicTransform);
      }
      if (IsGripSelected((byte)GripIds.TopMid))
      {
        // moving radius on Y axis only
        Point2d topLeft = TopLeft();
        Point2d bottomRight = BottomRight();
        // The grip sits at the middle of the min-Y edge, and only its transformed Y is kept.
        // Example: corners (0,0) and (10,4) with a move of (3,2) take the grip from (5,0) to
        // (8,2), giving corners (0,2) and (10,4) and a Y radius of 1.
        Point2d topMid = new Point2d((topLeft.X + bottomRight.X) * 0.5, topLeft.Y);
        topMid.Transform(_dynamicTransform);
        // Corners are normalised first, so _point1 is the min corner whose Y gets replaced.
        ellipse._point1 = topLeft;
        ellipse._point2 = bottomRight;
        ellipse._point1.Y = topMid.Y;
      }
      if (IsGripSelected((byte)GripIds.RightMid))
      {
        // moving radius on X axis only
        Point2d topLeft = TopLeft();
        Point2d bottomRight = BottomRight();
        // Same idea on the max-X edge: only the transformed X of the right-middle grip is kept and
        // written to the max corner.
        Point2d rightMid = new Point2d(bottomRight.X, (topLeft.Y + bottomRight.Y) * 0.5);
        rightMid.Transform(_dynamicTransform);
        ellipse._point1 = topLeft;
        ellipse._point2 = bottomRight;
        ellipse._point2.X = rightMid.X;
      }
      return ellipse;
    }
    // https://www.w3.org/TR/SVG/shapes.html#EllipseElement
    public override string ComposeSvgString(SSE_SvgViewModel8 vm)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("  <ellipse");
      // Center and radii are derived from the corners, so either corner order gives the same
      // output.
      sb.Append(FormatAttributeString(" cx", Center.X));
      sb.Append(FormatAttributeString(" cy", Center.Y));
      sb.Append(FormatAttributeString(" rx", XRadius));
      sb.Append(FormatAttributeString(" ry", YRadius));
      sb.Append(" "+ComposeStroke());
      // An ellipse is always closed, so its fill is always composed.
      sb.Append("  " + ComposeFill(true));
      sb.Append("/>");
      return sb.ToString();
    }

    Point2d _point1;
    Point2d _point2;
    public Point2d Point1
    {
      get { return _point1; }
      set { _point1 = value; }
    }
    public Point2d Point2
    {
      get { return _point2; }
      set { _point2 = value; }
    }
    /// <summary>
    /// An ellipse with zero width or height is invalid.
    /// </summary>
    public override bool IsValid => XRadius > 0 && YRadius > 0;

    /// <summary>
    /// Min corner of the two points; BottomRight gives the max corner. Neither depends on which
    /// point was entered first.
    /// </summary>
    Point2d TopLeft()
    {
      BoundingBox bbox = new BoundingBox(new Point3d[] { new Point3d(_point1.X, _point1.Y, 0), new Point3d(_point2.X, _point2.Y, 0) });
      Point2d tl = new Point2d(bbox.Min.X, bbox.Min.Y);
      return tl;
    }
    Point2d BottomRight()
    {
      BoundingBox bbox = new BoundingBox(new Point3d[] { new Point3d(_point1.X, _point1.Y, 0), new Point3d(_point2.X, _point2.Y, 0) });
      Point2d br = new Point2d(bbox.Max.X, bbox.Max.Y);
      return br;
    }
    Point2d Center => (_point1 + _point2) * 0.5;
    float XRadius
    {
      get
      {
        // Half the absolute width: corners at X = 2 and X = 10 give 4.
        float xr = (float)(Math.Abs(_point2.X - _point1.X) * 0.5);
        return xr;
      }
    }
    float YRadius
    {
      get
      {
        float yr = (float)(Math.Abs(_point2.Y - _point1.Y) * 0.5);
        return yr;
      }
    }

    public override void Draw(Graphics g, SSE_SvgViewModel8 vm)
    {
      Point2d s0 = vm.WorldToScreen(_point1);
      Point2d s1 = vm.WorldToScreen(_point2);
      // Screen corners are sorted so that the drawing rectangle starts at its min corner.
      Point2d p0 = new Point2d(Math.Min(s0.X, s1.X), Math.Min(s0.Y, s1.Y));
      Point2d p1 = new Point2d(Math.Max(s0.X, s1.X), Math.Max(s0.Y, s1.Y));

      // Corners are ordered on screen here, so width and height are never negative; the ghost
      // path below also takes absolute values after normalising corners.
      float width = (float)(p1.X - p0.X);
      float height = (float)(p1.Y - p0.Y);

      double w2s = vm.WorldWidthToScreenWidthScale() * StrokeWidth;
      Color sc;
      if (!vm.CreatingSelectionBuffer && IsSelectedOrHasSelectedGrips)
      {
        // While dragging, the current ellipse is drawn as a ghost, then the rectangle switches to
        // the transformed clone for the highlight and the normal drawing.
        if (_hasDynamicTransform)
        {
          Color c = DynamicGhostColor(ComputedFillColor(vm));
          if (c.A > 0.0f)
          {
            g.FillEllipse(c, (float)p0.X, (float)p0.Y, width, height);
          }
          c = DynamicGhostColor(ComputedStrokeColor(vm));
          if (c.A > 0.0f && StrokeWidth > 0.0)
          {
            using (Pen p = BuildStrokePen(c, (float)w2s))
              g.DrawEllipse(p, (float)p0.X, (float)p0.Y, width, height);
          }
          SvgEllipseElement ghost = CloneWithAppliedTransform() as SvgEllipseElement;
          Point2d tl = ghost.TopLeft();
          Point2d br = ghost.BottomRight();
          p0 = vm.WorldToScreen(tl);
          p1 = vm.WorldToScreen(br);
          width = (float)Math.Abs(p1.X - p0.X);
          height = (float)Math.Abs(p1.Y - p0.Y);
        }
        // Highlight pen 4 pixels wider than the stroke, so it shows around it.
        using (Pen p = BuildStrokePen(SelectionColor, (float)w2s + 4.0f))
          g.DrawEllipse(p, (float)p0.X, (float)p0.Y, width, height);
      }
      // Fill and stroke are each skipped when fully transparent; a zero stroke width also skips
      // the stroke.
      if (ComputedFillColor(vm).A > 0.0f)
      {
        g.FillEllipse(ComputedFillColor(vm), (float)p0.X, (float)p0.Y, width, height);
      }
      sc = ComputedStrokeColor(vm);
      if (sc.A > 0.0f && StrokeWidth > 0.0)
      {
        using (Pen p = BuildStrokePen(sc, (float)w2s))
          g.DrawEllipse(p, (float)p0.X, (float)p0.Y, width, height);
      }
    }

    /// <summary>
    /// Byte ids passed to DrawGrip and tested with IsGripSelected.
    /// </summary>
    enum GripIds
    {
      Center = 0,
      TopMid = 1,
      RightMid = 2,
    }
    public override void DrawGrips(Graphics g, SSE_SvgViewModel8 vm)
    {
      // Grips are placed on the transformed clone so they follow an ongoing drag.
      SvgEllipseElement ghost = CloneWithAppliedTransform() as SvgEllipseElement;
      Point2d c = ghost.Center;
      // The top-middle grip sits on the min-Y edge and the right-middle grip on the max-X edge.
      Point2d tm = new Point2d(c.X, c.Y - ghost.YRadius);
      Point2d mr = new Point2d(c.X + ghost.XRadius, c.Y);
      DrawGripWire(g, c, tm, GripColor, vm);
      DrawGripWire(g, c, mr, GripColor, vm);
      DrawGrip(g, c, GripColor, vm, this, (byte)GripIds.Center);
      DrawGrip(g, tm, GripColor, vm, this, (byte)GripIds.TopMid);
      DrawGrip(g, mr, GripColor, vm, this, (byte)GripIds.RightMid);

    }
  }
}
