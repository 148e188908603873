/*
 * Renders an SVG editing canvas for an SvgViewModel8 held in DataContext and forwards keyboard and
 * mouse input to that view model. The view model's world size is fitted into the control at a
 * whole number of pixels per unit and centred. Painting draws a background and grid inside that
 * viewport, then the view model's objects, then dims the margins around it. While a command runs
 * it also draws a snapped crosshair marker. The grid brush is cached and rebuilt after a resize or
 * a dark-mode change.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Geometry;
using System;
using Color = Eto.Drawing.Color;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal sealed class SvgDrawable8 : Drawable
  {
    /// <summary>
    /// Cached grid tile brush, built lazily by GridBrush and dropped on resize and dispose because
    /// the tile size depends on the viewport width.
    /// </summary>
    TextureBrush _gridBrush;
    /// <summary>
    /// Dark-mode state the cached brush was drawn with, so GridBrush can tell when the line colour
    /// is stale.
    /// </summary>
    bool _darkModeBrush;
    /// <summary>
    /// Static, so one cursor built by CrossCursor is shared by every instance.
    /// </summary>
    static Cursor _crossCursor;

    public SvgDrawable8()
    {
      // Needed so key presses arrive at OnKeyDown and reach the view model.
      CanFocus = true;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      _gridBrush?.Dispose();
      _gridBrush = null;
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
      base.OnSizeChanged(e);
      if (Width <= 1 || Height <= 1)
        return;
      if (DataContext is SvgViewModel8 doc)
      {
        var minSide = Math.Min(Width, Height);
        // The view model gets the new size and viewport so its screen and world transforms match
        // what OnPaint draws.
        doc.DrawableSize = Size;
        doc.DrawableViewportRect = ViewportRectangle();
        _gridBrush?.Dispose();
        _gridBrush = null;
      }
    }

    TextureBrush GridBrush
    {
      get
      {
        if (!(DataContext is SvgViewModel8 doc))
          return null;
        if (_gridBrush != null && _darkModeBrush != doc.DarkMode)
        {
          _gridBrush.Dispose();
          _gridBrush = null;
        }
        if (_gridBrush == null)
        {
          _darkModeBrush = doc.DarkMode;
          // Integer division, e.g. a viewport 600 wide over a world 50 wide gives 12-pixel tiles,
          // one per world unit; 600 over 200 gives 3, which the next line raises to the 8-pixel
          // minimum.
          int pixelsPerWorldMeter = ViewportRectangle().Width / doc.WorldSize.Width;
          var tileDimensions = (int)Math.Floor(Math.Max((float)pixelsPerWorldMeter, 8f));
          using (var tile = new Bitmap(tileDimensions, tileDimensions, PixelFormat.Format32bppRgba))
          {
            using (var graphics = new Graphics(tile))
            {
              graphics.Clear(Colors.Transparent);
              var lineColor = doc.DarkMode ? Colors.White : Colors.Black;
              using (var pen = new Pen(new Color(lineColor, 0.4f), 1))
              {
                // Only the tile outline is drawn at 40% opacity, so repeating the tile across the
                // fill forms the grid lines.
                graphics.DrawRectangle(pen, 0, 0, tileDimensions, tileDimensions);
              }
            }
            _gridBrush = new TextureBrush(tile);
          }
        }
        return _gridBrush;
      }
    }

    /// <summary>
    /// Largest whole-pixel scale that fits the world in the control, centred; Rectangle.Empty
    /// without a view model or at sizes of 1 or less. Example: control 500x300, world 200x100:
    /// ratio 2, 500/2 = 250 fits in 300, so scale 500/200 = 2, viewport 400x200 at (50, 50).
    /// </summary>
    Rectangle ViewportRectangle()
    {
      var viewportRect = Rectangle.Empty;
      if (DataContext is SvgViewModel8 doc && Width > 1 && Height > 1)
      {
        var paperSize = doc.WorldSize;
        var targetSize = Size;
        float size_ratio = (float)paperSize.Width / (float)paperSize.Height;
        float different_ratio = targetSize.Width / size_ratio;
        int pixels_per_mm;
        // When the width-limited height overflows the control, height sets the scale instead.
        if (different_ratio > targetSize.Height)
          pixels_per_mm = targetSize.Height / paperSize.Height;
        else
          pixels_per_mm = targetSize.Width / paperSize.Width;
        targetSize.Width = pixels_per_mm * paperSize.Width;
        targetSize.Height = pixels_per_mm * paperSize.Height;
        int left = (int)(Math.Floor((Width - targetSize.Width) / 2f));
        int top = (int)(Math.Floor((Height - targetSize.Height) / 2f));
        viewportRect = new Rectangle(left, top, pixels_per_mm * paperSize.Width, pixels_per_mm * paperSize.Height);
      }
      return viewportRect;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (!(DataContext is SvgViewModel8 doc))
        return;

      doc.SetDrawable(this);
      var viewportRect = ViewportRectangle();
      // Background and grid are drawn relative to the viewport's corner; the transform is restored
      // before DrawObjects, which gets untranslated graphics.
      e.Graphics.SaveTransform();
      e.Graphics.TranslateTransform(viewportRect.TopLeft);
      var backgroundColor = Color.FromArgb(233, 235, 239, 255);
      var backgroundColorDark = Color.FromArgb(50, 50, 50, 255);
      var color = doc.DarkMode ? backgroundColorDark : backgroundColor;
      // One pixel wider and taller so the fill reaches the inclusive Right and Bottom edges, where
      // the overlay strips begin at Right + 1 and Bottom + 1.
      e.Graphics.FillRectangle(color, 0f, 0f, viewportRect.Width + 1, viewportRect.Height + 1);
      e.Graphics.FillRectangle(GridBrush, 0, 0, viewportRect.Width + 1, viewportRect.Height + 1);
      e.Graphics.RestoreTransform();
      // The true pass is drawn first, then the false pass over it, both above the background.
      doc.DrawObjects(e.Graphics, true);
      doc.DrawObjects(e.Graphics, false);
      // Half-transparent background colour dims everything outside the viewport.
      var overlayColor = new Color(color, 0.5f);
      // draw the inactive areas of the drawable
      e.Graphics.FillRectangle(overlayColor, 0f, 0f, viewportRect.Left, Height);
      // Top strip across the viewport's width.
      e.Graphics.FillRectangle(overlayColor, viewportRect.Left, 0f, viewportRect.Right - viewportRect.Left + 1, viewportRect.Top);
      // Right strip over the full height.
      e.Graphics.FillRectangle(overlayColor, viewportRect.Right + 1, 0f, Width - viewportRect.Right - 1, Height);
      // Bottom strip across the viewport's width.
      e.Graphics.FillRectangle(overlayColor, viewportRect.Left, viewportRect.Bottom + 1, viewportRect.Right - viewportRect.Left + 1, Height - viewportRect.Bottom);
      if (doc != null && doc.RunningCommand != SvgTool8.Command.None)
      {
        // Marker only when the pointer is strictly inside the control.
        var screenMousePosition = this.PointFromScreen(Mouse.Position);
        if (screenMousePosition.X > 0
            && screenMousePosition.X < Width
            && screenMousePosition.Y > 0
            && screenMousePosition.Y < Height)
        {
          SnapMousePoint(screenMousePosition, out _, out PointF snappedMousePoint);
          // Truncated to whole pixels so the marker lines up with pixel edges.
          snappedMousePoint.X = (int)snappedMousePoint.X;
          snappedMousePoint.Y = (int)snappedMousePoint.Y;
          e.Graphics.FillRectangle(Colors.White, snappedMousePoint.X - 2.5f, snappedMousePoint.Y - 2.5f, 5, 5);
          e.Graphics.DrawRectangle(Colors.Black, snappedMousePoint.X - 3, snappedMousePoint.Y - 3, 6, 6);
          e.Graphics.DrawLine(Colors.Black, snappedMousePoint.X - 8, snappedMousePoint.Y, snappedMousePoint.X + 8, snappedMousePoint.Y);
          e.Graphics.DrawLine(Colors.Black, snappedMousePoint.X, snappedMousePoint.Y - 8, snappedMousePoint.X, snappedMousePoint.Y + 8);
        }
      }
      // draws line on right
      var x = e.ClipRectangle.Right - 1;
      // Uses the clip rectangle, so the line sits at the right edge of the area being repainted.
      e.Graphics.DrawLine(Colors.Black, x, e.ClipRectangle.Top, x, e.ClipRectangle.Bottom);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (DataContext is SvgViewModel8 doc)
      {
        doc.OnKeyDown(this, e);
      }
      base.OnKeyDown(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      SetCursor();
      if (e.Buttons == MouseButtons.Primary && DataContext is SvgViewModel8 doc)
      {
        e.Handled = true;
        doc.OnLeftButtonDown(e);
      }
      if (e.Buttons == MouseButtons.Alternate && DataContext is SvgViewModel8 doc2)
      {
        // Right-click is turned into an Escape key press, so the view model handles it through its
        // keyboard path.
        doc2.OnKeyDown(this, new KeyEventArgs(Keys.Escape, KeyEventType.KeyDown, (char?)null));
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      SetCursor();
      if (DataContext is SvgViewModel8 doc)
      {
        // Exact matches: drag needs the primary button alone, and Shift counts only without other
        // modifiers.
        doc.OnMouseMove(e.Location, e.Buttons == MouseButtons.Primary, e.Modifiers == Keys.Shift);
      }
      // Repaints on every move so the snapped marker follows the pointer.
      Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (DataContext is SvgViewModel8 doc)
      {
        doc.OnMouseUp();
      }
    }

    void SetCursor()
    {
      if(DataContext is SvgViewModel8 doc)
      {
        // Commands after Select in the enum get the crosshair; the cursor is set only when it
        // changes.
        var cursor = doc.RunningCommand > SvgTool8.Command.Select ? CrossCursor() : Cursors.Default;
        if (Cursor != cursor) Cursor = cursor;
      }
    }

    /// <summary>
    /// Built on first use: a 32x32 frame at scale 1 and a 64x64 frame at scale 2 with doubled
    /// coordinates, hotspot at (16, 16), the centre of the smaller frame.
    /// </summary>
    static Cursor CrossCursor()
    {
      if (_crossCursor == null)
      {
        var fill = Colors.White;
        var stroke = Colors.Black;
        var bmp16px = new Bitmap(new Size(32, 32), PixelFormat.Format32bppRgba);
        using (var gfx = new Graphics(bmp16px))
        {
          gfx.Clear(Colors.Transparent);
          gfx.FillRectangle(fill, 0, 14, 7, 3);
          gfx.DrawRectangle(stroke, 0, 14, 7, 3);
          gfx.FillRectangle(fill, 24, 14, 7, 3);
          gfx.DrawRectangle(stroke, 24, 14, 7, 3);
          gfx.FillRectangle(fill, 14, 0, 3, 7);
          gfx.DrawRectangle(stroke, 14, 0, 3, 7);
          gfx.FillRectangle(fill, 14, 24, 3, 7);
          gfx.DrawRectangle(stroke, 14, 24, 3, 7);
        }
        var bmp32px = new Bitmap(new Size(64, 64), PixelFormat.Format32bppRgba);
        using (var gfx = new Graphics(bmp32px))
        using (var pen = new Pen(stroke, 2))
        {
          gfx.Clear(Colors.Transparent);
          gfx.FillRectangle(fill, 1.5f, 29.5f, 15, 5);
          gfx.DrawRectangle(pen, 1.5f, 29.5f, 15, 5);
          gfx.FillRectangle(fill, 46.5f, 29.5f, 15, 5);
          gfx.DrawRectangle(pen, 46.5f, 29.5f, 15, 5);
          gfx.FillRectangle(fill, 29.5f, 1.5f, 5, 15);
          gfx.DrawRectangle(pen, 29.5f, 1.5f, 5, 15);
          gfx.FillRectangle(fill, 29.5f, 46.5f, 5, 15);
          gfx.DrawRectangle(pen, 29.5f, 46.5f, 5, 15);
        }
        var icon = new Icon(new IconFrame(1f, bmp16px), new IconFrame(2f, bmp32px));
        _crossCursor = new Cursor(icon, new PointF(16, 16));
      }
      return _crossCursor;
    }

    /// <summary>
    /// Maps the screen point to world space, rounds each coordinate to the nearest half unit, and
    /// maps it back to screen. Example: world 3.3 gives Math.Round(6.6) = 7, so 3.5; Math.Round
    /// sends midpoints to even, so 2.25 gives 4.5, rounded to 4, so 2.0.
    /// </summary>
    void SnapMousePoint(PointF mouseLocation, out PointF snappedWorldPoint, out PointF snappedMousePoint)
    {
      // Without a view model both outputs stay as the unsnapped input.
      snappedWorldPoint = snappedMousePoint = mouseLocation;
      if (DataContext is SvgViewModel8 doc)
      {
        var transform = doc.ScreenToWorldTransform();
        var worldMousePoint = new Point2d(mouseLocation.X, mouseLocation.Y);
        worldMousePoint.Transform(transform);
        worldMousePoint.X = Math.Round(worldMousePoint.X * 2d) / 2d;
        worldMousePoint.Y = Math.Round(worldMousePoint.Y * 2d) / 2d;
        snappedWorldPoint = new PointF((float)worldMousePoint.X, (float)worldMousePoint.Y);
        transform = doc.WorldToScreenTransform();
        worldMousePoint.Transform(transform);
        snappedMousePoint = new PointF((float)worldMousePoint.X, (float)worldMousePoint.Y);
      }
    }
  }
}
