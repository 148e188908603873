/*
 * A left or right dock side that holds band rows with percentage shares. TryAdd validates the
 * index, stores the row, and only then makes this container the row's parent. ReturnCopy keeps Id
 * and Position but leaves Parent as NonExistantNode for the caller to set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Helpers;


#nullable enable
namespace Rhino.Toolbars.IO.Structures;



internal sealed class VerticalContainerData : IOrientatedContainerData
{
	/// <summary>
	/// New containers get a fresh Guid; the private constructor reuses an existing one for copies.
	/// </summary>
	public VerticalContainerData(WorkspaceData parent, RhinoWorkspacePosition position) : this(Guid.NewGuid(), position)
	{
		Parent = parent;
	}

	public bool AutoHide {get; set;} = false;
	public int Width {get; set;} = 0;

	public LocaleText Name {get; set;} = LocaleText.Default;

	public IToolbarNode Parent {get; set;} = new NonExistantNode();
	public PercentageContainer<BandRow> Bands {get;} = new PercentageContainer<BandRow>();



	private VerticalContainerData(Guid id, RhinoWorkspacePosition position)
	{
		Position = position;
		Id = id;
	}


    public bool TryAdd(BandRow row, int index, BandFillOption fill = BandFillOption.DivideEvenly)
	{
		if (row is null)
			return false;

		if (index < 0)
			return false;

		if (index > Bands.Count)
			return false;

		if (!Bands.TryAdd(row, index, fill))
			return false;

		row.Parent = this;
		return true;
	}


	public IToolbarNode ReturnCopy(bool recursive)
	{
		var container = new VerticalContainerData(Id, Position)
		{
			Name = Name,
			Width = Width,
			AutoHide = AutoHide
		};

		var bands = Bands.ToArray();

		foreach (var band in bands)
		{
			// Bands that do not copy to a BandRow are skipped.
			if (!Copier.TryReturnCopy<BandRow>(band.Value, recursive, out var row))
				continue;

			// Appending each copy with DivideEvenly recomputes the shares, so 50/25/25 comes back
			// as 33/33/34.
			container.TryAdd(row!, container.Bands.Count, BandFillOption.DivideEvenly);
		}

		return container;
	}

	public override string ToString() => $"V. {Name} {Bands.Count}";
	public Guid Id { get; }
	/// <summary>
	/// Builds a new list on each access.
	/// </summary>
	public IReadOnlyCollection<IToolbarNode> Children => Bands.Select(b => b.Value).ToList();

    public RhinoWorkspacePosition Position { get; }
}
