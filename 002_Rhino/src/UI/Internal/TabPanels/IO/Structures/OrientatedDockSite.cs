/*
 * Models one edge of a workspace (left, right, top or bottom) as a container that holds only
 * LongBandData bands, kept in insertion order in a keyed collection. Each side is built by its own
 * factory, which fixes the side's Position and its constant Id. The bands' sizes are added up to
 * give the site's extent along the axis that matches its side. Adding a band re-parents it to this
 * site, and removing a node re-parents it to a detached placeholder. Copies can keep or renew the
 * id and can copy every band as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO.Collections;

#nullable enable

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

/// <summary>
/// Represents a defined dock site where bands can be added.
/// </summary>
internal sealed class OrientatedDockSite : IOrientatedDockSite, IEquatable<OrientatedDockSite>
{
    /// <summary>
    /// Fixed ids, one per side, so every workspace's left, right, top and bottom site has the same
    /// Id.
    /// </summary>
    public static Guid LeftId { get; } = new Guid("db182542-c046-491b-a87f-e0136b8c88eb");
    public static Guid RightId { get; } = new Guid("3c96947f-0dfa-4f21-8843-84f29f01c5a4");
    public static Guid TopId { get; } = new Guid("b8757182-ed32-4105-a71e-c5cded826dd2");
    public static Guid BottomId { get; } = new Guid("4e14ee8c-6a39-41bc-a970-ab1592976a7a");

    public Guid Id { get; }
    public bool AutoHide { get; set; }

    /// <summary>
    /// Sum of band sizes for a vertical site, else -1; for example, left bands of 120 and 80 give
    /// Width 200 and Height -1.
    /// </summary>
    public int Width => Position switch
    {
        RhinoWorkspacePosition.Left or RhinoWorkspacePosition.Right => PrivateBands.Values.Sum(d => d.Size),
        _ => -1
    };
    
    public int Height => Position switch
    {
        RhinoWorkspacePosition.Top or RhinoWorkspacePosition.Bottom => PrivateBands.Values.Sum(d => d.Size),
        _ => -1
    };

    public LocaleText Name { get; set; } = LocaleText.Default;

    public IReadOnlyList<IToolbarNode> Children => PrivateBands.ValuesAsList;

    public IReadOnlyList<LongBandData> Bands => PrivateBands.ValuesAsList;

    public RhinoWorkspacePosition Position { get; }

    /// <summary>
    /// The parent of this toolbar or panel, never <c>null</c>.
    /// </summary>
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    
    /// <summary>
    /// Bands keyed by their Id, in order; ValuesAsList feeds both Children and Bands.
    /// </summary>
    private ListDictionary<LongBandData> PrivateBands { get; } = new(0);

    private OrientatedDockSite(WorkspaceData parent, RhinoWorkspacePosition position, Guid id)
    {
        Parent = parent;
        Position = position;
        Id = id;
    }

    public static OrientatedDockSite CreateLeft(WorkspaceData parent) => new(parent, RhinoWorkspacePosition.Left, LeftId);
    public static OrientatedDockSite CreateRight(WorkspaceData parent) => new(parent, RhinoWorkspacePosition.Right, RightId);
    public static OrientatedDockSite CreateTop(WorkspaceData parent) => new(parent, RhinoWorkspacePosition.Top, TopId);
    public static OrientatedDockSite CreateBottom(WorkspaceData parent) => new(parent, RhinoWorkspacePosition.Bottom, BottomId);

    /// <summary>
    /// Only LongBandData is accepted; any other node returns false and keeps its parent.
    /// </summary>
    public bool TryAdd(IToolbarNode node)
    {
        if (node is not LongBandData band) return false;

        node.Parent = this;
        return PrivateBands.TryAdd(band);
    }

    public bool TryInsertAt(IToolbarNode node, int index)
    {
        if (node is not LongBandData band) return false;

        node.Parent = this;
        return PrivateBands.TryInsertAt(index, band);
    }

    /// <summary>
    /// Removes by node.Id, and detaches the node before the lookup, whether or not it was found.
    /// </summary>
    public bool TryRemove(IToolbarNode node)
    {
        if (node is null) return false;

        node.Parent = new NonExistantNode();
        return PrivateBands.Remove(node.Id);
    }

    /// <summary>
    /// Parent must still be a WorkspaceData, or the cast throws. Each copied band is added through
    /// TryAdd, so its parent becomes the copy.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
        var copy = new OrientatedDockSite((WorkspaceData)Parent, Position, maintainIds ? Id : Guid.NewGuid()) { Name = Name, AutoHide = AutoHide };

        if (recursive)
        {
            foreach (var band in PrivateBands.Values)
            {
                var bandCopy = (LongBandData)band.ReturnCopy(recursive, maintainIds);
                copy.TryAdd(bandCopy);
            }
        }

        return copy;
    }

    /// <summary>
    /// "V." marks a left or right site and "H." a top or bottom one; a left site named X with 3
    /// bands prints "V. X 3".
    /// </summary>
    public override string ToString()
    {
        return Position switch
        {
            RhinoWorkspacePosition.Left or RhinoWorkspacePosition.Right => $"V. {Name} {PrivateBands.Count}",
            RhinoWorkspacePosition.Top or RhinoWorkspacePosition.Bottom => $"H. {Name} {PrivateBands.Count}",
            _ => "NOT ORIENTATED?",
        };
    }


    public bool Equals(OrientatedDockSite site) => Equals(site, ToolbarEquality.Deep);
    public bool Equals(IToolbarNode node, ToolbarEquality equality) => node is OrientatedDockSite site && Equals(site, equality);

    /// <summary>
    /// After the shared node check, only the extents and the band count are compared, not the bands
    /// themselves.
    /// </summary>
    public bool Equals(OrientatedDockSite site, ToolbarEquality equality)
    {
        if (ReferenceEquals(this, site)) return true;

        if (!this.IsEqualTo(site, equality, StringComparison.Ordinal)) return false;

        if (!Equals(site.Width, Width)) return false;
        if (!Equals(site.Height, Height)) return false;

        if (site.PrivateBands.Count != PrivateBands.Count) return false;

        return true;
    }

    public override bool Equals(object? other) => other is OrientatedDockSite item && Equals(item);
    public bool Equals(IToolbarNode? other) => other is OrientatedDockSite item && Equals(item);

    public override int GetHashCode() => this.GetIdHashCode();
}
