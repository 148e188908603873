using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Wraps an <see cref="SLine"/> for use in the interactive editor.
  /// </summary>
  internal class InteractiveSvgLineElement : InteractiveSvgElement, ISvgIsValid
  {
    /// <summary>
    /// Underlying SVG line shape.
    /// </summary>
    public SLine Line => (SLine)Element;

    /// <summary>
    /// Line join is ignored for line elements.
    /// </summary>
    public override StrokeLineJoin StrokeLineJoin { get => Element.StrokeLineJoin; set { } }

    /// <summary>
    /// Fill is ignored for line elements.
    /// </summary>
    public override ISFill Fill { get => Element.Fill; set { } }

    /// <summary>
    /// Dark fill is ignored for line elements.
    /// </summary>
    public override ISFill FillDark { get => Element.FillDark; set { } }

    /// <summary>
    /// Wraps an existing <see cref="SLine"/>.
    /// </summary>
    internal InteractiveSvgLineElement(SLine element) : base(element)
    {
      GenerateGrips();
    }

    /// <summary>
    /// Returns the axis-aligned bounding box of the line.
    /// </summary>
    internal override RectangleF GetBoundingBox()
    {
      double minX = System.Math.Min(Line.X1, Line.X2);
      double minY = System.Math.Min(Line.Y1, Line.Y2);
      double maxX = System.Math.Max(Line.X1, Line.X2);
      double maxY = System.Math.Max(Line.Y1, Line.Y2);

      return new RectangleF((float)minX, (float)minY, (float)(maxX - minX), (float)(maxY - minY));
    }

    /// <summary>
    /// Renders the line and optional selection highlight.
    /// </summary>
    internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1)
    {
      var lineStart = new PointF((float)Line.X1, (float)Line.Y1);
      var lineEnd = new PointF((float)Line.X2, (float)Line.Y2);

      // The wider selection pen is drawn first so the real stroke stays visible on top of it.
      if (Selected)
      {
        // The highlight is the stroke width plus a selection margin, using the line's own cap so
        // the ends match.
        float size = (float)StrokeWidth + GetRelativeSelectionStroke();
        var cap = GraphicsUtils.GetCap(StrokeLineCap);
        var selectPen = SvgStyles.Instance.SvgSelectPen(size, cap);
        g.DrawLine(selectPen, lineStart, lineEnd);
      }

      g.DrawLine(pen, lineStart, lineEnd);
    }

    /// <summary>
    /// Renders the dashed edit marquee when the line is selected.
    /// </summary>
    internal override void RenderOverlays(Graphics g, Pen pen, Brush brush, bool multiSelect)
    {
      // No dashed overlay is drawn during multi-selection or when the line is hidden.
      if (!Selected || !Visible || multiSelect)
      {
        return;
      }

      // The dash is drawn only when both endpoint grips exist. A missing or differently sized grip
      // list suppresses it.
      if (Grips?.Count == 2 && !multiSelect)
      {
        var lineStart = new PointF((float)Line.X1, (float)Line.Y1);
        var lineEnd = new PointF((float)Line.X2, (float)Line.Y2);
        g.DrawLine(SvgStyles.Instance.SvgEditDash, lineStart, lineEnd);
      }
    }

    /// <summary>
    /// Translates both endpoints by the delta between the two points.
    /// </summary>
    internal override void Translate(PointF from, PointF to)
    {
      float dx = to.X - from.X;
      float dy = to.Y - from.Y;
      // Both endpoints move by the same delta, so length and angle are unchanged.
      var line = Line;
      line.X1 += dx;
      line.Y1 += dy;
      line.X2 += dx;
      line.Y2 += dy;
      Element = line;
    }

    /// <summary>
    /// Scales the line relative to the given origin and updates stroke width.
    /// </summary>
    internal override void Scale(PointF origin, Size oldSize, Size newSize)
    {
      // The width ratio alone scales both axes. For example, 200→100 halves the line and its
      // distance from origin.
      double scale = (double)newSize.Width / oldSize.Width;
      var line = Line;
      line.X1 = origin.X + (line.X1 - origin.X) * scale;
      line.Y1 = origin.Y + (line.Y1 - origin.Y) * scale;
      line.X2 = origin.X + (line.X2 - origin.X) * scale;
      line.Y2 = origin.Y + (line.Y2 - origin.Y) * scale;
      // The stroke width is scaled too, so a shrunken line also gets thinner. For example, 4
      // becomes 2 at scale 0.5.
      line.StrokeWidth *= scale;
      Element = line;
      // Grips are rebuilt so they sit on the moved endpoints.
      Grips = GenerateGrips();
    }

    /// <summary>
    /// Creates grips for the start and end endpoints.
    /// </summary>
    internal override List<InteractiveSvgGrip> GenerateGrips()
    {
      var lineStart = new PointF((float)Line.X1, (float)Line.Y1);
      var lineEnd = new PointF((float)Line.X2, (float)Line.Y2);
      var grips = new List<InteractiveSvgGrip>
      {
        new InteractiveSvgGrip(origin: lineStart, host: this, modify: ContortLineStart, selected: SvgGripSelectState.UnSelected),
        new InteractiveSvgGrip(origin: lineEnd, host: this, modify: ContortLineEnd, selected: SvgGripSelectState.UnSelected)
      };
      return grips;
    }

    /// <summary>
    /// Grip action that moves only the start point.
    /// </summary>
    private void ContortLineStart(PointF from, PointF to, Keys modifiers = Keys.None)
    {
      // Only the start point moves, so the end stays fixed and the line pivots around it.
      float dx = to.X - from.X;
      float dy = to.Y - from.Y;
      var line = Line;
      line.X1 += dx;
      line.Y1 += dy;
      Element = line;
    }

    /// <summary>
    /// Grip action that moves only the end point.
    /// </summary>
    private void ContortLineEnd(PointF from, PointF to, Keys modifiers = Keys.None)
    {
      float dx = to.X - from.X;
      float dy = to.Y - from.Y;
      var line = Line;
      line.X2 += dx;
      line.Y2 += dy;
      Element = line;
    }

    /// <summary>
    /// Determines whether all coordinates are finite numbers.
    /// </summary>
    public bool IsValid()
    {
      // Every one of the four coordinates must be neither NaN nor infinite. A single bad value
      // makes the line invalid.
      if (!double.IsNaN(Line.X1)
        && Line.X1 != double.NegativeInfinity
        && Line.X1 != double.PositiveInfinity
        && !double.IsNaN(Line.X2)
        && Line.X2 != double.NegativeInfinity
        && Line.X2 != double.PositiveInfinity
        && !double.IsNaN(Line.Y1)
        && Line.Y1 != double.NegativeInfinity
        && Line.Y1 != double.PositiveInfinity
        && !double.IsNaN(Line.Y2)
        && Line.Y2 != double.NegativeInfinity
        && Line.Y2 != double.PositiveInfinity)
      {
        return true;
      }

      return false;
    }

    /// <inheritdoc />
    public override string ToString() => "InteractiveLine";
  }
}
