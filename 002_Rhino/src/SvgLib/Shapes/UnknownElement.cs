/*
 * Element that carries an arbitrary tag name with paints set to none, zero stroke width, square
 * caps, miter joins, a new Guid, and empty unknown-attribute, transform and child lists. Name has
 * no setter, so the constructor is the only place it is given. Err builds such an element named
 * "Error".
 */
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

internal struct UnknownElement : ISvgElement
{
    /// <summary>
    /// Expression-bodied, so each read builds a new element with its own Id and lists instead of
    /// returning a shared value.
    /// </summary>
    internal static ISvgElement Err => new UnknownElement("Error");

    public readonly string Name { get; }

    public Guid Id { readonly get; set; }

    public ISFill Fill { readonly get; set; }

    public ISFill FillDark { readonly get; set; }

    public ISFill Stroke { readonly get; set; }

    public ISFill StrokeDark { readonly get; set; }

    public double StrokeWidth { readonly get; set; }

    public StrokeLineCap StrokeLineCap { readonly get; set; }

    public StrokeLineJoin StrokeLineJoin { readonly get; set; }

    public List<UnknownAttribute> UnknownAttributes { readonly get; set; }

    public List<ISvgTransform> Transforms { readonly get; set; }

    /// <summary>
    /// List is a reference type, so copies of this struct share the same child list, and adding to
    /// one copy's Children shows up in the others.
    /// </summary>
    public List<ISvgElement> Children { readonly get; set; }

    internal UnknownElement(string name)
    {
        Fill = ColorFill.None;
        FillDark = ColorFill.None;
        Stroke = ColorFill.None;
        StrokeDark = ColorFill.None;
        // Unlike SvgImage, which defaults to 1, the stroke width here starts at 0.
        StrokeWidth = 0;
        StrokeLineCap = StrokeLineCap.Square;
        StrokeLineJoin = StrokeLineJoin.Miter;

        UnknownAttributes = new List<UnknownAttribute>();
        Transforms = new List<ISvgTransform>();
        Children = new List<ISvgElement>();

        Id = Guid.NewGuid();
        Name = name;
    }
}
