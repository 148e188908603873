/*
 * Stores a percentage as a BandFillOption, so one value can hold either a number of percent or a
 * named fill option. The int constructor clamps out-of-range input to the Fill or None options.
 * The float and double conversions read the stored enum's integer back out. Equality, hashing and
 * ToString all use that one stored value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Collections;

/// <summary>
/// Value in percent (only nonnegative integers).
/// </summary>
readonly struct Percent : IEquatable<Percent>
{
  readonly BandFillOption value;

  BandFillOption Value => value;

  public Percent(int valueAsPercent)
  {
    // Example: 150 stores Fill, -5 stores None, and 42 stores (BandFillOption)42.
    this.value =
      valueAsPercent > 100 ? BandFillOption.Fill :
      valueAsPercent < 0 ? BandFillOption.None :
        (BandFillOption)valueAsPercent;
  }

  public Percent(BandFillOption fillOption)
  {
    int intFillOption = (int)fillOption;
    this.value =
      intFillOption > 100 ? (intFillOption == 200 ? fillOption : BandFillOption.Fill) :
      intFillOption < 0 ? BandFillOption.None : BandFillOption.DivideEvenly;
  }

  #region Conversions

  public static implicit operator float(Percent p) => (int)p.Value;
  public static implicit operator double(Percent p) => (int)p.Value;
  /// <summary>
  /// Fractions truncate toward zero before clamping, so 42.9 becomes 42 and -0.5 becomes 0.
  /// </summary>
  public static implicit operator Percent(float f) => new((int)f);
  public static implicit operator Percent(double d) => new((int)d);

  public override string ToString()
  {
    // Prints the enum's integer, so 42 becomes "42 %".
    return $"{(int)this.value:0} %";
  }
  #endregion Conversions

  #region Equality
  private bool PrintMembers(System.Text.StringBuilder builder) => false;

  public static bool operator !=(Percent left, Percent right) => !(left == right);
  public static bool operator ==(Percent left, Percent right) => left.Equals(right);
  /// <summary>
  /// Hash and equality both use the stored enum, so equal percents hash alike.
  /// </summary>
  public override int GetHashCode() => EqualityComparer<BandFillOption>.Default.GetHashCode(this.value);
  public override bool Equals(object obj) => obj is Percent percent && this.Equals(percent);
  public bool Equals(Percent other) => EqualityComparer<BandFillOption>.Default.Equals(value, other.value);
  #endregion Equality
}
