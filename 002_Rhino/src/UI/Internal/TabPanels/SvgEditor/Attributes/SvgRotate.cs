/*
 * Holds an SVG rotate transform, an angle with an optional centre, read from the text inside the
 * parentheses and written back with invariant number formatting.
 */
using System;
using System.Globalization;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

internal struct SvgRotate : ISvgTransform
{
  public readonly string Key => "rotate";

  public double Angle { get; set; }
  public double X { get; set; }
  public double Y { get; set; }
  /// <summary>
  /// Always writes all three values, so a plain "rotate(30)" comes back as "rotate(30, 0, 0)".
  /// </summary>
  public readonly string ToSvgString() => FormattableString.Invariant($"{Key}({Angle}, {X}, {Y})");

  internal static ISvgTransform Parse(string transformValue)
  {
    string[] line = transformValue.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
    if (line.Length == 0)
      return new SvgUnknownTransform("rotate", transformValue);

    // A value that is missing or does not parse stays zero, so "30" rotates 30 degrees about (0,
    // 0).
    double angle = 0, x = 0, y = 0;
    if (line.Length >= 1)
      double.TryParse(line[0], NumberStyles.Number, CultureInfo.InvariantCulture, out angle);
    if (line.Length >= 2)
      double.TryParse(line[1], NumberStyles.Number, CultureInfo.InvariantCulture, out x);
    if (line.Length >= 3)
      double.TryParse(line[2], NumberStyles.Number, CultureInfo.InvariantCulture, out y);

    return new SvgRotate { Angle = angle, X = x, Y = y };
  }
}
