/*
 * Recall entry for a toolbar node that has not changed, keeping just its Id and parent link, not
 * the node itself.
 */
using Rhino.Toolbars.IO.Structures;
using System.Collections.Generic;
using System;

#nullable enable
namespace Rhino.Toolbars.IO.Structures.Recall;

internal class UnchangedNode : IRecallNode
{
	public UnchangedNode(IToolbarNode node, IRecallNode parent)
	{
		Id = node.Id;
		Parent = parent;
		Children = new();
	}


	public Guid Id { get; }
	public IRecallNode? Parent { get; }
	public List<IRecallNode> Children { get; }
}
