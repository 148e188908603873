/*
 * Draws two staggered rows of tiny circles centred in a rectangle, under whatever transform the
 * caller has applied.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;

namespace Rhino.UI.Internal.TabPanels.Flex;

internal static class GripperDrawing
{
  private const float Radius = 1;
  private const int DotCount = 7;
  private const float DotSpacing = 4f;
  private const float DotsWidth = 16f;
  private const float DotsHeight = 3f;
  private static SizeF DotSize { get; } = new SizeF(Radius, Radius);
  private static RectangleF DotRect { get; } = RectangleF.FromCenter(PointF.Empty, DotSize);

  private const int TopRowCount = 3;
  private const int BottomRowCount = 4;

  internal static void DrawDots(RectangleF bounds, PaintEventArgs e)
  {
    using (e.Graphics.SaveTransformState())
    {
      // Draw
      var dotsOffsetX = (bounds.Width - DotsWidth) / 2;
      var dotsOffsetY = (bounds.Height - DotsHeight) / 2;
      e.Graphics.TranslateTransform(dotsOffsetX, dotsOffsetY);

      var pen = Colors.Black.GetPen(1);

      using(e.Graphics.SaveTransformState())
      {
        // The lower row sits 3 down and steps 4 before each dot, which puts the dots at x = 4, 8,
        // 12, 16.
        e.Graphics.TranslateTransform(0, DotsHeight);
        for (int i = 0; i < BottomRowCount; i++)
        {
          e.Graphics.TranslateTransform(DotSpacing, 0); // Spacing
          e.Graphics.DrawEllipse(pen, DotRect);
        } 
      }
      using (e.Graphics.SaveTransformState())
      {
        // The upper row starts 2 in, so its dots at x = 6, 10, 14 fall between the lower ones.
        // Each saved state restores the shared centring offset for the next row.
        e.Graphics.TranslateTransform(Radius * 2, 0);
        for (int i = 0; i < TopRowCount; i++)
        {
          e.Graphics.TranslateTransform(DotSpacing, 0); // Spacing
          e.Graphics.DrawEllipse(pen, DotRect);
        } 
      }
    }
  }
}
