using System;
using System.Globalization;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

/// <summary>
/// A number with its SVG unit (https://www.w3.org/TR/SVG11/types.html#DataTypeLength), e.g.
/// "1.5pt" or "50%". Arithmetic and conversion to double use the number alone; the unit is kept
/// from the left operand.
/// </summary>
internal readonly record struct NumericValue(double Value, NumberUnit Unit) : IFormattable
{
  /// <summary>
  /// What a value that does not parse reads as: zero, without a unit.
  /// </summary>
  public static NumericValue None => new(0, NumberUnit.None);

  /// <summary>
  /// Unit suffixes as written in SVG. None writes no suffix.
  /// </summary>
  static readonly (NumberUnit Unit, string Suffix)[] Suffixes =
  {
    (NumberUnit.Percent, "%"),
    (NumberUnit.Pixels, "px"),
    (NumberUnit.Em, "em"),
    (NumberUnit.Ex, "ex"),
    (NumberUnit.Centimeters, "cm"),
    (NumberUnit.Milimeters, "mm"),
    (NumberUnit.Inches, "in"),
    (NumberUnit.Points, "pt"),
    (NumberUnit.Picas, "pc"),
  };

  /// <summary>
  /// Reads a number with an optional unit suffix, in the invariant culture. Surrounding spaces are
  /// ignored; an unknown suffix or a missing number fails.
  /// </summary>
  public static bool TryParse(string text, out NumericValue value)
  {
    value = None;
    if (string.IsNullOrWhiteSpace(text))
      return false;
    var s = text.Trim();
    var unit = NumberUnit.None;
    foreach (var (u, suffix) in Suffixes)
    {
      if (s.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
      {
        unit = u;
        s = s.Substring(0, s.Length - suffix.Length).TrimEnd();
        break;
      }
    }
    if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
      return false;
    value = new NumericValue(number, unit);
    return true;
  }

  /// <summary>
  /// Conversions to and from plain numbers drop or leave out the unit: a number becomes a
  /// unitless value.
  /// </summary>
  public static implicit operator double(NumericValue value) => value.Value;
  public static implicit operator float(NumericValue value) => (float)value.Value;
  public static implicit operator NumericValue(double value) => new(value, NumberUnit.None);

  /// <summary>
  /// Arithmetic with a plain number keeps the unit, so scaling "1pt" by 2 gives "2pt".
  /// </summary>
  public static NumericValue operator +(NumericValue left, double right) => left with { Value = left.Value + right };
  public static NumericValue operator -(NumericValue left, double right) => left with { Value = left.Value - right };
  public static NumericValue operator *(NumericValue left, double right) => left with { Value = left.Value * right };
  public static NumericValue operator *(NumericValue left, NumericValue right) => left with { Value = left.Value * right.Value };
  public static NumericValue operator /(NumericValue left, NumericValue right) => left with { Value = left.Value / right.Value };
  public static bool operator <(NumericValue left, double right) => left.Value < right;
  public static bool operator >(NumericValue left, double right) => left.Value > right;

  /// <summary>
  /// The length in points (1/72 in), with 96 pixels to the inch as in CSS. A bare number is a
  /// user unit, drawn as one point; em and ex take a 12 pt font. A percentage is taken of
  /// <paramref name="scale"/>.
  /// </summary>
  public double GetValueInPoints(double scale = 1)
  {
    return Unit switch
    {
      NumberUnit.Percent => Value / 100 * scale,
      NumberUnit.Pixels => Value * 72 / 96,
      NumberUnit.Em => Value * 12,
      NumberUnit.Ex => Value * 6,
      NumberUnit.Centimeters => Value * 72 / 2.54,
      NumberUnit.Milimeters => Value * 72 / 25.4,
      NumberUnit.Inches => Value * 72,
      NumberUnit.Picas => Value * 12,
      _ => Value,
    };
  }

  public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

  public string ToString(IFormatProvider provider) => ToString(null, provider);

  /// <summary>
  /// The number followed by its unit suffix, e.g. "1pt" or "50%"; a bare number has none.
  /// </summary>
  public string ToString(string format, IFormatProvider formatProvider)
  {
    var unit = Unit;
    var suffix = Suffixes.FirstOrDefault(s => s.Unit == unit).Suffix ?? string.Empty;
    return Value.ToString(format, formatProvider) + suffix;
  }
}
