/*
 * Builds small Eto bitmaps for swatches and previews: outlined color squares and diamonds,
 * hatch-pattern and linetype previews, a star badge over an image or icon, and gray copies of
 * images. Methods that create a bitmap draw on it through a Graphics that they dispose before
 * returning, and they hand the bitmap to the caller. The color swatches paint a gray-on-white
 * checker under the color when its alpha test passes. Preview methods turn Rhino pattern data into
 * pixel lines, and DesaturateImage draws non-Bitmap images into a Bitmap before passing them to
 * DesaturateBitmap.
 */
using System;
using System.Globalization;
using System.Linq;
using Eto.Drawing;
using Rhino.ApplicationSettings;
using Rhino.DocObjects;

namespace Rhino.UI.Internal
{
  /// <summary>
  /// Various Graphics and BitmapHelper methods for Eto.
  /// </summary>
  public class BitmapHelpers
  {
    /// <summary>
    /// Draws the square.
    /// </summary>
    /// <param name="bmpSize">Size of BMP.</param>
    /// <param name="drawColor">Color of draw.</param>
    /// <param name="outlineColor">Color of outline.</param>
    public static Bitmap DrawSquare(Size bmpSize, Color drawColor, Color outlineColor)
    {
      // A one-pixel outline is left around the inner fill on every side.
      const float borderThickness = 1f;

      //makes bitmap minimum at 16 pixels
      if (bmpSize.Width < 16 || bmpSize.Height < 16)
      {
        // If either side is under 16, both become 16, so a 10x40 request yields a 16x16 bitmap.
        bmpSize = new Size(16, 16);
      }

      var bmp = new Bitmap(bmpSize.Width, bmpSize.Height, PixelFormat.Format24bppRgb);
      using (Graphics gfx = new Graphics(bmp))
      {
        // Antialiasing is off so the rectangle fills have no blended edges.
        gfx.AntiAlias = false;

        // outline
        gfx.FillRectangle(outlineColor, new RectangleF(0f, 0f, bmpSize.Width, bmpSize.Height));

        // shrink inside of rect
        var width = Math.Max(1f, bmpSize.Width - 2 * borderThickness);
        // For the 16x16 minimum this gives a 14x14 inner rectangle at (1,1).
        var height = Math.Max(1f, bmpSize.Height - 2 * borderThickness);
        var innerRect = new RectangleF(borderThickness, borderThickness, width, height);
        if (drawColor.A < 255)
        {
          gfx.FillRectangle(Colors.White, innerRect);
          // Half-size steps give a 2x2 checker; for 14x14 the step is 7, so rows start at top 0
          // and 7.
          var step = new SizeF(innerRect.Width / 2, innerRect.Height / 2);
          for (var top = 0f; top < innerRect.Height; top += step.Height)
          {
            // bottom and right are cell sizes clipped to the space left, not coordinates.
            var bottom = Math.Min(step.Height, innerRect.Height - top);
            // Row 0 starts with the flag false (white first cell), row 1 with it true (gray first
            // cell), which produces the diagonal checker.
            var colorFlag = (int)(top / step.Height) % 2 == 1;
            for (var left = 0f; left < innerRect.Width; left += step.Width)
            {
              var right = Math.Min(step.Width, innerRect.Width - left);
              if (colorFlag)
              {
                gfx.FillRectangle(Colors.Gray, new RectangleF(innerRect.X + left, innerRect.Y + top, right, bottom));
              }

              colorFlag = !colorFlag;
            }
          }
        }

        // The color is painted last, over the checker when one was drawn.
        gfx.FillRectangle(drawColor, innerRect);
      }

      return bmp;
    }

    /// <summary>
    /// Draws the square with a graphics object.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="rect">The rect.</param>
    /// <param name="drawColor">Color of the draw.</param>
    /// <param name="outlineColor">Color of the outline.</param>
    public static void DrawSquareGraphics(Graphics graphics, RectangleF rect, Color drawColor, Color outlineColor)
    {
      // A null graphics draws nothing.
      if (graphics == null)
      {
        return;
      }

      // Unlike DrawSquare, this draws with antialiasing on.
      graphics.AntiAlias = true;
      const float borderThickness = 1f;

      graphics.FillRectangle(outlineColor, rect);
      // rect is a struct parameter, so shrinking it affects only this copy: a 20x20 rect at (0,0)
      // becomes 18x18 at (1,1).
      rect.Inflate(-borderThickness, -borderThickness);

      // Eto color components are floats from 0 to 1, so this catches any color that is not fully
      // opaque.
      if (drawColor.A < 1)
      {
        graphics.FillRectangle(Colors.White, rect);
        // Fill rect with a checkered pattern
        var subRectSize = new SizeF(rect.Width / 2, rect.Height / 2);
        // The starting cell alternates per row, giving white-gray on the first row and gray-white
        // on the second.
        var evenOrOddRow = false;
        for (var subRectY = 0f; subRectY < rect.Height; subRectY += subRectSize.Height)
        {
          var evenOrOddSquare = evenOrOddRow;
          for (var subRectX = 0f; subRectX < rect.Width; subRectX += subRectSize.Width)
          {
            if (evenOrOddSquare)
            {
              // Cells are not clipped; with two cells per axis they exactly cover rect.
              graphics.FillRectangle(Colors.Gray, new RectangleF(subRectX + rect.X, subRectY + rect.Y, subRectSize.Width, subRectSize.Height));
            }
            evenOrOddSquare = !evenOrOddSquare;
          }
          evenOrOddRow = !evenOrOddRow;
        }
      }
      graphics.FillRectangle(drawColor, rect);
    }

    /// <summary>
    /// Draws the diamond.
    /// </summary>
    /// <param name="bmpSize">Size of BMP.</param>
    /// <param name="drawColor">Color of draw.</param>
    /// <param name="outlineColor">Color of outline.</param>
    public static Bitmap DrawDiamond(Size bmpSize, Color drawColor, Color outlineColor)
    {
      const float borderThickness = 1f;

      // No minimum size is applied here, unlike DrawSquare.
      var bmp = new Bitmap(bmpSize, PixelFormat.Format32bppRgb);
      using (Graphics gfx = new Graphics(bmp))
      {
        var rect = gfx.ClipBounds;
        // The corners outside the diamond keep the button-face paint color.
        gfx.FillRectangle(AppearanceSettings.GetPaintColor(PaintColor.ButtonFace).ToEto(), rect);
        rect.Inflate(-borderThickness, -borderThickness);

        // The diamond's vertices are the midpoints of the inset rectangle's edges, in the order
        // top, left, bottom, right.
        var points = new[] { rect.MiddleTop, rect.MiddleLeft, rect.MiddleBottom, rect.MiddleRight };
        if (drawColor.A < 1)
        {
          gfx.FillPolygon(AppearanceSettings.GetPaintColor(PaintColor.ButtonFace).ToEto(), points);
          // Left, bottom and right form the lower triangle, so a see-through color shows over a
          // gray lower half and a button-face upper half.
          var top = new[] { points[1], points[2], points[3] };
          gfx.FillPolygon(Colors.Gray, top);
        }
        gfx.FillPolygon(drawColor, points);

        using (var brush = new SolidBrush(outlineColor))
        using (var p = new Pen(brush, borderThickness))
        {
          // The outline is drawn last so it stays on top of the fill.
          gfx.DrawPolygon(p, points);
        }
      }

      return bmp;
    }

    /// <summary>
    /// Gets the hatch preview BMP.
    /// </summary>
    /// <param name="size">The size.</param>
    /// <param name="drawColor">Color of the draw.</param>
    /// <param name="outlineColor">Color of the outline.</param>
    /// <param name="hatchPattern">The hatch pattern.</param>
    public static Bitmap GetHatchPreviewBmp(Size size, Color drawColor, Color outlineColor, HatchPattern hatchPattern)
    {
      // Declared outside the try so the catch can dispose a partly drawn bitmap.
      Bitmap bitmap = null;
      try
      {
        bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppRgb);
        using (var gfx = new Graphics(bitmap))
        using (var pen = new Pen(drawColor, 1))
        {
          // One pixel is taken off the width and height so the right and bottom outline lands
          // inside the bitmap.
          var rect = new RectangleF(0, 0, size.Width - 1, size.Height - 1);
          // Background and a 2-pixel frame come from the theme's enabled-button colors.
          gfx.FillRectangle(ThemeSettings.Content.Button.Enabled.Background, rect);
          using (var pen2 = new Pen(ThemeSettings.Content.Button.Enabled.Text, 2))
          {
            gfx.DrawRectangle(pen2, rect);
          }

          // A null or invalid pattern yields just the framed background with the outline, and no
          // hatch lines.
          if (hatchPattern == null)
          {
            using (var p = new Pen(outlineColor, 1))
            {
              gfx.DrawRectangle(p, rect);
            }

            return bitmap;
          }

          if (!hatchPattern.IsValid)
          {
            using (var p = new Pen(outlineColor, 1))
            {
              gfx.DrawRectangle(p, rect);
            }

            return bitmap;
          }

          // Geometry is requested at the bitmap's size with no rotation.
          var lines = hatchPattern.CreatePreviewGeometry(size.Width, size.Height, 0);
          if (lines != null && lines.Any())
          {
            foreach (var line in lines)
            {
              // Y is negated to flip the preview geometry onto the bitmap's downward-growing Y
              // axis.
              var pt0 = new PointF(
                Convert.ToSingle(line.PointAt(0).X),
                Convert.ToSingle(line.PointAt(0).Y) * -1);
              var pt1 = new PointF(
                Convert.ToSingle(line.PointAt(1).X),
                Convert.ToSingle(line.PointAt(1).Y) * -1);

              gfx.DrawLine(pen, pt0, pt1);
            }
          }
          else
          {
            // When no lines come back, the whole area is filled with drawColor.
            using (var brush = new SolidBrush(drawColor))
            {
              gfx.FillRectangle(brush, rect);
            }
          }

          // The outline goes on last, over the hatch lines.
          using (var p = new Pen(outlineColor, 1))
          {
            gfx.DrawRectangle(p, rect);
          }
        }

        return bitmap;
      }
      catch
      {
        // Any exception while drawing discards the bitmap and returns null.
        bitmap?.Dispose();
        return null;
      }
    }

    /// <summary>
    /// Gets the hatch preview BMP.
    /// </summary>
    /// <param name="size">The size.</param>
    /// <param name="drawColor">Color of the draw.</param>
    /// <param name="outlineColor">Color of the outline.</param>
    /// <param name="rotationAngle">The rotation angle.</param>
    /// <param name="hatchPattern">The hatch pattern.</param>
    public static Bitmap GetHatchPreviewBmp(Size size, Color drawColor, Color outlineColor, int rotationAngle, HatchPattern hatchPattern)
    {
      Bitmap bitmap = null;
      try
      {
        bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppRgb);

        using (var gfx = new Graphics(bitmap))
        {
          using (var pen2 = new Pen(drawColor, 1))
          {
            var rect = new RectangleF(0, 0, size.Width - 1, size.Height - 1);
            // This overload uses the system control color as its background and draws no theme
            // frame.
            gfx.FillRectangle(SystemColors.Control, rect);

            // Unlike the first overload, a null or invalid pattern returns null instead of an
            // outlined bitmap.
            if (hatchPattern == null)
            {
              return null;
            }

            if (!hatchPattern.IsValid)
            {
              return null;
            }

            // rotationAngle is taken in degrees and converted to radians for the geometry.
            var lines = hatchPattern.CreatePreviewGeometry(size.Width, size.Height, Rhino.RhinoMath.ToRadians(rotationAngle));
            if (lines != null && lines.Any())
            {
              foreach (var line in lines)
              {
                // As in the other overload, Y is negated to map the geometry into bitmap rows.
                var pt0 = new PointF(
                  Convert.ToSingle(line.PointAt(0).X),
                  Convert.ToSingle(line.PointAt(0).Y) * -1);

                var pt1 = new PointF(
                  Convert.ToSingle(line.PointAt(1).X),
                  Convert.ToSingle(line.PointAt(1).Y) * -1);

                gfx.DrawLine(pen2, pt0, pt1);
              }
            }
            else
            {
              using (var brush = new SolidBrush(drawColor))
              {
                gfx.FillRectangle(brush, rect);
              }
            }

            // The outline is drawn last, over the lines or the fill.
            using (var p = new Pen(outlineColor, 1))
            {
              gfx.DrawRectangle(p, rect);
            }

          }
        }

        return bitmap;
      }
      catch
      {
        bitmap?.Dispose();
        return null;
      }
    }

    /// <summary>
    /// Gets the linetype preview.
    /// </summary>
    /// <param name="size">The size.</param>
    /// <param name="lt">The lt.</param>
    public static Bitmap GetLinetypePreview(Size size, Linetype lt)
    {
      // A null linetype gives no bitmap.
      if (lt == null)
      {
        return null;
      }

      var bmp = new Bitmap(size, PixelFormat.Format32bppRgb);
      using (var gfx = new Graphics(bmp))
      {
        gfx.FillRectangle(AppearanceSettings.GetPaintColor(PaintColor.ButtonFace).ToEto(), gfx.ClipBounds);

        var lineColor = AppearanceSettings.GetPaintColor(PaintColor.ButtonText).ToEto();
        var b = gfx.ClipBounds;
        // Scale is the main window's logical pixel size, or 1 when there is no main window.
        var scale = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? 1;
        // Padding is 4 logical pixels at each end: at scale 1 a 100-pixel-wide bitmap draws from x
        // 4 to x 96.
        var padding = Convert.ToInt16(4 * scale);
        int minLineSegmentLength = Convert.ToInt16(2 * scale);
        int endX = Convert.ToInt16(b.Width - padding);
        int x = Convert.ToInt16(b.X + padding);
        var centerY = (int)(b.Height / 2);

        // Line width is the scale rounded, and never less than 1 pixel.
        var lineWidth = (int)Math.Max(1, Math.Round(scale));
        using (var pen = new Pen(lineColor, lineWidth))
        {
          // A linetype named Continuous, in any letter case, is drawn as one solid line.
          if (string.Equals(lt.Name, "Continuous", StringComparison.OrdinalIgnoreCase))
          {
            gfx.DrawLine(pen, new PointF(x, centerY), new PointF(endX, centerY));
            return bmp;
          }

          // The pattern string is split on commas below, and each entry is read as a segment
          // length.
          var pattern = lt.PatternString(true).ToString(CultureInfo.InvariantCulture);
          if (string.IsNullOrWhiteSpace(pattern))
          {
            gfx.DrawLine(pen, new PointF(x, centerY), new PointF(endX, centerY));
            return bmp;
          }

          var segmentValues = pattern.Split(',');
          var segmentCount = segmentValues.Length;
          // Each entry scales a 6-point dash converted to pixels: with PixelsPerPoint 1.5, an
          // entry of 0.5 gives 4.5, which Math.Round turns into 4.
          var dashLength = 6 * gfx.PixelsPerPoint;
          int iterations;
          // The pattern repeats until the line reaches endX; the cap of 250 passes ends the loop
          // even if no entry parses and x never moves.
          for (iterations = 0; iterations < 250 && x < endX; iterations++)
            for (var i = 0; x < endX && i < segmentCount; i++)
            {
              // Entries that fail to parse are skipped, but i still advances, so dash and gap
              // parity follows the position in the list.
              if (!double.TryParse(segmentValues[i].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var segmentWidth))
              {
                continue;
              }

              // Negative lengths count by their magnitude.
              segmentWidth = Math.Abs(segmentWidth);

              var tempLineLength = (int)Math.Round(dashLength * segmentWidth);
              // Very short segments are stretched to 2 logical pixels so they stay visible.
              if (tempLineLength < minLineSegmentLength)
                tempLineLength = minLineSegmentLength;

              var remaining = endX - x;
              // The last segment is clipped so nothing is drawn past endX.
              if (tempLineLength > remaining)
                tempLineLength = remaining;
              if (tempLineLength <= 0)
                break;
              // Even positions are drawn as dashes; odd positions only advance x, leaving a gap.
              if (i % 2 == 0)
              {
                gfx.DrawLine(pen, new PointF(x, centerY), new PointF(x + tempLineLength, centerY));
              }

              x += tempLineLength;
            }
        }
      }

      return bmp;
    }


    /// <summary>
    /// Draws a star on an existing bitmap.
    /// </summary>
    /// <param name="image">The image.</param>
    /// <param name="numberOfStarPoints">The number of star points.</param>
    public static Bitmap DrawStarOverlay(Bitmap image, int numberOfStarPoints)
    {
      // The star is drawn on a new Bitmap built from image, and that bitmap is returned.
      var bmp = new Bitmap(image);
      var gfx = new Graphics(bmp);
      try
      {
        gfx.PixelOffsetMode = PixelOffsetMode.None;
        // Prepare star
        var points = new PointF[numberOfStarPoints * 2];
        var increment = 2 * Math.PI / numberOfStarPoints;
        for (var i = 0; i < numberOfStarPoints * 2; i++)
        {
          var pointRadius = i % 2 == 0 ? 0.45f : 0.2f; // alternate outer and inner points
          // Points are pi/n apart starting at -pi/2, so the first outer tip is at (0.5, 0.05), the
          // top in Y-down space; for n = 5 the points are 36 degrees apart.
          var angle = (increment * i) / 2 - Math.PI / 2;
          points[i] = new PointF(0.5f + pointRadius * (float)Math.Cos(angle), 0.5f + pointRadius * (float)Math.Sin(angle));
        }

        var path = new GraphicsPath();
        path.AddLines(points);
        path.CloseFigure();

        var transform = Matrix.Create();
        // Scale is the fraction of the image the star spans: a 32x32 image gives max(0.3125, 0.4)
        // = 0.4, or 12.8 px, and a 16x16 image gives 0.625, or 10 px.
        var scale = Math.Max(10f / Math.Min(image.Size.Width, image.Size.Height), 0.4f); // star should be at least 10px
        // Border width grows with image size but is at least 1; a 32x32 image gives 0.32, so 1.
        var border = Math.Max(1f, (image.Size.Width + image.Size.Height) / 200f);
        // Places the scaled star in the bottom-right corner, inset by the border width.
        transform.Translate(image.Size.Width * (1 - scale) - border, image.Size.Height * (1 - scale) - border);
        transform.Scale(image.Size.Width * scale, image.Size.Height * scale);
        path.Transform(transform);

        var borderColor = Colors.White;
        // A white stroke, 3 pixels wider than the outline, is drawn first; the fill then covers
        // its inner half, leaving a white halo around the star.
        gfx.DrawPath(
          new Pen(
            borderColor,
            border + 3f)
          { LineCap = PenLineCap.Round, LineJoin = PenLineJoin.Round },
          path);

        var starColor = Colors.Gold;
        gfx.FillPath(starColor, path);

        var outlineColor = Colors.DarkGoldenrod;
        gfx.DrawPath(
          new Pen(
            outlineColor,
            border)
          { LineCap = PenLineCap.Round, LineJoin = PenLineJoin.Round },
          path);
      }
      finally
      {
        // The graphics is released even if drawing throws.
        gfx?.Dispose();
      }
      return bmp;
    }

    /// <summary>
    /// Draws the star overlap.
    /// </summary>
    /// <param name="icon">The icon.</param>
    /// <param name="numberOfStarPoints">The number of star points.</param>
    public static Icon DrawStarOverlay(Icon icon, int numberOfStarPoints)
    {
      var size = icon.Size;
      // The icon is rendered at its own size without interpolation, then wrapped as a 1x-scale
      // icon.
      var bitmap = new Bitmap(icon, size.Width, size.Height, ImageInterpolation.None);
      var favoriteIcon = DrawStarOverlay(bitmap, numberOfStarPoints);
      return new Icon(1f, favoriteIcon);
    }

    /// <summary>
    /// Desaturates a bitmap.
    /// </summary>
    /// <param name="source">The source.</param>
    public static Bitmap DesaturateBitmap(Bitmap source)
    {
      // The output always has the source's size and a 32-bit RGBA format.
      var destination = new Bitmap(source.Size.Width, source.Size.Height, PixelFormat.Format32bppRgba);
      using (var bitmapDataBefore = source.Lock())
      using (var bitmapDataAfter = destination.Lock())
      {
        for (var y = 0; y < source.Size.Height; y++)
          for (var x = 0; x < source.Size.Width; x++)
          {
            var color = bitmapDataBefore.GetPixel(x, y);
            // Weighted luminance uses 0.3, 0.59 and 0.11 and is floored at 128/255: pure red gives
            // 76.5, raised to 128, so about 0.502 gray, while white stays 1.0; alpha is kept.
            var luminosity = (float)Math.Max((color.R * .3 + color.G * .59 + color.B * .11) * 255, 128) / 255;
            var newColor = new Color(luminosity, luminosity, luminosity, color.A);
            bitmapDataAfter.SetPixel(x, y, newColor);
          }
      }

      return destination;
    }

    /// <summary>
    /// Desaturates an Image.
    /// </summary>
    /// <param name="image">Image to desaturate.</param>
    /// <returns>A new bitmap with a desaturated image.</returns>
    public static Bitmap DesaturateImage(Image image)
    {
      if (image == null)
      {
        return null;
      }

      // Bitmaps are desaturated directly; other images are first drawn at the origin into a new
      // RGBA bitmap of the same size.
      Bitmap sourceBitmap = image as Bitmap ?? new Bitmap(image.Width, image.Height, PixelFormat.Format32bppRgba);
      if (image is Bitmap)
      {
        return DesaturateBitmap((Bitmap)image);
      }

      using (var g = new Graphics(sourceBitmap))
      {
        g.DrawImage(image, 0, 0);
      }
      return DesaturateBitmap(sourceBitmap);
    }
  }
}
