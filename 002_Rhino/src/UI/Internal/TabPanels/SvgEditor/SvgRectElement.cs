/*
 * Represents an axis-aligned rectangle given by two opposite corners in any order; TopLeft and
 * BottomRight take the minimum and maximum coordinates. It has three grips. Grip 0 at the center
 * moves the whole rectangle, grip 1 at the middle of the minimum-Y edge moves only that edge, and
 * grip 2 at the middle of the maximum-X edge moves only that edge. Draw and DrawGrips get the
 * previewed shape by calling CloneWithAppliedTransform.
 */
using System;
using System.Linq;
using System.Text;
using Rhino.Geometry;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class SvgRectElement : SvgElement
  {
    Point2d _point1;
    Point2d _point2;

    /// <summary>
    /// Names the grip ids that the methods pass as plain numbers.
    /// </summary>
    enum GripIds : int {Center=0, TopMid, RightMid};

    public SvgRectElement(Eto.Drawing.Color stroke, float strokeWidth, Eto.Drawing.Color fill, Eto.Drawing.Color strokeDark, Eto.Drawing.Color fillDark)
    : base(stroke, strokeWidth, fill, strokeDark, fillDark)
    { }

    public SvgRectElement(SvgRectElement other) : base(other)
    {
      _point1 = other._point1;
      _point2 = other._point2;
    }

    /// <summary>
    /// For grips 1 and 2, the corners are normalized to TopLeft and BottomRight, and only one
    /// coordinate takes the moved grip's value. Example: corners (0,0) and (10,4), with grip 1
    /// moved by (0,2). The top midpoint (5,0) becomes (5,2), which gives corners (0,2) and (10,4)
    /// and height 2.
    /// </summary>
    public override SvgElement CloneWithAppliedTransform()
    {
      var el = new SvgRectElement(this);

      if (IsTopLevelObjectSelected || IsGripSelected(0))
      {
        el._point1.Transform(_dynamicTransform);
        el._point2.Transform(_dynamicTransform);
      }
      if(IsGripSelected(1))
      {
        var tl = TopLeft();
        var br = BottomRight();
        var topMid = new Point2d((tl.X+br.X)*0.5, tl.Y);
        topMid.Transform(_dynamicTransform);
        el._point1 = tl;
        el._point2 = br;
        el._point1.Y = topMid.Y;
      }
      if (IsGripSelected(2))
      {
        var tl = TopLeft();
        var br = BottomRight();
        var rightMid = new Point2d(br.X, (tl.Y+br.Y)*0.5);
        rightMid.Transform(_dynamicTransform);
        el._point1 = tl;
        el._point2 = br;
        el._point2.X = rightMid.X;
      }
      return el;
    }

    public override string ComposeSvgString(SSE_SvgViewModel8 vm)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("  <rect");
      var tl = TopLeft();
      sb.Append(FormatAttributeString(" x", tl.X));
      sb.Append(FormatAttributeString(" y", tl.Y));
      sb.Append(FormatAttributeString(" width", Width));
      sb.Append(FormatAttributeString(" height", Height));
      sb.Append(" " + ComposeStroke());
      sb.Append("  " + ComposeFill(true));
      sb.Append("/>");
      return sb.ToString();
    }

    public Point2d Point1 { get => _point1; set => _point1 = value; }
    public Point2d Point2 { get => _point2; set => _point2 = value; }

    /// <summary>
    /// Both extents must be positive, so a rectangle collapsed to a line or a point is invalid.
    /// </summary>
    public override bool IsValid => Width > 0f && Height > 0f;

    private Point2d TopLeft()
    {
      var bbox = new BoundingBox(new[] { new Point3d(_point1.X, _point1.Y, 0), new Point3d(_point2.X, _point2.Y, 0) });
      var result = new Point2d(bbox.Min.X, bbox.Min.Y);
      return result;
    }

    private Point2d BottomRight()
    {
      var bbox = new BoundingBox(new[] { new Point3d(_point1.X, _point1.Y, 0), new Point3d(_point2.X, _point2.Y, 0) });
      var result = new Point2d(bbox.Max.X, bbox.Max.Y);
      return result;
    }

    public float Width => (float)Math.Abs(_point1.X - _point2.X);
    public float Height => (float)Math.Abs(_point1.Y - _point2.Y);

    public override void Draw(Graphics g, SSE_SvgViewModel8 vm)
    {
      var xfStart = vm.WorldToScreen(TopLeft());
      var xfEnd = vm.WorldToScreen(BottomRight());
      float w = (float)(xfEnd.X - xfStart.X);
      float h = (float)(xfEnd.Y - xfStart.Y);
      double lineWidth = vm.WorldWidthToScreenWidthScale() * StrokeWidth;

      if(!vm.CreatingSelectionBuffer && this.IsSelectedOrHasSelectedGrips)
      {
        // The ghost fill and outline are drawn at half alpha at the stored position. The moved
        // rectangle then comes from a committed clone, with width and height taken as absolute
        // pixel distances.
        if(_hasDynamicTransform)
        {
          var fillColor = DynamicGhostColor(ComputedFillColor(vm));
          if(fillColor.A > 0)
          {
            g.FillRectangle(fillColor, (float)xfStart.X, (float)xfStart.Y, w, h);
          }
          var strokeColor = DynamicGhostColor(ComputedStrokeColor(vm));
          if(strokeColor.A > 0 && StrokeWidth > 0)
          {
            using (var pen = BuildStrokePen(strokeColor, (float)lineWidth))
            {
              g.DrawRectangle(pen, (float)xfStart.X, (float)xfStart.Y, w, h);
            }
          }
          var el = this.CloneWithAppliedTransform() as SvgRectElement;
          var p1 = el.TopLeft();
          var p2 = el.BottomRight();
          xfStart = vm.WorldToScreen(p1);
          xfEnd = vm.WorldToScreen(p2);
          w = (float)Math.Abs(xfEnd.X - xfStart.X);
          h = (float)Math.Abs(xfEnd.Y - xfStart.Y);
        }
        // The yellow highlight is 4 pixels wider than the stroke and is drawn before the fill and
        // stroke, so they are painted over it.
        using (var pen = BuildStrokePen(SelectionColor, (float)lineWidth + 4))
        {
          g.DrawRectangle(pen, (float)xfStart.X, (float)xfStart.Y, w, h);
        }
      }

      // Fill and stroke are each skipped when fully transparent, and the stroke is also skipped
      // when its width is not positive.
      if (ComputedFillColor(vm).A > 0)
      {
        g.FillRectangle(ComputedFillColor(vm), (float)xfStart.X, (float)xfStart.Y, w, h);
      }

      var strokeColor2 = ComputedStrokeColor(vm);
      if(strokeColor2.A > 0 && StrokeWidth > 0)
      {
        using (var pen = BuildStrokePen(strokeColor2, (float)lineWidth))
        {
          g.DrawRectangle(pen, (float)xfStart.X, (float)xfStart.Y, w, h);
        }
      }
    }

    public override void DrawGrips(Graphics g, SSE_SvgViewModel8 vm)
    {
      //The clone holds the dynamic points if applicable
      SvgRectElement dynRect = this.CloneWithAppliedTransform() as SvgRectElement;
      // The grips pass this element, not the clone, as parent, because the clone has its own
      // serial number and selection-buffer picks must resolve to this element. Without a preview
      // the transform is identity, so the clone matches the original.
      var tl = dynRect.TopLeft();
      var br = dynRect.BottomRight();


      Point2d center = (tl + br) / 2;
      Point2d topMid = new Point2d(center.X, tl.Y);
      Point2d rightMidf = new Point2d(br.X, center.Y);

      //Draw the line connecting the center with the top
      DrawGripWire(g, center, topMid, GripColor, vm);
      //Draw the line connecting the center with the right
      DrawGripWire(g, center, rightMidf, GripColor, vm);

      //Draw the 3 grips
      DrawGrip(g, center, GripColor, vm, this, 0);    //Center Point
      DrawGrip(g, topMid, GripColor, vm, this, 1);    //Mid Top Point
      DrawGrip(g, rightMidf, GripColor, vm, this, 2); //Mid Right Point
    }
  }
}
