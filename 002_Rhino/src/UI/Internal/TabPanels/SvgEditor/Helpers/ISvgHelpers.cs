/*
 * Supplies shared equality and hashing for SVG elements. Equals compares UniqueId plus the fill,
 * dark fill, stroke, dark stroke and stroke width. It ignores Id, Name, line cap and join,
 * transforms and unknown attributes. The base hash covers the same paint attributes but leaves out
 * UniqueId, so it depends only on values that Equals also compares. The overloads with doubles
 * fold one to six extra numbers into a tuple with that base hash.
 */
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;

internal static class ISvgHelpers
{
    internal static bool Equals(ISvgElement left, ISvgElement right)
    {
        if(!EqualCheck(left.UniqueId, right.UniqueId)) return false;
        if(!EqualCheck(left.Fill, right.Fill)) return false;
        if(!EqualCheck(left.FillDark, right.FillDark)) return false;
        if(!EqualCheck(left.Stroke, right.Stroke)) return false;
        if(!EqualCheck(left.StrokeDark, right.StrokeDark)) return false;
        if(!EqualCheck(left.StrokeWidth, right.StrokeWidth)) return false;
        return true;
    }

    /// <summary>
    /// Two nulls count as equal. For value types the null checks never hold, and Equals(object)
    /// decides.
    /// </summary>
    private static bool EqualCheck<TValue>(TValue left, TValue right)
    {
        if(left is null && right is null) return true;
        if(left is null) return false;
        if(right is null) return false;
        if(left.Equals(right)) return true;
        return false;
    }


    internal static int GetHashCode(ISvgElement element)
    {
        // Combining the values in a tuple lets the runtime's tuple hashing mix them. The same
        // values always give the same result within one process.
        return (element.Fill, element.FillDark, element.Stroke, element.StrokeDark, element.StrokeWidth).GetHashCode();
    }
    internal static int GetHashCode(ISvgElement element, double d1)
    {
        return (GetHashCode(element), d1).GetHashCode();
    }
    internal static int GetHashCode(ISvgElement element, double d1, double d2)
    {
        return (GetHashCode(element), d1, d2).GetHashCode();
    }
    internal static int GetHashCode(ISvgElement element, double d1, double d2, double d3)
    {
        return (GetHashCode(element), d1, d2, d3).GetHashCode();
    }
    internal static int GetHashCode(ISvgElement element, double d1, double d2, double d3, double d4)
    {
        return (GetHashCode(element), d1, d2, d3, d4).GetHashCode();
    }
    internal static int GetHashCode(ISvgElement element, double d1, double d2, double d3, double d4, double d5)
    {
        return (GetHashCode(element), d1, d2, d3, d4, d5).GetHashCode();
    }
    internal static int GetHashCode(ISvgElement element, double d1, double d2, double d3, double d4, double d5, double d6)
    {
        return (GetHashCode(element), d1, d2, d3, d4, d5, d6).GetHashCode();
    }
}
