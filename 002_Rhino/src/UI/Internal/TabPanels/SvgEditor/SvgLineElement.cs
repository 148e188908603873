/*
 * Represents a straight segment between a start and an end point, with grip 0 at the start and
 * grip 1 at the end. Drawing, grip drawing and committing move each end by the pending dynamic
 * transform when its grip is selected, or both ends when the whole element is selected.
 */
using System.Linq;
using System.Text;
using Rhino.Geometry;
using Rhino;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class SvgLineElement : SvgElement
  {
    Point2d _startPoint;
    Point2d _endPoint;

    public SvgLineElement(Eto.Drawing.Color stroke, float strokeWidth, Eto.Drawing.Color fill, Eto.Drawing.Color strokeDark, Eto.Drawing.Color fillDark)
    : base(stroke, strokeWidth, fill, strokeDark, fillDark)
    { }

    public SvgLineElement(SvgLineElement other) : base(other)
    {
      _startPoint = other._startPoint;
      _endPoint = other._endPoint;
    }

    /// <summary>
    /// Works on a fresh copy, which starts with an identity transform, and moves each end the
    /// preview moves, so the result holds the committed position.
    /// </summary>
    public override SvgElement CloneWithAppliedTransform()
    {
      var el = new SvgLineElement(this);
      if (IsTopLevelObjectSelected || IsGripSelected(0))
        el._startPoint.Transform(_dynamicTransform);
      if (IsTopLevelObjectSelected || IsGripSelected(1))
        el._endPoint.Transform(_dynamicTransform);
      return el;
    }

    public override string ComposeSvgString(SSE_SvgViewModel8 vm)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("  <line ");
      sb.Append(FormatAttributeString(" x1", _startPoint.X));
      sb.Append(FormatAttributeString(" y1", _startPoint.Y));
      sb.Append(FormatAttributeString(" x2", _endPoint.X));
      sb.Append(FormatAttributeString(" y2", _endPoint.Y));
      sb.Append(" " + ComposeStroke());
      sb.Append("/>");
      return sb.ToString();
    }



    public Point2d Start { get => _startPoint; set => _startPoint = value; }
    public Point2d End { get => _endPoint; set => _endPoint = value; }
    /// <summary>
    /// A zero-length segment is invalid.
    /// </summary>
    public override bool IsValid => _startPoint.DistanceTo(_endPoint) > 0.0;

    public override void Draw(Graphics g, SSE_SvgViewModel8 vm)
    {
      var xfStart = vm.WorldToScreen(_startPoint);
      var xfEnd = vm.WorldToScreen(_endPoint);
      // Stroke width is in world units and is scaled here to pixels.
      var width = vm.WorldWidthToScreenWidthScale() * StrokeWidth;

      // For a selected element outside the selection buffer, a half-alpha ghost is drawn at the
      // stored position. The ends are then moved by the preview, and a yellow highlight 4 pixels
      // wider is drawn under the normal stroke at the moved position.
      if (!vm.CreatingSelectionBuffer && this.IsSelectedOrHasSelectedGrips)
      {
        if(_hasDynamicTransform)
        {
          var color = DynamicGhostColor(ComputedStrokeColor(vm));
          using (var pen = BuildStrokePen(color, (float)width))
          {
            g.DrawLine(pen, (float)xfStart.X, (float)xfStart.Y, (float)xfEnd.X, (float)xfEnd.Y);
          }
          //From here on, we need the true dynamic transform of the object
          var p1 = _startPoint; 
          if (IsTopLevelObjectSelected || IsGripSelected(0))
            p1.Transform(_dynamicTransform);
          var p2 = _endPoint;
          if (IsTopLevelObjectSelected || IsGripSelected(1))
            p2.Transform(_dynamicTransform);
          xfStart = vm.WorldToScreen(p1);
          xfEnd = vm.WorldToScreen(p2);
        }
        using (var pen = BuildStrokePen(SelectionColor, (float)width + 4))
        {
          g.DrawLine(pen, (float)xfStart.X, (float)xfStart.Y, (float)xfEnd.X, (float)xfEnd.Y);
        }
      }
      using (var pen = BuildStrokePen(ComputedStrokeColor(vm), (float)width))
      {
        g.DrawLine(pen, (float)xfStart.X, (float)xfStart.Y, (float)xfEnd.X, (float)xfEnd.Y);
      }
    }

    /// <summary>
    /// p1 and p2 are copies of the struct fields, so moving them for the preview leaves the element
    /// unchanged.
    /// </summary>
    public override void DrawGrips(Graphics g, SSE_SvgViewModel8 vm)
    {
      var p1 = _startPoint;
      var p2 = _endPoint;
      if (HasDynamicTransform)
      {
        if (IsTopLevelObjectSelected || IsGripSelected(0))
          p1.Transform(_dynamicTransform);
        if (IsTopLevelObjectSelected || IsGripSelected(1))
          p2.Transform(_dynamicTransform);
      }
      DrawGripWire(g, p1, p2, GripColor, vm);
      DrawGrip(g, p1, GripColor, vm, this, 0);    
      DrawGrip(g, p2, GripColor, vm, this, 1);
    }

  }
}
