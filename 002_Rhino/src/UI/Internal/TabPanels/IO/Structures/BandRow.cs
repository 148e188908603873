/*
 * Models one row of bands in a toolbar tree. Each band is a ContainerData held with its share in a
 * percentage container, and the row becomes the parent of each band it accepts. Every add path
 * funnels into one TryAdd overload that checks the index and sets the parent, and copies rebuild
 * their bands through it. Equality compares band counts and positional shares before a node-level
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal sealed class BandRow : IToolbarNode, IEquatable<BandRow>
{
	public Guid Id { get; }

	public LocaleText Name { get; set; } = LocaleText.Empty;

	public IToolbarNode Parent { get; set; } = new NonExistantNode();

	/// <summary>
	/// Builds a new list on each read, so callers get a snapshot of the band values rather than a
	/// live view.
	/// </summary>
	public IReadOnlyList<IToolbarNode> Children => Bands.Select(b => b.Value).ToList();

	public PercentageContainer<ContainerData> Bands { get; } = new();


	public BandRow() : this(Guid.NewGuid())
	{
	}

	/// <summary>
	/// Lets ReturnCopy create a row that keeps an existing Id.
	/// </summary>
	private BandRow(Guid id)
	{
		Id = id;
	}

	public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
	{
		// The copy keeps this row's Id whatever maintainIds says; only the copied bands receive
		// that flag.
		var copy = new BandRow(Id);
		copy.Name = Name;
		var bands = Bands.ToArray();
		for (var index = 0; index < bands.Length; index++)
		{
			var band = bands[index];
			// Bands that Copier cannot copy are skipped, so the copy can hold fewer bands than
			// this row.
			if (!Copier.TryReturnCopy(band.Value, recursive, out var copiedContainerData, maintainIds)) continue;
			// Each copied band is appended using DivideEvenly, so the copy's shares come from that
			// fill option rather than from this row's shares.
			copy.TryAdd(copiedContainerData, copy.Bands.Count, BandFillOption.DivideEvenly);
		}
		return copy;
	}

	public bool TryAdd(ContainerData data, int index, BandFillOption fill = BandFillOption.DivideEvenly)
	{
		if (data == null) return false;
		if (index < 0) return false;
		// An index equal to Count is allowed and appends; with two bands, indices 0 through 2 are
		// accepted.
		if (index > Bands.Count) return false;
		if (!Bands.TryAdd(data, index, fill)) return false;
		// Parent is set only after the container has accepted the band, so a rejected band keeps
		// its old parent.
		data.Parent = this;
		return true;
	}

	public bool TryAdd(IToolbarNode node)
	{
		if (node is not ContainerData data) return false;
		return TryAdd(data, Bands.Count, BandFillOption.DivideEvenly);
	}

	public bool TryInsertAt(IToolbarNode node, int index)
	{
		if (node is not ContainerData data) return false;
		return TryAdd(data, index, BandFillOption.DivideEvenly);
	}

	public bool TryRemove(IToolbarNode node)
	{
		if (node is null) return false;
		Bands.TryRemove(node.Id);
		return true;
	}

	public override string ToString()
	{
		if (Name.IsEmpty())
		{
			return $"BandRow : {Bands.Count}";
		}
		return Name.GetText();
	}

	public bool Equals(BandRow? data)
	{
		// A null argument makes the right side null, which never equals an int count, so null
		// returns false here.
		if (Bands.Count != data?.Bands.Count) return false;
		var shares = Bands.Shares;
		var otherShares = data.Bands.Shares;
		// Shares are compared by position, so two rows with the same shares in a different order
		// are unequal.
		for (var i = 0; i < shares.Count; i++)
		{
			var share = shares[i];
			var otherShare = otherShares[i];
			if (!share.Equals(otherShare)) return false;
		}
		if (!this.IsEqualTo(data)) return false;
		return true;
	}

	public override bool Equals(object? other)
	{
		return other is BandRow container && Equals(container);
	}

	public bool Equals(IToolbarNode? other)
	{
		return other is BandRow band && this.Equals(band);
	}

	/// <summary>
	/// The hash depends on Id only.
	/// </summary>
	public override int GetHashCode() => this.GetIdHashCode();
}
