/*
 * Describes a vertical workspace container holding a column of bands in a PercentageContainer,
 * with its own Width. Children projects the band values into a fresh list whenever read, and
 * Position is fixed for the life of the object. TryAdd(IToolbarNode) appends, TryInsertAt inserts,
 * and both accept only BandRow nodes and route to TryAdd(row, index, fill). ReturnCopy rebuilds a
 * container with the same Id and Position from copied bands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

#pragma warning disable 809
internal sealed class VerticalContainerData
: IOrientatedContainerData
, IEquatable<IToolbarNode>
, IEquatable<VerticalContainerData>
{
    /// <inheritdoc />
    public Guid Id { get; }
    /// <inheritdoc />
    public IReadOnlyList<IToolbarNode> Children => this.Bands.Select(b => b.Value).ToList();
    /// <inheritdoc />
    public RhinoWorkspacePosition Position { get; }
    /// <inheritdoc />
    public bool AutoHide { get; set; } = false;
    /// <inheritdoc />
    public int Width { get; set; } = 0;
    /// <inheritdoc />
    public LocaleText Name { get; set; } = LocaleText.Default;
    /// <inheritdoc />
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    /// <inheritdoc />
    public PercentageContainer<BandRow> Bands { get; } = new PercentageContainer<BandRow>();

    /// <summary>
    /// Creates a new Id each time and attaches the owning workspace as Parent.
    /// </summary>
    public VerticalContainerData(WorkspaceData parent, RhinoWorkspacePosition position)
    : this(Guid.NewGuid(), position)
    {
        this.Parent = parent;
    }
    
    /// <summary>
    /// Shared by the public constructor and ReturnCopy, which passes the existing Id.
    /// </summary>
    private VerticalContainerData(Guid id, RhinoWorkspacePosition position)
    {
        this.Position = position;
        this.Id = id;
    }

    /// <summary>
    /// A null row or an index outside 0 to Bands.Count returns false. With 4 bands, 0 inserts
    /// first, 4 appends, 5 is refused.
    /// </summary>
    public bool TryAdd(BandRow row, int index, BandFillOption fill = BandFillOption.DivideEvenly)
    {
        if (row == null)
        {
            return false;
        }
        if (index < 0)
        {
            return false;
        }
        if (index > this.Bands.Count)
        {
            return false;
        }
        if (!this.Bands.TryAdd(row, index, fill))
        {
            return false;
        }
        // Reached only when Bands accepted the row, so Parent never points here for a row that
        // wasn't stored.
        row.Parent = this;
        return true;
    }

    /// <inheritdoc />
    public bool TryAdd(IToolbarNode node)
    => node is BandRow row && this.TryAdd(row, this.Bands.Count, BandFillOption.DivideEvenly);

    /// <inheritdoc />
    public bool TryInsertAt(IToolbarNode node, int index)
    => node is BandRow row && this.TryAdd(row, index, BandFillOption.DivideEvenly);

    /// <inheritdoc />
    public bool TryRemove(IToolbarNode node)
    {
        if (node == null)
        {
            return false;
        }
        // Bands finds and removes the band by the node's Id.
        return this.Bands.TryRemove(node.Id);
    }

    public IToolbarNode ReturnCopy(bool recursive)
    {
        // The copy keeps this Id and Position; the bands are added one by one below.
        VerticalContainerData copy = new VerticalContainerData(this.Id, this.Position);
        Item<BandRow>[] values = this.Bands.ToArray();
        for (int i = 0; i < values.Length; i++)
        {
            Item<BandRow> band = values[i];
            // Bands that Copier can't copy are dropped from the copy instead of stopping it.
            if (!Copier.TryReturnCopy(band.Value, recursive, out BandRow result))
            {
                continue;
            }
            // Appends each copied band using DivideEvenly; the source item's other values are not
            // passed on.
            copy.TryAdd(result, copy.Bands.Count, BandFillOption.DivideEvenly);
        }
        return copy;
    }

    /// <inheritdoc />
    public override string ToString() => $"V. {this.Name} {this.Bands.Count}";

    /// <inheritdoc />
    public bool Equals(VerticalContainerData? data)
    {
        // Delegates the whole comparison to IsEqualTo, passing data even when null.
        if (!ToolbarNodeExtensions.IsEqualTo(this, data))
        {
            return false;
        }
        return true;
    }
    /// <inheritdoc />
    public override bool Equals(object? other) => other is VerticalContainerData container && this.Equals(container);

    /// <inheritdoc />
    public bool Equals(IToolbarNode? other) => other is VerticalContainerData container && this.Equals(container);

    /// <inheritdoc />
    public override int GetHashCode() => ToolbarNodeExtensions.GetIdHashCode(this);
}
