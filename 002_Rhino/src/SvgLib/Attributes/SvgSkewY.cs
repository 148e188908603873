/*
 * Holds a skewY angle, parsed from and written back to SVG transform text. An empty argument list
 * falls back to an unknown transform.
 */
using System;
using System.Globalization;

namespace svglib.Attributes;

internal struct SvgSkewY : ISvgTransform
{
    public readonly string Key => "skewY";

    public double Angle { get; set; }
    public readonly string ToSvgString() => FormattableString.Invariant($"{Key}({Angle})");

    internal static ISvgTransform Parse(string transformValue)
    {
        string[] line = transformValue.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        if (line.Length == 0)
            return new SvgUnknownTransform("skewY", transformValue);

        // A token that fails to parse leaves 0, and tokens after the first are ignored, so "30 5"
        // gives skewY(30).
        double angle = 0;
        if (line.Length >= 1)
            double.TryParse(line[0], NumberStyles.Number, CultureInfo.InvariantCulture, out angle);

        return new SvgSkewY { Angle = angle };
    }
}
