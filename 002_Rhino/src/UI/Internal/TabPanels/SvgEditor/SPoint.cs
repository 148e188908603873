using System;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

/// <summary>
/// A point in document units. Comparing two SPoints without a tolerance uses exact equality.
/// </summary>
internal record struct SPoint(double X = 0, double Y = 0)
{
  /// <summary>
  /// A point with both coordinates set to <see cref="double.NaN"/>, used for "no point yet".
  /// </summary>
  public static SPoint Empty => new(double.NaN, double.NaN);

  public static SPoint Origin => new(0, 0);

  public readonly PointF ToPointF() => new((float)X, (float)Y);

  public static implicit operator PointF(SPoint point) => point.ToPointF();
  public static implicit operator SPoint(PointF point) => new(point.X, point.Y);

  public static SPoint operator +(SPoint left, SPoint right) => new(left.X + right.X, left.Y + right.Y);
  public static SPoint operator -(SPoint left, SPoint right) => new(left.X - right.X, left.Y - right.Y);
  public static SPoint operator *(SPoint point, double factor) => new(point.X * factor, point.Y * factor);
  public static SPoint operator /(SPoint point, double divisor) => new(point.X / divisor, point.Y / divisor);

  /// <summary>
  /// Uses a strict less-than on each axis.
  /// </summary>
  public readonly bool Equals(SPoint other, double tolerance) =>
    Math.Abs(X - other.X) < tolerance && Math.Abs(Y - other.Y) < tolerance;
}
