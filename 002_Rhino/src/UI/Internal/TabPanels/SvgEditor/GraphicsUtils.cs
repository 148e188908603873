/*
 * Drawing helpers for the SVG editor canvas. They pack an element id and a grip number into an
 * opaque colour and read them back, build rounded outline paths, centre text, and shift or extend
 * line segments. They also map stroke enums to pen settings and render an element into a bitmap on
 * the UI thread. The two colour methods mirror each other, and none of the helpers keeps state.
 */
using System;

using Eto.Drawing;

using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    static class GraphicsUtils
    {
        /// <summary>
        /// Ids from 0 to 65535 fit in the low 16 bits, and the grip goes above them: id 5 with grip
        /// 2 packs to (2 &lt;&lt; 16) + 5 = 131077. A negative or larger id returns false and
        /// leaves the colour transparent.
        /// </summary>
        internal static bool TryGetColorFromUniqueId(int uniqueId, byte gripId, out Color color)
        {
            color = Colors.Transparent;
            if (uniqueId < 0)
            {
                return false;
            }

            if (uniqueId > ushort.MaxValue)
            {
                return false; // Out of bounds
            }

            int gripOffset = (int)gripId << 16;
            color = Color.FromElementId(uniqueId + gripOffset, 255);
            return true;
        }

        internal static bool TryGetUniqueIdFromColor(Color color, out int uniqueId, out byte gripId)
        {
            uniqueId = -1;
            gripId = byte.MaxValue;
            // Only fully opaque colours are decoded; any other alpha returns false with id -1 and
            // grip 255.
            if (color.Ab != 255)
            {
                return false;
            }

            int uniqueIdWithGrip = color.ToElementId();
            // Unpacking 131077 gives id 5 from the low 16 bits (& 0xFFFF) and grip 2 from >> 16.
            uniqueId = uniqueIdWithGrip & 0xFFFF;
            gripId = (byte)(uniqueIdWithGrip >> 16);
            return true;
        }

        /// <summary>
        /// Each arc's bounding square is radius wide. The four 90 degree sweeps run top-left,
        /// top-right, bottom-right, bottom-left, so CloseFigure joins them into one outline.
        /// </summary>
        internal static GraphicsPath CreateRoundedRectanglePath(RectangleF bounds, float radius)
        {
            var path = new GraphicsPath();
            path.StartFigure();
            path.AddArc(bounds.X, bounds.Y, radius, radius, 180, 90);
            path.AddArc(bounds.Right - radius, bounds.Y, radius, radius, 270, 90);
            path.AddArc(bounds.Right - radius, bounds.Bottom - radius, radius, radius, 0, 90);
            path.AddArc(bounds.X, bounds.Bottom - radius, radius, radius, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Creates a rounded-rectanle where 3 corners are rounded and the 4th corner is square.
        /// This can be useful when it attaches to something.
        /// </summary>
        /// <param name="bounds">The required bounds</param>
        /// <param name="radius">The radius to round the corners by</param>
        /// <param name="start">If true, the top-left corner is attached</param>
        internal static GraphicsPath CreateAttachedRoundedRectanglePath(RectangleF bounds, float radius, bool start = false)
        {
            // Only Right and Bottom are read, and they work out to bounds.Right - 2 and
            // bounds.Bottom + radius. For bounds (10, 10, 100, 20) and radius 4, the top-right arc
            // starts at x = 104.
            var roundedRect = new RectangleF(bounds.Left - radius, bounds.Top - radius, radius + bounds.Width - 2, 2 * radius + bounds.Height);
            var path = new GraphicsPath();
            if (start)
            {
                path.MoveTo(bounds.Left, bounds.Top);
            }
            else
            {
                // This arc sits above the top edge and sweeps back from 180 to 90 degrees, ending
                // on the top edge radius/2 in from the left.
                path.AddArc(bounds.Left, bounds.Top - radius, radius, radius, 180, -90);
            }

            path.AddArc(roundedRect.Right - radius, bounds.Top, radius, radius, 270, 90);
            path.AddArc(roundedRect.Right - radius, bounds.Bottom - radius, radius, radius, 0, 90);
            // The negative angles run this arc from its top point to its left point, so the
            // outline drops below bounds at the bottom-left.
            path.AddArc(bounds.Left, roundedRect.Bottom - radius, radius, radius, -90, -90);
            return path;
        }

        /// <summary>
        /// The spare width and height are split evenly; text larger than bounds gets negative
        /// offsets and overflows equally on both sides.
        /// </summary>
        internal static void DrawCenteredText(this Graphics graphics, Font font, Color color, RectangleF bounds, string text)
        {
            var size = graphics.MeasureString(font, text);
            float offsetX = bounds.Left + ((bounds.Width - size.Width) / 2);
            float offsetY = bounds.Top + ((bounds.Height - size.Height) / 2);
            graphics.DrawText(font, SvgStyles.Instance.GetBrush(color), new PointF(offsetX, offsetY), text);
        }

        /// <summary>
        /// Both ends move by offset along the perpendicular (uy, -ux), so (0,0)-(10,0) with offset
        /// 2 becomes (0,-2)-(10,-2). Start and end must differ, because the direction is divided by
        /// the length.
        /// </summary>
        internal static (PointF Start, PointF End) OffsetLine(PointF start, PointF end, float offset)
        {
            float dx = end.X - start.X;
            float dy = end.Y - start.Y;
            float length = (float)Math.Sqrt(dx * dx + dy * dy);
            float uxNorm = dx / length;
            float uyNorm = dy / length;
            float xAdjusted = start.X + (offset * uyNorm);
            float yAdjusted = start.Y - (offset * uxNorm);
            float xAdjustedEnd = end.X + (offset * uyNorm);
            float yAdjustedEnd = end.Y - (offset * uxNorm);
            return (new PointF(xAdjusted, yAdjusted), new PointF(xAdjustedEnd, yAdjustedEnd));
        }

        /// <summary>
        /// Each end moves outward along the direction, adding 2 × lengthen in total: (0,0)-(10,0)
        /// with 3 becomes (-3,0)-(13,0). A negative value shortens the line.
        /// </summary>
        internal static (PointF Start, PointF End) LengthenLine(PointF start, PointF end, float lengthen)
        {
            float dx = end.X - start.X;
            float dy = end.Y - start.Y;
            float length = (float)Math.Sqrt(dx * dx + dy * dy);
            float uxNorm = dx / length;
            float uyNorm = dy / length;
            float xAdjusted = start.X - (lengthen * uxNorm);
            float yAdjusted = start.Y - (lengthen * uyNorm);
            float xAdjustedEnd = end.X + (lengthen * uxNorm);
            float yAdjustedEnd = end.Y + (lengthen * uyNorm);
            return (new PointF(xAdjusted, yAdjusted), new PointF(xAdjustedEnd, yAdjustedEnd));
        }

        internal static PenLineJoin GetJoin(this StrokeLineJoin join)
        {
            return join switch
            {
                StrokeLineJoin.Miter => PenLineJoin.Miter,
                StrokeLineJoin.Round => PenLineJoin.Round,
                StrokeLineJoin.Bevel => PenLineJoin.Bevel,
                _ => PenLineJoin.Miter,
            };
        }

        internal static PenLineCap GetCap(this StrokeLineCap cap)
        {
            return cap switch
            {
                StrokeLineCap.Square => PenLineCap.Square,
                StrokeLineCap.Butt => PenLineCap.Butt,
                StrokeLineCap.Round => PenLineCap.Round,
                _ => PenLineCap.Square,
            };
        }

        /// <summary>
        /// The method returns at once and the work is queued on the Eto UI thread. There the
        /// element is serialized in a 48 by 48 document with its dark variant and rasterised at 300
        /// by 300. If serialization fails, cacheSetter is never called.
        /// </summary>
        internal static void RenderImageOnDrawableAsync(InteractiveSvgElement element, bool isDarkMode, Action<Bitmap> cacheSetter)
        {
            Eto.Forms.Application.Instance.AsyncInvoke(() =>
            {
                var svgDoc = new SvgDocument(48.0, 48.0, "1.1");
                svgDoc.AddElement(svgDoc, element.Element);
                var options = new SvgSerializerOptions(IncludeDarkMode: true, isDarkMode, Features: SvgEditorFeatures.Stable);
                if (!SvgSerializer.Serialize(svgDoc, out string svg, options))
                {
                    return;
                }

                var image = ImageResources.CreateEtoBitmap(svg, 300, 300, isDarkMode);
                cacheSetter(image);
            });
        }
    }
}
