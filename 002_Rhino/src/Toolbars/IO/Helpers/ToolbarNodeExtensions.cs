/*
 * Walks up the Parent chain, starting with the node itself, to the first node of type TValue. The
 * walk ends without a match once a node's Parent is a NonExistantNode.
 */
using Rhino.Toolbars.IO.Structures;

#nullable enable
namespace Rhino.Toolbars.IO.Helpers;

internal static class ToolbarNodeExtensions
{
	public static bool TryGetParent<TValue>(this IToolbarNode? node, out TValue? parent) where TValue : IToolbarNode
	{
		parent = default;

		if (node is null)
			return false;

		if (node is TValue t)
		{
			parent = t;
			return true;
		}

		if (node.Parent is NonExistantNode)
			return false;

		return TryGetParent(node.Parent, out parent);
	}
}
