/*
 * Paints a soft drop shadow. A solid rectangle in the shadow colour, shifted down, is surrounded
 * by a band shadowSize wide that fades to the same colour at zero alpha. The four corner squares
 * get radial gradients centred on the corner they share with the rectangle. The four edge strips
 * get linear gradients running outward.
 */
namespace Rhino.UI.Internal
{
  using Eto.Drawing;
  using Eto.Forms;

  using Rhino.UI.Internal.TabPanels;

  internal static class ShadowRenderer
  {
    private enum CornerPosition
    {
      TopLeft,
      TopRight,
      BottomLeft,
      BottomRight
    }

    private enum EdgeDirection
    {
      Horizontal,
      Vertical
    }

    public static void DrawShadowBorder(Graphics graphics, RectangleF rect, Color shadowColor, float shadowSize = 10, float yOffset = 3)
    {
      // The whole shadow moves down by yOffset; e.g. rect (10, 10, 100, 50) with the defaults
      // becomes (10, 13, 100, 50), its top strip is (10, 3, 100, 10) and its top-left corner
      // square is (0, 3, 10, 10).
      rect.Y += yOffset;

      Color shadowMax = shadowColor;
      // Same RGB with alpha 0, so each gradient only fades out and keeps the same hue.
      Color shadowMin = Color.FromArgb(shadowMax.Rb, shadowMax.Gb, shadowMax.Bb, 0);

      RectangleF corner1 = new RectangleF(rect.X - shadowSize, rect.Y - shadowSize, shadowSize, shadowSize);
      RectangleF corner2 = new RectangleF(rect.Right, rect.Y - shadowSize, shadowSize, shadowSize);
      RectangleF corner3 = new RectangleF(rect.X - shadowSize, rect.Bottom, shadowSize, shadowSize);
      RectangleF corner4 = new RectangleF(rect.Right, rect.Bottom, shadowSize, shadowSize);
      RectangleF top = new RectangleF(rect.X, rect.Y - shadowSize, rect.Width, shadowSize);
      RectangleF bottom = new RectangleF(rect.X, rect.Bottom, rect.Width, shadowSize);
      RectangleF left = new RectangleF(rect.X - shadowSize, rect.Y, shadowSize, rect.Height);
      RectangleF right = new RectangleF(rect.Right, rect.Y, shadowSize, rect.Height);

      // The interior itself is filled solidly with the full shadow colour.
      graphics.FillRectangle(shadowMax, rect);
      DrawCornerShadow(graphics, corner1, shadowMax, shadowMin, CornerPosition.TopLeft);
      DrawCornerShadow(graphics, corner2, shadowMax, shadowMin, CornerPosition.TopRight);
      DrawCornerShadow(graphics, corner3, shadowMax, shadowMin, CornerPosition.BottomLeft);
      DrawCornerShadow(graphics, corner4, shadowMax, shadowMin, CornerPosition.BottomRight);
      DrawEdgeShadow(graphics, top, shadowMax, shadowMin, EdgeDirection.Vertical, true);
      DrawEdgeShadow(graphics, bottom, shadowMax, shadowMin, EdgeDirection.Vertical, false);
      DrawEdgeShadow(graphics, left, shadowMax, shadowMin, EdgeDirection.Horizontal, true);
      DrawEdgeShadow(graphics, right, shadowMax, shadowMin, EdgeDirection.Horizontal, false);
    }

    private static void DrawCornerShadow(Graphics g, RectangleF rect, Color innerColor, Color outerColor, CornerPosition corner)
    {
      // The gradient centre is the square's corner that touches the shadowed rectangle. The radius
      // equals the square's size, so the colour reaches full transparency at shadowSize from that
      // corner.
      var innerAtPoint = corner switch
      {
        CornerPosition.TopLeft => new PointF(x: rect.Right, y: rect.Bottom),
        CornerPosition.TopRight => new PointF(x: rect.Left, y: rect.Bottom),
        CornerPosition.BottomLeft => new PointF(x: rect.Right, y: rect.Top),
        CornerPosition.BottomRight => new PointF(x: rect.Left, y: rect.Top),
        _ => rect.Center
      };

      using (var path = new RadialGradientBrush(innerColor, outerColor, innerAtPoint, innerAtPoint, new SizeF(rect.Width, rect.Height)))
      {
        g.FillRectangle(path, rect);
      }
    }

    /// <summary>
    /// Vertical means the gradient runs along Y and is used for the top and bottom strips.
    /// innerAtStart puts the opaque end at the strip's bottom or right edge, which is the edge
    /// touching the rectangle for the top and left strips.
    /// </summary>
    private static void DrawEdgeShadow(Graphics g, RectangleF rect, Color innerColor, Color outerColor, EdgeDirection direction, bool innerAtStart)
    {
      PointF endpoints1, endpoints2;
      if (direction == EdgeDirection.Vertical)
      {
        endpoints1 = new PointF(rect.X, innerAtStart ? rect.Bottom : rect.Top);
        endpoints2 = new PointF(rect.X, innerAtStart ? rect.Top : rect.Bottom);
      }
      else
      {
        endpoints1 = new PointF(innerAtStart ? rect.Right : rect.Left, rect.Y);
        endpoints2 = new PointF(innerAtStart ? rect.Left : rect.Right, rect.Y);
      }

      using (var brush = new LinearGradientBrush(innerColor, outerColor, endpoints1, endpoints2))
      {
        g.FillRectangle(brush, rect);
      }
    }
  }
}
