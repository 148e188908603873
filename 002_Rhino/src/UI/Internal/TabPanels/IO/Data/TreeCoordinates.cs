/*
 * Holds the path of child indices leading from a tree root to a node; a lone -1, as in NotInTree,
 * marks a node outside the tree.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Rhino.UI.Internal.TabPanels.IO.Data;

/// <summary>
/// Represents the coordinates of a ToolbarNode in a ToolbarNode tree
/// </summary>
internal record struct TreeCoordinates(params int[] Coordinates)
{
    public static TreeCoordinates NotInTree => new(-1);

    public readonly int Count => Coordinates.Length;

    /// <summary>
    /// Any negative entry makes the coordinates invalid, so NotInTree fails while an empty array
    /// passes.
    /// </summary>
    public readonly bool IsValid()
    {
        foreach (int coord in Coordinates)
            if (coord < 0)
                return false;

        return true;
    }

    /// <summary>
    /// Joins entries with colons inside braces, so (0, 2, 1) prints as {0:2:1}.
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder("{");
        builder.Append(string.Join(":", Coordinates));
        builder.Append('}');
        return builder.ToString();
    }
}
