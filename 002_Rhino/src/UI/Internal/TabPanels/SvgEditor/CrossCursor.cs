/*
 * Builds one crosshair cursor, shared by all callers, in the static constructor and assigns it to
 * controls on request. The cursor is made of four white bars with black outlines that leave an
 * empty gap in the middle. The image is drawn twice: 32x32 for scale 1 and 64x64 for scale 2,
 * combined into one icon whose hotspot is the centre of the gap.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal static class CrossCursor
    {
        internal static Cursor Cursor { get; }

        internal static void SetCursor(Control control)
        {
            control.Cursor = Cursor;
        }
        static CrossCursor()
        {
            var white = Colors.White;
            var black = Colors.Black;
            var standard = new Bitmap(new Size(32, 32), PixelFormat.Format32bppRgba);
            using (var g = new Graphics(standard))
            {
                g.Clear(Colors.Transparent);
                // The bars span x 0–7 and 24–31 horizontally, and y 0–7 and 24–31 vertically,
                // leaving a gap around the point (15.5, 15.5).
                g.FillRectangle(white, 0, 14, 7, 3);
                g.DrawRectangle(black, 0, 14, 7, 3);
                g.FillRectangle(white, 24, 14, 7, 3);
                g.DrawRectangle(black, 24, 14, 7, 3);
                g.FillRectangle(white, 14, 0, 3, 7);
                g.DrawRectangle(black, 14, 0, 3, 7);
                g.FillRectangle(white, 14, 24, 3, 7);
                g.DrawRectangle(black, 14, 24, 3, 7);
            }
            var large = new Bitmap(new Size(64, 64), PixelFormat.Format32bppRgba);
            using (var g = new Graphics(large))
            {
                // The 64px frame doubles the bar sizes and outlines them with a 2px pen so it
                // matches the small frame at twice the scale.
                using(var border = SvgStyles.Instance.GetPen(black, 2))
                {
                    g.Clear(Colors.Transparent);
                    g.FillRectangle(white, 1.5f, 29.5f, 15, 5);
                    g.DrawRectangle(border, 1.5f, 29.5f, 15, 5);
                    g.FillRectangle(white, 46.5f, 29.5f, 15, 5);
                    g.DrawRectangle(border, 46.5f, 29.5f, 15, 5);
                    g.FillRectangle(white, 29.5f, 1.5f, 5, 15);
                    g.DrawRectangle(border, 29.5f, 1.5f, 5, 15);
                    g.FillRectangle(white, 29.5f, 46.5f, 5, 15);
                    g.DrawRectangle(border, 29.5f, 46.5f, 5, 15);
                }
            }
            // The frames are tagged with scales 1 and 2, so a display at double scale can use the
            // 64px image.
            var icon = new Icon(
                new IconFrame(1, standard), 
                new IconFrame(2, large));
            // The hotspot is given in scale-1 units, which puts it at the centre of the gap in the
            // 32px frame.
            Cursor = new Cursor(icon, new PointF(16, 16));
        }
    }
}
