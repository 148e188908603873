/*
 * Applies an SVG affine matrix to Eto points and rectangles. It computes in double and narrows the
 * results to float.
 */
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;

internal static class TransformExtensions
{
    public static Eto.Drawing.PointF TransformCorrectly(this Eto.Drawing.PointF point, SvgMatrix matrix)
    {
        var (x, y) = TransformPoint(point.X, point.Y, matrix);
        return new Eto.Drawing.PointF((float)x, (float)y);
    }

    /// <summary>
    /// Returns the corners in the order top-left, top-right, bottom-right, bottom-left, which walks
    /// round the edge. A rotated or skewed rectangle therefore comes back as a closed four-point
    /// outline.
    /// </summary>
    public static Eto.Drawing.PointF[] Transform(this Eto.Drawing.RectangleF rect, SvgMatrix matrix)
    {
        var (x1, y1) = TransformPoint(rect.TopLeft.X, rect.TopLeft.Y, matrix);
        var (x2, y2) = TransformPoint(rect.TopRight.X, rect.TopRight.Y, matrix);
        var (x3, y3) = TransformPoint(rect.BottomLeft.X, rect.BottomLeft.Y, matrix);
        var (x4, y4) = TransformPoint(rect.BottomRight.X, rect.BottomRight.Y, matrix);
        return new Eto.Drawing.PointF[]
        {
            new Eto.Drawing.PointF((float)x1, (float)y1),
            new Eto.Drawing.PointF((float)x2, (float)y2),
            new Eto.Drawing.PointF((float)x4, (float)y4),
            new Eto.Drawing.PointF((float)x3, (float)y3),
        };
    }

    private static (double, double) TransformPoint(double x, double y, SvgMatrix matrix)
    {
        // The matrix is laid out as A C E over B D F. With A=D=1, B=C=0, E=10 and F=5, the point
        // (2,3) maps to (12,8).
        var xp = matrix.A * x + matrix.C * y + matrix.E;
        var yp = matrix.B * x + matrix.D * y + matrix.F;
        return (xp, yp);
    }
}
