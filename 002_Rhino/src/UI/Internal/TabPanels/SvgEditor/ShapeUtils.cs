/*
 * Builds an axis-aligned rectangle from two corner points given in any order.
 */
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class ShapeUtils
  {
    internal static RectangleF GetPositiveRectangle(PointF start, PointF end)
    {
      float width = end.X - start.X;
      float height = end.Y - start.Y;
      float x = start.X;
      float y = start.Y;

      // Ensure width and height are positive
      if (width < 0)
      {
        // For start (10,10) and end (4,15), width -6 moves x to 4 and sets width to 6.
        x += width;
        width = -width;
      }

      if (height < 0)
      {
        y += height;
        height = -height;
      }

      return new RectangleF(x, y, width, height);
    }
  }
}
