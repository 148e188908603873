/*
 * Compares two point lists by value: both null counts as equal, one null or different lengths as
 * unequal, and otherwise every pair at the same index must match.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;

internal static class PointArrayHelper
{
    internal static bool Equals(List<SPoint>? left, List<SPoint>? right)
    {
        if (left == null && right == null)
            return true;

        if (left == null) return false;
        if (right == null) return false;
        if (left.Count != right.Count) return false;

        for (var i = 0; i < left.Count; i++)
        {
            if (!left[i].Equals(right[i]))
                return false;
        }
        return true;
    }
}
