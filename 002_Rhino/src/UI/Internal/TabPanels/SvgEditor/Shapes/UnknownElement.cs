/*
 * Keeps only the tag name of an element that has no dedicated shape type. It gives the element the
 * SvgDefaults paint and line settings, empty transform and unknown-attribute lists, and a UniqueId
 * from SvgElementIds.
 */
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

internal struct UnknownElement : ISvgElement, ISvgNestable
{
    /// <summary>
    /// Each read builds a new element named "Error" and asks SvgElementIds for another UniqueId, so
    /// callers get a fresh value rather than a shared instance.
    /// </summary>
    internal static ISvgElement Err => new UnknownElement("Error");

    public readonly string Name { get; }
    public int UniqueId { get; set; }
    public string Id { get; set; }
    public ISFill Fill { get; set; }
    public ISFill FillDark { get; set; }
    public ISFill Stroke { get; set; }
    public ISFill StrokeDark { get; set; }
    public NumericValue StrokeWidth { get; set; }

    public StrokeLineCap StrokeLineCap { get; set; }
    public StrokeLineJoin StrokeLineJoin { get; set; }
    public List<UnknownAttribute> UnknownAttributes { get; set; }

    public List<ISvgTransform> Transforms { get; set; }

    internal UnknownElement(string name)
    {
        Id = string.Empty;
        Fill = SvgDefaults.Fill;
        FillDark = SvgDefaults.FillDark;
        Stroke = SvgDefaults.Stroke;
        StrokeDark = SvgDefaults.StrokeDark;
        StrokeWidth = SvgDefaults.StrokeWidth;
        StrokeLineCap = SvgDefaults.StrokeLineCap;
        StrokeLineJoin = SvgDefaults.StrokeLineJoin;
        UnknownAttributes = new List<UnknownAttribute>();
        Transforms = new List<ISvgTransform>();

        UniqueId = SvgElementIds.NewId();
        Name = name;
    }

    public override string ToString()
    {
        // Name is null only in a default-constructed struct, where the text falls back to
        // "SvgElement".
        return $"Unknown : {(Name ?? "SvgElement")}";
    }
}
