/*
 * Snapshots a workspace as a two-level recall tree: a root for the workspace and one child per
 * dock side and floating container, each recording only its Id. PushChanged then swaps the
 * matching entry for a ChangedNode that holds the changed toolbar node.
 */
using System;

#nullable enable
namespace Rhino.Toolbars.IO.Structures.Recall;

internal record RecallRecord	
{
	public IRecallNode Workspace { get; set; }
    
	private RecallRecord(WorkspaceData data)
	{
		Workspace = Replicate(data, null);
	}

	/// <summary>
	/// Creates a new recall record from an existing system.
	/// </summary>
	public static RecallRecord CreateTree(WorkspaceData? data)
	{
		// A null workspace still yields a record, whose root is a NullRecallNode.
		var record = new RecallRecord(data!);

		if (data is null)
			return record;
		
		record.Workspace.Children.Add(Replicate(data.Left, record.Workspace));
		record.Workspace.Children.Add(Replicate(data.Top, record.Workspace));
		record.Workspace.Children.Add(Replicate(data.Right, record.Workspace));
		record.Workspace.Children.Add(Replicate(data.Bottom, record.Workspace));
		
		// Floating containers follow the four sides in dictionary enumeration order.
		foreach (var (id, floater) in data.Floating)
			record.Workspace.Children.Add(Replicate(floater, record.Workspace));	

		return record;
	}


	public bool PushChanged(IToolbarNode changedNode) => PushChanged(changedNode, Workspace);
	private bool PushChanged(IToolbarNode? changedNode, IRecallNode? recallNode)
	{
		if (changedNode is null)
			return false;

		if (recallNode is null)
			return false;

		// Matching is by Id, depth first; the root has no parent and so cannot be replaced.
		if (changedNode.Id == recallNode.Id)
		{
			if (recallNode.Parent is not null)
			{
				// find index
				var i = recallNode.Parent.Children.IndexOf(recallNode);

				// replace
				if (i < 0)
					return false;

				recallNode.Parent.Children.RemoveAt(i);
				
				// The replacement starts with no children and keeps the original index, so sibling
				// order is unchanged.
				var newNode = new ChangedNode(changedNode, recallNode.Parent);
				recallNode.Parent.Children.Insert(i, newNode);

				return true;
			}

			return false;
		}
		else
		{
			foreach (var subNode in recallNode.Children)
			{
				if (PushChanged(changedNode, subNode))
					return true;
			}

			return false;
		}
	}

	
	private static IRecallNode Replicate(IToolbarNode? node, IRecallNode? parent)
	{
		if (node is null)
			return new NullRecallNode(parent);

		return new UnchangedNode(node, parent!);
	}
}
