/*
 * Holds an SVG image element: position, size, an Eto bitmap, and the paint, line and transform
 * attributes required by ISvgElement.
 */
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

internal struct SvgImage : ISvgElement
{
    public string Name => "image";

    public int UniqueId { get; set; }
    public string Id { get; set; }

    public double X { get; set; }
    public double Y { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public ISFill Fill { get; set; }
    public ISFill FillDark { get; set; }
    public ISFill Stroke { get; set; }
    public ISFill StrokeDark { get; set; }
    public StrokeLineCap StrokeLineCap { get; set; }
    public StrokeLineJoin StrokeLineJoin { get; set; }
    public NumericValue StrokeWidth { get; set; }
    internal Eto.Drawing.Bitmap Bitmap { get; set; }
    public List<UnknownAttribute> UnknownAttributes { get; set; }
    public List<ISvgTransform> Transforms { get; set; }

    /// <summary>
    /// Chaining to the bitmap constructor gives new SvgImage() the same defaults and a fresh
    /// UniqueId. default(SvgImage) and new array elements run no constructor, so their lists stay
    /// null and UniqueId stays 0.
    /// </summary>
    public SvgImage()
        : this(null)
    { }

    internal SvgImage(Eto.Drawing.Bitmap bitmap, double width = 0, double height = 0)
    {
        Id = string.Empty;
        X = 0;
        Y = 0;
        Width = 0;
        Height = 0;
        // Fill and stroke start as ColorFill.None rather than the SvgDefaults values. An image
        // therefore gets no fill or stroke paint unless one is set.
        Fill = ColorFill.None;
        FillDark = ColorFill.None;
        Stroke = ColorFill.None;
        StrokeDark = ColorFill.None;
        StrokeLineCap = SvgDefaults.StrokeLineCap;
        StrokeLineJoin = SvgDefaults.StrokeLineJoin;
        StrokeWidth = SvgDefaults.StrokeWidth;
        UnknownAttributes = new List<UnknownAttribute>();
        Transforms = new List<ISvgTransform>();

        UniqueId = SvgElementIds.NewId();
        Bitmap = bitmap;
        // Width and Height were zeroed above and are replaced here by the arguments, which default
        // to 0.
        Width = width;
        Height = height;
    }

    public override string ToString()
    {
        // With X=1, Y=2, Width=30 and Height=40 this gives "Image p:1x2 d:30x40".
        return $"Image p:{X}x{Y} d:{Width}x{Height}";
    }
}
