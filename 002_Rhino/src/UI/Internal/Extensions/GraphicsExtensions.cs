/*
 * Drawing helpers for toolbar painting: two text-centering routines, two path builders for
 * tab-like shapes and per-corner rounded rectangles, and cached brushes and pens. The caches are
 * static dictionaries shared by every caller. A pen is built on the cached brush of its color, and
 * entries are kept for each distinct color, or color and thickness, that is requested.
 */
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.Extensions
{
  internal static class GraphicsExtensions
  {
    /// <summary>
    /// Filled by GetBrush on the first request for a color and reused afterwards.
    /// </summary>
    private static Dictionary<Eto.Drawing.Color, Eto.Drawing.SolidBrush> Brushes { get; } = new();
    /// <summary>
    /// Keyed by color and thickness together, so the same color at thickness 1 and 2 gives two
    /// separate pens.
    /// </summary>
    private static Dictionary<PenKey, Eto.Drawing.Pen> Pens { get; } = new();

    /// <param name="bold">True for bold font</param>
    /// <param name="horizontalCentered">True to center text both axes, false to center only vertically</param>
    public static void DrawCenteredText(this Eto.Drawing.Graphics g, Eto.Drawing.RectangleF bounds, string text, Eto.Drawing.Color textColor, float fontSize = 8, bool horizontalCentered = false, bool bold = false, Eto.Drawing.FormattedTextWrapMode formattedTextWrapMode = Eto.Drawing.FormattedTextWrapMode.None)
    {
      // Invalid input ends the call without drawing: null or disposed graphics, empty text, a font
      // size outside (0, 1000], or empty bounds.
      if (g is null)
        return;

      if (g.IsDisposed)
        return;

      if (string.IsNullOrEmpty(text))
        return;

      if (fontSize <= 0)
        return;

      if (fontSize > 1000)
        return;

      if (bounds.IsEmpty)
        return;


      Eto.Drawing.Font font = ToolbarStyles.Font(fontSize, bold ? Eto.Drawing.FontStyle.Bold : Eto.Drawing.FontStyle.None);
      Eto.Drawing.SizeF textSize = ToolbarStyles.MeasureText(font, text, fontSize, bold);

      // The offset is half the spare height: bounds 20 high with text 12 high gives 4, so the
      // target starts 4 below bounds.Y and is 14 high.
      float textVerticalPosition = (bounds.Height - textSize.Height) / 2;
      Eto.Drawing.RectangleF target = new(bounds.X - g.CurrentTransform.X0, bounds.Y - g.CurrentTransform.Y0 + textVerticalPosition, bounds.Width, textSize.Height + 2);

      if (textSize.IsEmpty)
        return;

      // Text as tall as the bounds or taller gives an offset of zero or less and is skipped
      // entirely rather than clipped.
      if (textVerticalPosition <= 0)
        return;

      if (target.IsEmpty)
        return;

      if (target.Width <= 0)
        return;

      if (target.Height <= 0)
        return;

      g.DrawText(ToolbarStyles.GetFormattedText(text, font, fontSize, bold, textColor, formattedTextWrapMode, horizontalCentered ? Eto.Drawing.FormattedTextAlignment.Center : Eto.Drawing.FormattedTextAlignment.Left, target.Size), target.Location);
    }

    /// <param name="bold">True for bold font</param>
    /// <param name="horizontalCentered">True to center text both axes, false to center only vertically</param>
    public static void DrawCenteredText2(this Eto.Drawing.Graphics g, Eto.Drawing.RectangleF bounds, string text, Eto.Drawing.Color textColor, float fontSize = 8, bool horizontalCentered = false, bool bold = false)
    {
      if (g is null)
        return;

      if (g.IsDisposed)
        return;

      if (string.IsNullOrEmpty(text))
        return;

      if (fontSize <= 0)
        return;

      if (fontSize > 1000)
        return;

      if (bounds.IsEmpty)
        return;


      Eto.Drawing.Font font = ToolbarStyles.Font(fontSize, bold ? Eto.Drawing.FontStyle.Bold : Eto.Drawing.FontStyle.None);
      Eto.Drawing.SizeF textSize = ToolbarStyles.MeasureText(font, text, fontSize, bold);

      // Unlike DrawCenteredText, the transform's X0 and Y0 are not subtracted, and the text is
      // raised by 2 when the offset exceeds 2. The target is padded 15 below the text, or 23 on
      // Windows. For example, bounds 30 high and text 12 high give an offset of 9, raised to 7,
      // and a target height of 27, or 35 on Windows.
      float textVerticalPosition = (bounds.Height - textSize.Height) / 2;
      if (textVerticalPosition > 2) textVerticalPosition -= 2;
      Eto.Drawing.RectangleF target = new(bounds.X, bounds.Y + textVerticalPosition, bounds.Width, textSize.Height + 15);
      if (Current.OS == OS.Windows)
      {
        target.Height += 8;
      }
      if (textSize.IsEmpty)
        return;

      if (textVerticalPosition <= 0)
        return;

      if (target.IsEmpty)
        return;

      if (target.Width <= 0)
        return;

      if (target.Height <= 0)
        return;

      g.DrawText(ToolbarStyles.GetFormattedText(text, font, fontSize, bold, textColor, Eto.Drawing.FormattedTextWrapMode.None, horizontalCentered ? Eto.Drawing.FormattedTextAlignment.Center : Eto.Drawing.FormattedTextAlignment.Left, target.Size), target.Location);
    }

    public static Eto.Drawing.GraphicsPath CreateAttachedRoundedRectanglePath(this Eto.Drawing.RectangleF bounds, float radius, float rotation = 0)
    {
      // The top edge moves down by 2 before anything else, including the rotation.
      bounds.Top += 2;
      Eto.Drawing.GraphicsPath graphicsPath = new();

      // A non-zero rotation first replaces bounds with the box of the rotated rectangle; the
      // finished path is then rotated again by the same angle about that box's center.
      if (rotation != 0)
      {
        bounds = Eto.Drawing.Matrix.TransformRectangle(Eto.Drawing.Matrix.FromRotationAt(rotation, bounds.Center), bounds);
      }

      // The outline is open at the bottom. It starts 0.1 left of the left flare, curves into the
      // left edge, rounds both top corners and flares out past the right edge. radius is each
      // arc's bounding size, so every curve has a radius of radius / 2.
      graphicsPath.MoveTo(bounds.Left - radius / 2f - 0.1f, bounds.Bottom);
      graphicsPath.AddArc(bounds.Left - radius, bounds.Bottom - radius, radius, radius, 90, -90);
      graphicsPath.AddArc(bounds.Left, bounds.Top, radius, radius, 180, 90);
      graphicsPath.AddArc(bounds.Right - radius, bounds.Top, radius, radius, 270, 90);
      graphicsPath.AddArc(bounds.Right, bounds.Bottom - radius, radius, radius, 180, -90);
      graphicsPath.LineTo(bounds.Right + radius / 2f + 0.1f, bounds.Bottom);

      if (rotation != 0)
      {
        graphicsPath.Transform(Eto.Drawing.Matrix.FromRotationAt(rotation, bounds.Center));
      }
      return graphicsPath;
    }

    public static Eto.Drawing.GraphicsPath GetRoundedRectangle(Eto.Drawing.Rectangle bounds, int topLeft, int topRight, int bottomRight, int bottomLeft)
    {
      int x = bounds.X;
      int y = bounds.Y;
      // height holds bounds.Width and spans the x direction, while width holds bounds.Height and
      // spans y; every step below uses them that way.
      int height = bounds.Width;
      int width = bounds.Height;
      Eto.Drawing.GraphicsPath graphicsPath = new();
      // Each radius is doubled to give the arc's bounding box. A zero radius adds a zero-length
      // line instead, so that corner is square and the edges still join in the order top, right,
      // bottom, left before CloseFigure.
      if (topLeft > 0)
      {
        graphicsPath.AddArc(x, y, topLeft * 2, topLeft * 2, 180, 90);
      }
      else { graphicsPath.AddLine(x, y, x, y); }
      graphicsPath.AddLine(x + topLeft, y, x + height - topRight, y);
      if (topRight > 0)
      {
        graphicsPath.AddArc(x + height - (topRight * 2), y, topRight * 2, topRight * 2, 270, 90);
      }
      else { graphicsPath.AddLine(x + height, y, x + height, y); }
      graphicsPath.AddLine(x + height, y + topRight, x + height, y + width - bottomRight);
      if (bottomRight > 0)
      {
        graphicsPath.AddArc(x + height - (bottomRight * 2), y + width - (bottomRight * 2), bottomRight * 2, bottomRight * 2, 0, 90);
      }
      else { graphicsPath.AddLine(x + height, y + width, x + height, y + width); }
      graphicsPath.AddLine(x + height - bottomRight, y + width, x + bottomLeft, y + width);
      if (bottomLeft > 0)
      {
        graphicsPath.AddArc(x, y + width - (bottomLeft * 2), bottomLeft * 2, bottomLeft * 2, 90, 90);
      }
      else { graphicsPath.AddLine(x, y + width, x, y + width); }
      graphicsPath.AddLine(x, y + width - bottomLeft, x, y + topLeft);
      graphicsPath.CloseFigure();
      return graphicsPath;
    }

    public static Eto.Drawing.SolidBrush GetBrush(this Eto.Drawing.Color color)
    {
      // A missing color gets a new brush, which is stored and returned on every later call with
      // that color.
      if (Brushes.TryGetValue(color, out var brush) == false)
      {
        brush = new Eto.Drawing.SolidBrush(color);
        Brushes.Add(color, brush);
      }
      return brush;
    }

    public static Eto.Drawing.Pen GetPen(this Eto.Drawing.Color color, float thickness = 1)
    {
      // The record struct compares by value, so an equal color and thickness find the same cached
      // pen.
      PenKey key = new(color, thickness);
      if (Pens.TryGetValue(key, out var pen) == false)
      {
        pen = new Eto.Drawing.Pen(GetBrush(color), thickness);
        Pens.Add(key, pen);
      }
      return pen;
    }

    private record struct PenKey(Eto.Drawing.Color Col, float Thickness);
  }
}
