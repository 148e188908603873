/*
 * Represents a single point in the editor, shown on screen as a filled square centred on its world
 * location and exported to SVG as a filled rect with side _diameter. Dragging moves the location
 * by the base class's dynamic transform, and the element has no grips.
 */
using Eto.Drawing;
using Rhino.Geometry;
using System.Linq;
using System.Text;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  // SVG export: this is a custom object type.
  // As SVG does not support a pictoral representation of a point in 2D vector format,
  // when exporting as an SVG this Element is exported as a rect.

  class SvgPointElement: SvgElement
  {
    public SvgPointElement(Color stroke, float strokeWidth, Color fill, Color strokeDark, Color fillDark)
      : base(stroke, strokeWidth, fill, strokeDark, fillDark)
    {
    }
    public SvgPointElement(SvgPointElement other) : base(other)
    {
      _location = other._location;
      _diameter = other._diameter;
    }
    public override SvgElement CloneWithAppliedTransform()
    {
      SvgPointElement point = new SvgPointElement(this);
      // Any selection, of the whole element or of a grip, moves the location.
      if(IsSelectedOrHasSelectedGrips)
        point._location.Transform(_dynamicTransform);
      return point;
    }
    public override string ComposeSvgString(SSE_SvgViewModel8 vm)
    {
      // As SVG doesn't have a point element type, write a rect and fill it.
      StringBuilder sb = new StringBuilder();
      sb.Append("  <rect");
      // The rect is centred on the location: a location of (10,10) with diameter 4 gives x = 8 and
      // y = 8.
      Point2d topLeft = new Point2d(_location.X - _diameter * 0.5, _location.Y - _diameter * 0.5);
      sb.Append(FormatAttributeString(" x", topLeft.X));
      sb.Append(FormatAttributeString(" y", topLeft.Y));
      sb.Append(FormatAttributeString(" width", _diameter));
      sb.Append(FormatAttributeString(" height", _diameter));
      sb.Append(FormatAttributeString(" fill", ComputedFillColor(null)));
      sb.Append("/>");
      return sb.ToString();
    }

    Point2d _location;
    double _diameter;
    public Point2d Location
    {
      get { return _location; }
      set { _location = value; }
    }
    /// <summary>
    /// Needs a valid location and a positive diameter.
    /// </summary>
    public override bool IsValid => _location.IsValid && _diameter > 0;
    public override void Draw(Graphics g, SSE_SvgViewModel8 vm)
    {
      Point2d screenLocation = vm.WorldToScreen(_location);
      // On screen the square's side comes from the stroke width scaled to pixels, not from
      // _diameter.
      double width = vm.WorldWidthToScreenWidthScale() * StrokeWidth;
      if (!vm.CreatingSelectionBuffer && IsSelectedOrHasSelectedGrips)
      {
        // During a drag the ghost square stays at the old location, and everything else is drawn
        // at the transformed one.
        if (_hasDynamicTransform)
        {
          Color c = DynamicGhostColor(ComputedFillColor(vm));
          g.FillRectangle(c, (float)(screenLocation.X - width * 0.5), (float)(screenLocation.Y - width * 0.5), (float)width, (float)width);
          Point2d ghostLocation = _location;
          ghostLocation.Transform(_dynamicTransform);
          screenLocation = vm.WorldToScreen(ghostLocation);
        }
        // The highlight square is 4 pixels wider and drawn first, so a 6-pixel point gets a
        // 10-pixel square that shows 2 pixels on each side.
        float outlineWidth = (float)width + 4.0f;
        g.FillRectangle(SelectionColor, (float)(screenLocation.X - outlineWidth * 0.5), (float)(screenLocation.Y - outlineWidth * 0.5), (float)outlineWidth, (float)outlineWidth);
      }
      g.FillRectangle(ComputedFillColor(vm), (float)(screenLocation.X - width * 0.5), (float)(screenLocation.Y - width * 0.5), (float)width, (float)width);
    }
    /// <summary>
    /// Points have no grips, so nothing is drawn.
    /// </summary>
    public override void DrawGrips(Graphics g, SSE_SvgViewModel8 vm)
    {
    }
  }
}
