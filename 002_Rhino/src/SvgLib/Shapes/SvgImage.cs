/*
 * Image element that wraps an Eto bitmap and carries the shared paint, stroke, transform and
 * unknown-attribute properties. Both constructors go through SvgImage(Bitmap?). It sets every
 * paint to none, square caps, miter joins, stroke width 1, empty lists and a new Guid, and then
 * takes the size from the bitmap.
 */
using Eto.Drawing;

namespace svglib.Shapes;

using SvgLib;
using System;
using System.Collections.Generic;
using ISFill = SvgLib.Attributes.ISFill;
using StrokeLineCap = svglib.Attributes.StrokeLineCap;
using StrokeLineJoin = svglib.Attributes.StrokeLineJoin;
using UnknownAttribute = SvgLib.Attributes.UnknownAttribute;
using ISvgElement = SvgLib.Shapes.ISvgElement;
using ISvgTransform = svglib.Attributes.ISvgTransform;
using ColorFill = SvgLib.Attributes.ColorFill;
using EtoImage = Eto.Drawing.Image;

internal struct SvgImage : ISvgElement
{
    public string Name => "image";

    public Guid Id { readonly get; set; }

    public double X { readonly get; set; }

    public double Y { readonly get; set; }

    public double Width { readonly get; set; }

    public double Height { readonly get; set; }

    public ISFill Fill { readonly get; set; }

    public ISFill FillDark { readonly get; set; }

    public ISFill Stroke { readonly get; set; }

    public ISFill StrokeDark { readonly get; set; }

    public StrokeLineCap StrokeLineCap { readonly get; set; }

    public StrokeLineJoin StrokeLineJoin { readonly get; set; }

    public double StrokeWidth { readonly get; set; }

    /// <summary>
    /// Width and Height are read from this only in the constructor, so assigning another bitmap
    /// later leaves the size unchanged.
    /// </summary>
    internal Bitmap? Bitmap { readonly get; set; }

    public List<UnknownAttribute> UnknownAttributes { readonly get; set; }

    public List<ISvgTransform> Transforms { readonly get; set; }

    /// <summary>
    /// Chains to the bitmap constructor with null, so new SvgImage() gets a 0 by 0 size and empty
    /// lists. A default(SvgImage) bypasses this and has null lists.
    /// </summary>
    public SvgImage() : this(null) { }

    internal SvgImage(Bitmap? bitmap)
    {
        X = 0;
        Y = 0;
        Width = 0;
        Height = 0;
        Fill = ColorFill.None;
        FillDark = ColorFill.None;
        Stroke = ColorFill.None;
        StrokeDark = ColorFill.None;
        StrokeLineCap = StrokeLineCap.Square;
        StrokeLineJoin = StrokeLineJoin.Miter;
        StrokeWidth = 1;

        UnknownAttributes = new List<UnknownAttribute>();
        Transforms = new List<ISvgTransform>();

        Id = Guid.NewGuid();
        Bitmap = bitmap;
        // This overwrites the zero size set above. A bitmap supplies its Width and Height, and a
        // null bitmap leaves 0 through ?? 0.
        Width = (bitmap as EtoImage)?.Width ?? 0;
        Height = (bitmap as EtoImage)?.Height ?? 0;
    }
}
