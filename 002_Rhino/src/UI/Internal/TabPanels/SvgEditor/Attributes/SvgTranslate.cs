using System;
using System.Globalization;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

internal struct SvgTranslate : ISvgTransform
{
  public readonly string Key => "translate";

  public double X { get; set; }
  public double Y { get; set; }

  internal static ISvgTransform Parse(string transformValue)
  {
    // Spaces and commas both separate values; text with no values is kept as an unknown
    // transform, so it can be written back unchanged.
    string[] line = transformValue.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
    if (line.Length == 0)
      return new SvgUnknownTransform("translate", transformValue);

    double x = 0, y = 0;
    if (line.Length >= 1)
      double.TryParse(line[0], NumberStyles.Number, CultureInfo.InvariantCulture, out x);
    if (line.Length >= 2)
      double.TryParse(line[1], NumberStyles.Number, CultureInfo.InvariantCulture, out y);

    return new SvgTranslate { X = x, Y = y };
  }

  public readonly string ToSvgString() => FormattableString.Invariant($"{Key}({X} {Y})");
}
