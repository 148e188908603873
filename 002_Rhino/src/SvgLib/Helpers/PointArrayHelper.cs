/*
 * Compares two point lists element by element. Two null lists count as equal, and a single null
 * list makes them unequal.
 */
using SvgLib;

namespace svglib.Helpers;

using System.Collections.Generic;

internal static class PointArrayHelper
{
    internal static bool Equals(List<SPoint>? left, List<SPoint>? right)
    {
        if (left == null && right == null) return true;
        if (left == null) return false;
        if (right == null) return false;
        // Lists of different lengths are unequal. Otherwise pairs are compared in index order with
        // the record's exact Equals(SPoint), not the tolerance overloads, and the first mismatch
        // ends the loop.
        if (left.Count != right.Count) return false;
        for (int i = 0; i < left.Count; i++)
        {
            if (!left[i].Equals(right[i])) return false;
        }
        return true;
    }
}
