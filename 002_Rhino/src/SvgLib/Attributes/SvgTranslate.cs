/*
 * Holds a translate transform's X and Y offsets, parsed from and written back to SVG transform
 * text. Parse splits on spaces and commas and reads two numbers with the invariant culture. If no
 * tokens are left it returns an unknown transform.
 */
using System;
using System.Globalization;

namespace svglib.Attributes;

internal struct SvgTranslate : ISvgTransform
{
    public readonly string Key => "translate";

    public double X { get; set; }
    public double Y { get; set; }

    internal static ISvgTransform Parse(string transformValue)
    {
        string[] line = transformValue.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        if (line.Length == 0)
            return new SvgUnknownTransform("translate", transformValue);

        // Unlike scale, a missing Y stays 0 rather than copying X, so "10" gives translate(10 0);
        // unparsable tokens also become 0.
        double x = 0, y = 0;
        if (line.Length >= 1)
            double.TryParse(line[0], NumberStyles.Number, CultureInfo.InvariantCulture, out x);
        if (line.Length >= 2)
            double.TryParse(line[1], NumberStyles.Number, CultureInfo.InvariantCulture, out y);

        return new SvgTranslate { X = x, Y = y };
    }

    public readonly string ToSvgString() => FormattableString.Invariant($"{Key}({X} {Y})");
}
