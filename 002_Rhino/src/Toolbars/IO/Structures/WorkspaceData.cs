/*
 * Models a workspace as the root of the toolbar node tree: four dock sides built in the
 * constructor plus a map of floating containers keyed by Id. Parent always reads as a new
 * NonExistantNode and ignores assignment, which is what stops upward walks such as TryGetParent at
 * the workspace. ReturnCopy builds a new workspace and reparents every copied side and floating
 * container to it.
 */
using System;
using System.Collections.Generic;

using Rhino.Toolbars.IO.Helpers;

namespace Rhino.Toolbars.IO.Structures;

#nullable enable

/// <summary>
/// Contains the attributes a Rhino workspace has.
/// No actual toolbar collections are present.
/// </summary>
internal sealed class WorkspaceData : IToolbarNode

{
	public Guid Id { get; } = Guid.NewGuid();

	public Version Version {get;} = new Version(6, 0, 0);
	public IToolbarNode Parent 
	{
		get => new NonExistantNode();
		set {}
	}

	public VerticalContainerData? Left { get; set; }
	public VerticalContainerData? Right { get; set; }

	public HorizontalContainerData? Top { get; set; }
	public HorizontalContainerData? Bottom { get; set; }

	public LocaleText Name { get; set; } = LocaleText.Default;



	private Dictionary<Guid,UnOrientatedContainerData> FloatingData { get; } = new ();
	public IReadOnlyDictionary<Guid, UnOrientatedContainerData> Floating => FloatingData;

	public string FilePath {get;set;} = string.Empty;
	
	private Dictionary<string,string> InternalSettings {get;set;} = new Dictionary<string,string>();
	public IReadOnlyDictionary<string,string>  Settings => InternalSettings;


	public IReadOnlyCollection<IToolbarNode> Children
	{
		get
		{
			// Sides come first in Left, Top, Right, Bottom order, then floating containers; a side
			// set to null appears as a null entry.
			var list = new List<IToolbarNode>() {Left!, Top!, Right!, Bottom!};
			list.AddRange(Floating.Values);
			return list;
		}
	}


	public WorkspaceData()
	{
		// Replaces the Guid from the property initializer, so each instance ends up with one fresh
		// Id.
		Id = Guid.NewGuid();

		Left = new VerticalContainerData(this, RhinoWorkspacePosition.Left)
		{
			Name = "Left"
		};

		Top = new HorizontalContainerData(this, RhinoWorkspacePosition.Top)
		{
			Name = "Top"
		};

		Right = new VerticalContainerData(this, RhinoWorkspacePosition.Right)
		{
			Name = "Right"
		};

		Bottom = new HorizontalContainerData(this, RhinoWorkspacePosition.Bottom)
		{
			Name = "Bottom"
		};
	}


	public bool TryAddFloatingContainer(UnOrientatedContainerData containerData)
	{
		// A duplicate Id is rejected and the existing entry is left unchanged.
		if (FloatingData.ContainsKey(containerData.Id))
			return false;

		FloatingData.Add(containerData.Id, containerData);
		containerData.Parent = this;

		return true;
	}


	public IToolbarNode ReturnCopy(bool recursive)
	{
		// The copy gets its own new Id, while Name, FilePath and settings keep their defaults.
		var ws = new WorkspaceData();
		// Without recursion, each side is a fresh empty container named after its position, and
		// floating containers are not copied.
		ws.Left = recursive
				? (VerticalContainerData?) Left!.ReturnCopy(recursive)
				: new VerticalContainerData(ws, RhinoWorkspacePosition.Left) { Name = "Left" };

			
		ws.Top = recursive
				? (HorizontalContainerData?) Top!.ReturnCopy(recursive)
				: new HorizontalContainerData(ws, RhinoWorkspacePosition.Top) { Name = "Top" };

			
		ws.Right = recursive
				? (VerticalContainerData?) Right!.ReturnCopy(recursive)
				: new VerticalContainerData(ws, RhinoWorkspacePosition.Right) { Name = "Right" };

			
		ws.Bottom = recursive
				? (HorizontalContainerData?) Bottom!.ReturnCopy(recursive)
				: new HorizontalContainerData(ws, RhinoWorkspacePosition.Bottom) { Name = "Bottom" };


		if (recursive)
		{
			var containers = Copier.CopyMany<UnOrientatedContainerData>(FloatingData.Values, recursive);

			foreach (var container in containers)
			{
				ws.FloatingData.Add(container.Id, container);
			}
		}

		// Points every side and floating container at the new workspace, replacing whatever parent
		// its copy carried.
		foreach (var child in ws.Children)
			child.Parent = ws;

		return ws;
	}

	public override string ToString()
	{
		return $"Workspace {Name} : {Children.Count}";
	}
}
