/*
 * Recall-tree entry that keeps the changed toolbar node itself, whereas UnchangedNode keeps only
 * the Id.
 */
using Rhino.Toolbars.IO.Structures;
using System.Collections.Generic;
using System;

#nullable enable
namespace Rhino.Toolbars.IO.Structures.Recall;

internal class ChangedNode : IRecallNode
{
	public ChangedNode(IToolbarNode node, IRecallNode parent)
	{
		Node = node;
		Parent = parent;
		Children = new List<IRecallNode>();
	}

	/// <summary>
	/// Reads as an empty Guid when no node is held.
	/// </summary>
	public Guid Id => Node?.Id ?? Guid.Empty;
	public IRecallNode? Parent { get; }
	public List<IRecallNode> Children { get; }



	private IToolbarNode? Node { get; }

	/// <summary>
	/// Hands out a non-recursive copy so the stored node is not exposed; returns false when no node
	/// is held.
	/// </summary>
	public bool TryGetCopyOfNode(out IToolbarNode copy)
	{
		copy = Node?.ReturnCopy(false) ?? new NonExistantNode();
		return copy is not NonExistantNode;
	}
}
