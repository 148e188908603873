using System;

namespace Rhino.UI.Controls
{
  partial class RhinoColorPanel
  {
    /// <summary>
    /// Largest value a colour component takes in decimal mode, where components run from 0 to 1.
    /// </summary>
    const double DefaultMaxUrnComponent = 1.0;

    /// <summary>
    /// Decimal places of the numeric boxes in decimal mode: three are shown (as FormatComponent
    /// writes them) and up to seven are kept (the width is measured for "1.2222222").
    /// </summary>
    static class UnitSystem
    {
      public const int ViewDistanceDisplayPrecision = 3;
      public const int ModelDistanceDisplayPrecision = 7;
    }
  }

  static class RhinoColorPanelNumericExtensions
  {
    /// <summary>
    /// Rounds to the nearest whole number, halves away from zero: 127.5 gives 128.
    /// </summary>
    internal static int RoundToInt(this decimal value) => (int)Math.Round(value, MidpointRounding.AwayFromZero);

    /// <summary>
    /// Width that fits a number of the given digit count (and a decimal point when asked) in the
    /// control's font, with the same 4 pixels of room CreateNumeric adds in decimal mode.
    /// </summary>
    internal static int UnitWidth(this NumericUpDownWithUnitParsing numeric, int digits, bool withDecimalPoint) =>
      (int)numeric.Font.MeasureString(new string('9', Math.Max(digits, 1)) + (withDecimalPoint ? "." : "")).Width + 4;
  }
}
