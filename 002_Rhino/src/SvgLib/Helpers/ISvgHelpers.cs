/*
 * Equality and hash helpers for SVG elements, based on fill, dark fill, stroke, dark stroke and
 * stroke width. Equals compares these five values with a null-tolerant check. The GetHashCode
 * overloads hash the same five values as a tuple and then mix in up to six extra doubles, so an
 * element type can add its own numbers to the hash.
 */
namespace svglib.Helpers;

using SvgLib;
using SvgLib.Attributes;
using SvgLib.Shapes;
using System.Runtime.CompilerServices;

internal static class ISvgHelpers
{
    #region Equals

    /// <summary>
    /// Returns false at the first differing value. Any other property, such as Id, Transforms or
    /// line caps, is not compared, so elements that differ only there count as equal.
    /// </summary>
    internal static bool Equals(ISvgElement left, ISvgElement right)
    {
        if (!EqualCheck(left.Fill, right.Fill))
            return false;
        if (!EqualCheck(left.FillDark, right.FillDark))
            return false;

        if (!EqualCheck(left.Stroke, right.Stroke))
            return false;
        if (!EqualCheck(left.StrokeDark, right.StrokeDark))
            return false;
        if (!EqualCheck(left.StrokeWidth, right.StrokeWidth))
            return false;

        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveOptimization)]
    private static bool EqualCheck<TValue>(TValue left, TValue right)
    {
        if (left == null && right == null) return true;
        if (left == null) return false;
        if (right == null) return false;
        return left.Equals(right);
    }

    #endregion

    #region GetHashCode

    /// <summary>
    /// The tuple hashes null paint values without throwing, so elements with no fill set can still
    /// be hashed.
    /// </summary>
    internal static int GetHashCode(ISvgElement element) =>
        (element.Fill, element.FillDark, element.Stroke, element.StrokeDark, element.StrokeWidth).GetHashCode();

    /// <summary>
    /// Each overload starts from the five-value hash and mixes in the doubles in the order given,
    /// so passing the same numbers in a different order usually gives a different hash.
    /// </summary>
    internal static int GetHashCode(ISvgElement element, double d1) =>
        (GetHashCode(element), d1).GetHashCode();

    internal static int GetHashCode(ISvgElement element, double d1, double d2) =>
        (GetHashCode(element), d1, d2).GetHashCode();

    internal static int GetHashCode(ISvgElement element, double d1, double d2, double d3) =>
        (GetHashCode(element), d1, d2, d3).GetHashCode();

    internal static int GetHashCode(ISvgElement element, double d1, double d2, double d3, double d4) =>
        (GetHashCode(element), d1, d2, d3, d4).GetHashCode();

    internal static int GetHashCode(ISvgElement element, double d1, double d2, double d3, double d4, double d5) =>
        (GetHashCode(element), d1, d2, d3, d4, d5).GetHashCode();

    internal static int GetHashCode(ISvgElement element, double d1, double d2, double d3, double d4, double d5, double d6) =>
        (GetHashCode(element), d1, d2, d3, d4, d5, d6).GetHashCode();

    #endregion
}
