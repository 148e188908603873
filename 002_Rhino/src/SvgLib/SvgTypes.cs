/*
 * Two-dimensional point with double coordinates that compares against Eto and System.Drawing float
 * points within a tolerance. It also provides an IEqualityComparer that applies a tolerance
 * between two SPoints. The record's own Equals and hash stay exact; only the overloads and the
 * comparer use tolerances.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;

namespace SvgLib;

internal record struct SPoint(double X = 0, double Y = 0)
    : IEquatable<PointF>, IEquatable<System.Drawing.PointF>
{
    public double X { readonly get; set; } = X;

    public double Y { readonly get; set; } = Y;

    /// <summary>
    /// Static and mutable. The one-argument PointF overloads read it at call time, so changing it
    /// affects every such comparison.
    /// </summary>
    internal static double Tolerance = 0.1;

    /// <summary>
    /// A point with both coordinates set to <see cref="double.NaN"/>.
    /// </summary>
    public static SPoint Empty => new(Double.NaN, Double.NaN);

    /// <summary>
    /// Narrows to float, so precision beyond float is lost.
    /// </summary>
    public PointF ToPointF() => new((float)X, (float)Y);

    public readonly bool Equals(System.Drawing.PointF other) =>
        Math.Abs(X - other.X) < Tolerance && Math.Abs(Y - other.Y) < Tolerance;

    public readonly bool Equals(PointF other) =>
        Math.Abs(X - other.X) < Tolerance && Math.Abs(Y - other.Y) < Tolerance;

    public readonly bool Equals(System.Drawing.PointF other, double tolerance) =>
        Math.Abs(X - other.X) < tolerance && Math.Abs(Y - other.Y) < tolerance;

    public readonly bool Equals(PointF other, double tolerance) =>
        Math.Abs(X - other.X) < tolerance && Math.Abs(Y - other.Y) < tolerance;

    /// <summary>
    /// The strict &lt; makes a difference equal to the tolerance fail, and NaN coordinates such as
    /// Empty's never match anything, not even Empty.
    /// </summary>
    public readonly bool Equals(SPoint other, double tolerance) =>
        Math.Abs(X - other.X) < tolerance && Math.Abs(Y - other.Y) < tolerance;
}

internal class SPointComparer : IEqualityComparer<SPoint>
{
    /// <summary>
    /// Stored as float and widened to double for the comparisons below.
    /// </summary>
    private float Tolerance { get; }

    internal SPointComparer(float tolerance = 0.1f) => Tolerance = tolerance;
    
    /// <summary>
    /// Uses &gt; against the tolerance, so a difference exactly equal to it passes here but fails
    /// the strict &lt; in SPoint.Equals.
    /// </summary>
    public bool Equals(SPoint one, SPoint two)
    {
        var diffX = one.X - two.X;
        var diffY = one.Y - two.Y;

        if (Math.Abs(diffX) > Tolerance) return false;
        if (Math.Abs(diffY) > Tolerance) return false;
        return true;
    }

    public int GetHashCode(SPoint point) => point.GetHashCode();
}
