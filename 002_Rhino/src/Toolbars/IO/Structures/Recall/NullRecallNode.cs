/*
 * Placeholder recall entry for an absent toolbar node, with an empty Id and no children, still
 * linked to its parent.
 */
using System;
using System.Collections.Generic;
using Rhino.Toolbars.IO.Structures;

#nullable enable
namespace Rhino.Toolbars.IO.Structures.Recall;

internal class NullRecallNode : IRecallNode
{
	public NullRecallNode(IRecallNode? node = null)
	{
		Children = new();
		Parent = node;
	}

	public Guid Id => Guid.Empty;
	public IRecallNode? Parent { get; }
	public List<IRecallNode> Children { get; }
}
