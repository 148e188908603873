/*
 * Compares two lists position by position with each element's Equals. It returns true when both
 * lists are null, or when their lengths match and every pair is equal. Two nulls at the same
 * position count as equal.
 */
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;

internal static class ArrayHelper
{
    internal static bool Compare<TThing>(List<TThing> left, List<TThing> right)
    {
        if(left is null && right is null) return true;
        if(left is null) return false;
        if(right is null) return false;
        if(left.Count != right.Count) return false;
        for(int i = 0; i < left.Count; i++)
        {
            TThing leftReference = left[i];
            TThing rightReference = right[i];
            if(leftReference is null && rightReference is null) continue;
            if(leftReference is null) return false;
            if(rightReference is null) return false;
            if(!leftReference.Equals(right[i])) return false;
        }
        return true;
    }
}
