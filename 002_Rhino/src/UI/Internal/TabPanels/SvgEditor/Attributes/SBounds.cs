using System;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

/// <summary>
/// A rectangle as an SVG viewBox holds it: "x y width height".
/// </summary>
internal record struct SBounds(NumericValue X, NumericValue Y, NumericValue Width, NumericValue Height)
{
  /// <summary>
  /// Reads "x y width height", separated by spaces and/or commas. Anything else throws a
  /// <see cref="FormatException"/>, so the reader that asked for it fails.
  /// </summary>
  public static SBounds Parse(string text)
  {
    var parts = (text ?? string.Empty).Split(new[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length != 4)
      throw new FormatException($"viewBox needs four numbers: \"{text}\"");
    var values = new NumericValue[4];
    for (int i = 0; i < 4; i++)
    {
      if (!NumericValue.TryParse(parts[i], out values[i]))
        throw new FormatException($"viewBox value is not a number: \"{parts[i]}\"");
    }
    return new SBounds(values[0], values[1], values[2], values[3]);
  }
}
