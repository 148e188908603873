/*
 * Holds an SVG scale transform, reading its one or two factors from the text inside the
 * parentheses and writing both back with invariant number formatting.
 */
using System;
using System.Globalization;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

internal struct SvgScale : ISvgTransform
{
  public readonly string Key => "scale";

  public double X { get; set; }
  public double Y { get; set; }

  public readonly string ToSvgString() => FormattableString.Invariant($"{Key}({X} {Y})");

  internal static ISvgTransform Parse(string transformValue)
  {
    string[] line = transformValue.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
    if (line.Length == 0)
      return new SvgUnknownTransform("scale", transformValue);

    double x = 0, y = 0;
    if (line.Length >= 1)
      double.TryParse(line[0], NumberStyles.Number, CultureInfo.InvariantCulture, out x);
    if (line.Length >= 2)
      double.TryParse(line[1], NumberStyles.Number, CultureInfo.InvariantCulture, out y);

    // With one value Y copies X, so "2" gives scale(2 2); an unparsable factor reads as zero.
    return new SvgScale { X = x, Y = line.Length >= 2 ? y : x };
  }
}
