/*
 * Produces copies of toolbar nodes and icons by delegating to each object's own ReturnCopy and
 * casting the result to the requested type.
 */
using System.Collections.Generic;
using Rhino.Toolbars.IO.Structures;

#nullable enable
namespace Rhino.Toolbars.IO.Helpers;

internal static class Copier
{
	/// <summary>
	/// Icon types other than SvgIcon and BitmapIcon, null included, yield a new EmptyIcon.
	/// </summary>
	public static IMacroIcon ReturnCopy(IMacroIcon icon, bool recursive = true)
	{
		return icon switch
		{
			SvgIcon svg => (SvgIcon) svg.ReturnCopy(recursive),
			BitmapIcon bmp => (BitmapIcon) bmp.ReturnCopy(recursive),
			_ => new EmptyIcon()
		};
	}
	

	public static TNode? ReturnCopy<TNode>(IToolbarNode? node, bool recursive = true) where TNode : IToolbarNode
	{
		// The cast throws if the copy is not a TNode; TryReturnCopy reports that case with false
		// instead.
		return (TNode?) node?.ReturnCopy(recursive);
	}


	public static bool TryReturnCopy<TNode>(IToolbarNode? node, bool recursive, out TNode? copy) where TNode : IToolbarNode
	{
		copy = default;

		if (node is null)
			return false;

		var conv = node.ReturnCopy(recursive);

		if (conv is not TNode typedNode)
			return false;

		copy = typedNode;

		return copy is not null;
	}



	public static List<TData> CopyMany<TData>(IEnumerable<TData> items, bool recursive) where TData : IToolbarNode
	{
		var copies = new List<TData>();

		foreach (var item in items)
		{
			// Each item is copied with the same recursive flag, and a copy of the wrong type
			// throws here.
			copies.Add((TData) (object) item.ReturnCopy(recursive));
		}

		return copies;
	}
}
