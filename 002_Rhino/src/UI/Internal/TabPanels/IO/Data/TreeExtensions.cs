using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Data;

/// <summary>
/// Extend Tree behaviours to enable indexing and modification of ToolbarNodes
/// </summary>
internal static class TreeExtensions
{
    /// <summary>
    /// Returns the child-index path from root to the node, matched by id. The root itself gives an
    /// empty path; a missing node gives NotInTree.
    /// </summary>
    public static TreeCoordinates GetCoordinates(this IToolbarNode root, IToolbarNode node)
    {
        if (root == null || node == null)
            return TreeCoordinates.NotInTree;

        return GetCoords(root, node);
    }

    private static TreeCoordinates GetCoords(IToolbarNode root, IToolbarNode node, params int[] currentCoords)
    {
        // Nodes with an empty id are never matched, so they cannot be located.
        if (root.Id == node.Id && root.Id != Guid.Empty)
            return new TreeCoordinates(currentCoords);

        for (int i = 0; i < root.Children.Count; i++)
        {
            // Each level copies the path plus the index. For example, the second child of the
            // first child gives {0:1}.
            var childCoords = GetCoords(root.Children[i], node, currentCoords.Append(i).ToArray());
            if (childCoords.IsValid())
                return childCoords;
        }

        return TreeCoordinates.NotInTree;
    }

    /// <summary>
    /// The first coordinate indexes root's children and the rest recurse into that child. An empty
    /// path is rejected, so the root can never be removed.
    /// </summary>
    public static bool TryRemoveAt(this IToolbarNode root, TreeCoordinates coords)
    {
        if (root == null || !coords.IsValid())
            return false;

        if (coords.Count <= 0)
            return false;

        int index = coords.Coordinates[0]; // Index to remove from the immediate children

        // Out of range
        if (root.Children.Count <= index)
            return false;

        IToolbarNode child = root.Children[index];

        // We're at the right place! We can remove
        if (coords.Count == 1)
            return root.TryRemove(child);

        // Otherwise, we keep going down the rabbit hole
        TreeCoordinates newCoords = new TreeCoordinates(coords.Coordinates.Skip(1).ToArray());
        return TryRemoveAt(child, newCoords);
    }

    public static bool TryInsertAt(this IToolbarNode root, IToolbarNode node, TreeCoordinates coords)
    {
        if (root == null || node == null || !coords.IsValid())
            return false;

        if (coords.Count <= 0)
            return false;

        int index = coords.Coordinates[0]; // Index within the immediate children

        // At the last level the index is clamped into 0..Count, so an index past the end appends.
        // Intermediate indices must exist.
        if (coords.Count == 1)
        {
            if (index >= root.Children.Count) index = root.Children.Count;
            if (index < 0) index = 0;

            return root.TryInsertAt(node, index);
        }

        // Out of range
        if (root.Children.Count <= index)
            return false;
        
        // Go down the rabbit hole
        IToolbarNode child = root.Children[index];
        TreeCoordinates newCoords = new TreeCoordinates(coords.Coordinates.Skip(1).ToArray());
        return child.TryInsertAt(node, newCoords);
    }
}
