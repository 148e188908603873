using System;
using Rhino.Toolbars.IO.Structures;

#nullable enable
namespace Rhino.Toolbars.IO.Helpers;

internal static class AddRemoveHelper
{
	/// <summary>
	/// Refuses null nodes, empty Ids, a parent that is the child, and a child whose Id is already
	/// somewhere in the parent's tree.
	/// </summary>
	public static bool TryAddValidation(IToolbarNode? newChild, IToolbarNode? parent)
	{
		// null or empty
		if (newChild is null)
			return false;

		if (parent is null)
			return false;

		// child is new
		if (newChild.Id == Guid.Empty)
			return false;

		// parent is existing
		if (parent.Id == Guid.Empty)
			return false;

		// parent is not the same  as child
		if (parent.Id == newChild.Id)
			return false;

		if (newChild == parent)
			return false;

		// child is not in parents tree already
		if (ChildIsInParentTreeAlready(newChild,parent))
			return false;

		return true;
	}

	private static bool ChildIsInParentTreeAlready(IToolbarNode newChild, IToolbarNode parent)
	{
		// A parent with no reachable root is treated as if the child were already present, so the
		// add is refused.
		if (!TryGetRoot(parent, out var root))
			return true;

		if (IdExistsInTree(root, newChild.Id))
			return true;

		return false;
	}

	/// <summary>
	/// Walks up Parent links until a parent is a NonExistantNode, and that node is the root.
	/// </summary>
	private static bool TryGetRoot(IToolbarNode? parent, out IToolbarNode root)
	{
		if (parent is null or NonExistantNode)
		{
			root = new NonExistantNode();
			return false;
		}

		if (parent.Parent is NonExistantNode)
		{
			root = parent;
			return true;
		}

		return TryGetRoot(parent.Parent, out root);
	}

	private static bool IdExistsInTree(IToolbarNode node, Guid id)
	{
		// id of parent matches parent
		if (node.Id == id)
			return true;

		// go through each child
		foreach (var child in node.Children)
		{
			// check if child is new child
			if (IdExistsInTree(child, id))
				return true;
		}

		return false;
	}

}
