/*
 * Matrix transform entry whose SVG text is its key followed by empty parentheses.
 */
using System;

namespace svglib.Attributes;

internal struct SvgMatrix : ISvgTransform
{
    public readonly string Key => "matrix";

    public string ToSvgString() => FormattableString.Invariant($"{Key}()");
}
