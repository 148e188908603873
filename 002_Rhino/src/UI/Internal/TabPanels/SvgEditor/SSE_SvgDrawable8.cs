/*
 * Renders an SVG editing canvas in an Eto Drawable whose DataContext must be an SSE_SvgViewModel8;
 * without that view model nothing is painted and input reaches only the base handlers. The world
 * area is fitted into the control at a whole-number scale and centred. It is painted with a
 * background and a cached grid brush, then the view model draws its objects over it, the margins
 * are dimmed, and a snapped crosshair is shown while a command runs. Size changes push the control
 * size and viewport rectangle into the view model and drop the grid brush so it is rebuilt at the
 * new scale. Keyboard and mouse input is forwarded to the view model, and a right click is sent as
 * an Escape key press.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Geometry;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal sealed class SSE_SvgDrawable8 : Drawable
    {
        /// <summary>
        /// Cached grid tile brush whose bitmap is owned here and disposed with it whenever the
        /// brush is discarded; _darkModeBrush records the DarkMode value the brush was built for.
        /// </summary>
        TextureBrush _gridBrush = null;
        bool _darkModeBrush = false;
        /// <summary>
        /// Shared by all instances and built once, on first use, by CrossCursor.
        /// </summary>
        static Cursor _crossCursor = null;

        public SSE_SvgDrawable8()
        {
            // Lets the control take keyboard focus so it receives the key events forwarded in
            // OnKeyDown.
            CanFocus = true;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The bitmap is disposed along with the brush because the brush is created around a
            // bitmap made in GridBrush.
            _gridBrush?.Image?.Dispose();
            _gridBrush?.Dispose();
            _gridBrush = null;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Sizes of 1 pixel or less are ignored, matching the guard in ViewportRectangle, so
            // the view model is not handed the size of a collapsed control.
            if (Width > 1 && Height > 1 && DataContext is SSE_SvgViewModel8 vm)
            {
                vm.DrawableSize = Size;
                vm.DrawableViewportRect = ViewportRectangle();
                // The tile size depends on the viewport scale, so the brush is discarded here and
                // rebuilt lazily on the next paint.
                _gridBrush?.Image?.Dispose();
                _gridBrush?.Dispose();
                _gridBrush = null;
            }
        }

        /// <summary>
        /// Builds on demand a square tile with a one-pixel outline, which draws grid lines when
        /// tiled across the viewport; returns null without a view model.
        /// </summary>
        private TextureBrush GridBrush
        {
            get
            {
                if (!(DataContext is SSE_SvgViewModel8 vm)) return null;
                // A dark-mode switch discards the cached brush because the line colour is baked
                // into its bitmap.
                if (_gridBrush is not null && _darkModeBrush != vm.DarkMode)
                {
                    _gridBrush.Image?.Dispose();
                    _gridBrush.Dispose();
                    _gridBrush = null;
                }
                if (_gridBrush is null)
                {
                    _darkModeBrush = vm.DarkMode;
                    // Integer pixels per world unit, the same value as worldScale in
                    // ViewportRectangle, with tiles never smaller than 8 pixels. Example: a
                    // 400-pixel viewport over a 50-unit world gives 8, one grid cell per unit; at
                    // scale 4 the tile stays 8 pixels, so each cell spans two units.
                    int tileScale = ViewportRectangle().Width / vm.WorldSize.Width;
                    int tileSize = (int)Math.Floor(Math.Max(tileScale, 8f));
                    var image = new Bitmap(tileSize, tileSize, PixelFormat.Format32bppRgba);
                    {
                        using (var tileGraphics = new Graphics(image))
                        {
                            tileGraphics.Clear(Colors.Transparent);
                            var gridColor = vm.DarkMode ? Colors.White : Colors.Black;
                            // Grid lines are drawn at 40% opacity, white in dark mode and black
                            // otherwise.
                            using (var gridPen = new Pen(new Color(gridColor, 0.4f), 1))
                            {
                                tileGraphics.DrawRectangle(gridPen, 0, 0, tileSize, tileSize);
                            }
                        }
                        _gridBrush = new TextureBrush(image);
                    }
                }
                return _gridBrush;
            }
        }

        /// <summary>
        /// Returns the largest world-shaped rectangle at a whole-number scale, centred in the
        /// control, or Rectangle.Empty when there is no view model or the control is 1 pixel or
        /// less in either direction.
        /// </summary>
        Rectangle ViewportRectangle()
        {
            var result = Rectangle.Empty;
            if ((DataContext is SSE_SvgViewModel8 vm) && (Width > 1) && (Height > 1))
            {
                var worldSize = vm.WorldSize;
                var viewportSize = Size;

                // ratio of world size into viewport size
                var ratio = ((float)worldSize.Width) / worldSize.Height;
                var viewportWidth = viewportSize.Height * ratio;
                // If the height-limited width would overflow the control, the width limits the
                // scale instead, and integer division keeps the scale whole. Example: a control of
                // 800x600 and a world of 100x50 give ratio 2 and width 1200 > 800, so the scale is
                // 800/100 = 8, the viewport is 800x400, and it sits at left 0, top 100.
                var worldScale = viewportWidth > viewportSize.Width ? (viewportSize.Width / worldSize.Width) : (viewportSize.Height / worldSize.Height);
                viewportSize.Width = worldScale * worldSize.Width;
                viewportSize.Height = worldScale * worldSize.Height;

                var left = (int)Math.Floor((Width - viewportSize.Width) / 2.0f);
                var top = (int)Math.Floor((Height - viewportSize.Height) / 2.0f);
                result = new Rectangle(left, top, worldScale * worldSize.Width, worldScale * worldSize.Height);
            }
            return result;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!(DataContext is SSE_SvgViewModel8 vm)) return;
            // Hands the view model a reference to this control on every paint.
            vm.SetDrawable(this);

            var vr = ViewportRectangle();

            var clearColor = Color.FromArgb(0xe9, 0xeb, 0xef, 0xff);
            var gridColor = Color.FromArgb(0x32, 0x32, 0x32, 0xFF);
            var backColor = vm.DarkMode ? gridColor : clearColor;

            // translate graphics so all coordinates are world based
            e.Graphics.SaveTransform();
            e.Graphics.TranslateTransform(vr.TopLeft);

            // fill with grid pattern
            e.Graphics.FillRectangle(backColor, 0, 0, vr.Width + 1, vr.Height + 1);
            // The extra pixel in each direction makes the fills reach the viewport's last row and
            // column; the grid brush paints over the solid background colour.
            e.Graphics.FillRectangle(GridBrush, 0, 0, vr.Width + 1, vr.Height + 1);

            // restore graphics so default transform is back in place for drawing objects
            e.Graphics.RestoreTransform();

            // Objects are drawn in control coordinates once the translation is undone; the view
            // model is called twice, first with true and then with false.
            vm.DrawObjects(e.Graphics, true);
            vm.DrawObjects(e.Graphics, false);

            // fill outside of ViewportRectangle area
            var mutedBackColor = new Color(backColor, 0.5f);
            // The four strips around the viewport are drawn after the objects, so anything drawn
            // outside the viewport ends up under a half-transparent layer of the background
            // colour. The strips start one pixel past vr.Right and vr.Bottom, treating those as
            // the last pixel inside the viewport.
            e.Graphics.FillRectangle(mutedBackColor, 0, 0, vr.Left, Height);
            e.Graphics.FillRectangle(mutedBackColor, vr.Left, 0, vr.Right - vr.Left + 1, vr.Top);
            e.Graphics.FillRectangle(mutedBackColor, vr.Right + 1, 0, Width - vr.Right - 1, Height);
            e.Graphics.FillRectangle(mutedBackColor, vr.Left, vr.Bottom + 1, vr.Right - vr.Left + 1, Height - vr.Bottom);

            // draw crosshair
            if ((vm is not null) && (vm.RunningCommand != SvgCommandRunning.None))
            {
                var mouseLocation = PointFromScreen(Mouse.Position);
                // The crosshair is drawn only while the pointer is strictly inside the control.
                if ((mouseLocation.X > 0) && (mouseLocation.X < Width) && (mouseLocation.Y > 0) && (mouseLocation.Y < Height))
                {
                    SnapMousePoint(mouseLocation, out var worldSnappedPt, out var screenSnappedPt);
                    // Snapped screen coordinates are truncated to whole pixels before drawing a
                    // 5-pixel white square in a 6-pixel black outline, with arms reaching 8 pixels
                    // each way.
                    screenSnappedPt.X = (int)screenSnappedPt.X;
                    screenSnappedPt.Y = (int)screenSnappedPt.Y;
                    e.Graphics.FillRectangle(Colors.White, screenSnappedPt.X - 2.5f, screenSnappedPt.Y - 2.5f, 5, 5);
                    e.Graphics.DrawRectangle(Colors.Black, screenSnappedPt.X - 3, screenSnappedPt.Y - 3, 6, 6);
                    e.Graphics.DrawLine(Colors.Black, screenSnappedPt.X - 8, screenSnappedPt.Y, screenSnappedPt.X + 8, screenSnappedPt.Y);
                    e.Graphics.DrawLine(Colors.Black, screenSnappedPt.X, screenSnappedPt.Y - 8, screenSnappedPt.X, screenSnappedPt.Y + 8);
                }
            }


            // draw right boundary line
            var edgeX = e.ClipRectangle.Right - 1;
            // Drawn along the last column of the clip rectangle, so it follows whatever area is
            // being repainted.
            e.Graphics.DrawLine(Colors.Black, edgeX, e.ClipRectangle.Top, edgeX, e.ClipRectangle.Bottom);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (DataContext is SSE_SvgViewModel8 vm)
            {
                // The view model sees the key before the base handler does.
                vm.OnKeyDown(this, e);
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            SetCursor();
            // The comparison is exact, so a primary click with another button also held does not
            // reach the view model's left-button handling; a plain primary click is marked
            // handled.
            if ((e.Buttons == MouseButtons.Primary) && (DataContext is SSE_SvgViewModel8 vm))
            {
                e.Handled = true;
                vm.OnLeftButtonDown(e);
            }
            if ((e.Buttons == MouseButtons.Alternate) && (DataContext is SSE_SvgViewModel8 escvm))
            {
                // A right click is sent to the view model as a synthetic Escape key-down.
                escvm.OnKeyDown(this, new KeyEventArgs(Keys.Escape, KeyEventType.KeyDown));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetCursor();

            if (DataContext is SSE_SvgViewModel8 vm)
            {
                // Passes whether only the primary button is held and whether Control is the only
                // modifier; Invalidate then repaints on every move so the crosshair follows the
                // pointer.
                vm.OnMouseMove(e.Location, e.Buttons == MouseButtons.Primary, e.Modifiers == Keys.Control);
            }
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (DataContext is SSE_SvgViewModel8 vm)
            {
                vm.OnMouseUp();
            }
        }

        private void SetCursor()
        {
            if (DataContext is SSE_SvgViewModel8 vm)
            {
                // Relies on enum order: every SvgCommandRunning value up to SelectionMade keeps
                // the default cursor, and later values use the cross. The cursor is reassigned
                // only when it changes.
                var cursorType = vm.RunningCommand <= SvgCommandRunning.SelectionMade ? Cursors.Default : CrossCursor();
                if (Cursor != cursorType) Cursor = cursorType;
            }
        }

        /// <summary>
        /// Builds a 32-pixel frame and a double-resolution 64-pixel frame, each showing four bars
        /// around an empty centre, with the hotspot at 16,16.
        /// </summary>
        static Cursor CrossCursor()
        {
            if (_crossCursor is null)
            {
                var fillColor = Colors.White;
                var strokeColor = Colors.Black;

                // icon, the standard size is 32 x 32
                var image = new Bitmap(new Size(32, 32), PixelFormat.Format32bppRgba); 
                using (var iconGraphics = new Graphics(image))
                {
                    iconGraphics.Clear(Colors.Transparent);
                    iconGraphics.FillRectangle(fillColor, 0, 14, 7, 3);
                    iconGraphics.DrawRectangle(strokeColor, 0, 14, 7, 3);
                    iconGraphics.FillRectangle(fillColor, 24, 14, 7, 3);
                    iconGraphics.DrawRectangle(strokeColor, 24, 14, 7, 3);
                    iconGraphics.FillRectangle(fillColor, 14, 0, 3, 7);
                    iconGraphics.DrawRectangle(strokeColor, 14, 0, 3, 7);
                    iconGraphics.FillRectangle(fillColor, 14, 24, 3, 7);
                    iconGraphics.DrawRectangle(strokeColor, 14, 24, 3, 7);
                }

                // 2x icon, double the standard size
                var image2 = new Bitmap(new Size(64, 64), PixelFormat.Format32bppRgba);
                using (var iconGraphics = new Graphics(image2))
                using (var pen = new Pen(strokeColor, 2))
                {
                    iconGraphics.Clear(Colors.Transparent);
                    iconGraphics.FillRectangle(fillColor, 1.5f, 29.5f, 15, 5);
                    iconGraphics.DrawRectangle(pen, 1.5f, 29.5f, 15, 5);
                    iconGraphics.FillRectangle(fillColor, 46.5f, 29.5f, 15, 5);
                    iconGraphics.DrawRectangle(pen, 46.5f, 29.5f, 15, 5);
                    iconGraphics.FillRectangle(fillColor, 29.5f, 1.5f, 5, 15);
                    iconGraphics.DrawRectangle(pen, 29.5f, 1.5f, 5, 15);
                    iconGraphics.FillRectangle(fillColor, 29.5f, 46.5f, 5, 15);
                    iconGraphics.DrawRectangle(pen, 29.5f, 46.5f, 5, 15);
                }

                var iconFrames = new IconFrame[]
                {
                    new IconFrame(1, image),
                    new IconFrame(2, image2),
                };
                var icon = new Icon(iconFrames);
                _crossCursor = new Cursor(icon, new PointF(16f, 16f));
            }
            return _crossCursor;
        }

        /// <summary>
        /// Maps the pointer into world units, rounds to the nearest half unit, and maps back to
        /// screen; both outputs stay at the raw mouse location when there is no view model.
        /// </summary>
        void SnapMousePoint(PointF mouseLocation, out PointF snappedWorldPoint, out PointF snappedMousePoint)
        {
            snappedWorldPoint = snappedMousePoint = mouseLocation;
            if (DataContext is SSE_SvgViewModel8 vm)
            {
                // just snapping to grid for now
                Transform xform = vm.ScreenToWorldTransform();
                var mousePt2d = new Point2d(mouseLocation.X, mouseLocation.Y);
                mousePt2d.Transform(xform);
                // Math.Round defaults to banker's rounding: 3.3 doubles to 6.6, which rounds to 7
                // and gives 3.5, while 3.25 doubles to 6.5, which rounds to 6 and gives 3.0.
                mousePt2d.X = Math.Round(mousePt2d.X * 2) * 0.5;
                mousePt2d.Y = Math.Round(mousePt2d.Y * 2) * 0.5;
                snappedWorldPoint = new PointF((float)mousePt2d.X, (float)mousePt2d.Y);


                xform = vm.WorldToScreenTransform();
                // The same Point2d, now holding the snapped world position, is transformed back,
                // so the screen point matches the snapped world point exactly.
                mousePt2d.Transform(xform);
                snappedMousePoint = new PointF((float)mousePt2d.X, (float)mousePt2d.Y);
            }
        }
    }
}
