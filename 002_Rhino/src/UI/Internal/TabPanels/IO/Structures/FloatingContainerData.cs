/*
 * Keeps an ordered list of toolbars or panels as one container node and exposes it read-only
 * through Children. Nodes enter through TryAdd or TryInsertAt, which accept only IToolbarOrPanel
 * nodes and then set the node's Parent to this container. TryRemove finds a child by Id.
 * ReturnCopy keeps the same Id and fills the copy's list with children produced by Copier.
 * Equality and hashing are handed to ToolbarNodeExtensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

#pragma warning disable 809
[Obsolete("I think this can be deleted?")]
internal sealed class FloatingContainerData
: IToolbarNode
, IEquatable<IToolbarNode>
, IEquatable<FloatingContainerData>
{
    /// <inheritdoc />
    public Guid Id { get; }
    /// <inheritdoc />
    public IReadOnlyList<IToolbarNode> Children => this.InternalChildren;
    /// <inheritdoc />
    public LocaleText Name { get; set; } = LocaleText.Default;
    /// <inheritdoc />
    public IToolbarNode Parent { get; set; } = new NonExistantNode();


    /// <summary>
    /// The only store of children; Children and every add or remove path read or change this list.
    /// </summary>
    private List<IToolbarOrPanel> InternalChildren { get; }
    public FloatingContainerData() : this(Guid.NewGuid())
    {
    }

    private FloatingContainerData(Guid id)
    {
        this.Id = id;
        this.InternalChildren = new List<IToolbarOrPanel>();
    }
    public IToolbarNode ReturnCopy(bool recursive)
    {
        // Reuses this Id rather than a new one, so the copy stands for the same node; the private
        // constructor exists for this.
        FloatingContainerData copy = new FloatingContainerData(this.Id);
        // The recursive flag is passed on to Copier, and its result is appended after
        // construction.
        List<IToolbarOrPanel> children = Copier.CopyMany(this.InternalChildren, recursive);
        copy.InternalChildren.AddRange(children);
        return copy;
    }

    public bool TryRemove(IToolbarNode node)
    {
        if (node == null)
        {
            return false;
        }
        for (int i = 0; i < this.InternalChildren.Count; i++)
        {
            IToolbarOrPanel child = this.InternalChildren[i];
            // Matching is by Id, not by reference, so a separate copy carrying the same Id still
            // removes the stored child; only the first match goes.
            if (child.Id != node.Id)
            {
                continue;
            }
            this.InternalChildren.RemoveAt(i);
            return true;
        }
        return false;
    }
    public bool TryAdd(IToolbarNode node)
    {
        // A null node fails this pattern test too, so null and non-IToolbarOrPanel nodes both
        // return false without touching the list.
        if (node is not IToolbarOrPanel child)
        {
            return false;
        }
        this.InternalChildren.Add(child);
        node.Parent = this;
        return true;
    }
    
    public bool TryInsertAt(IToolbarNode node, int index)
    {
        if (node is not IToolbarOrPanel child)
        {
            return false;
        }
        if (index < 0)
        {
            return false;
        }
        // An index equal to Count is allowed and appends: with 3 children, 0 to 3 succeed and 4
        // fails.
        if (index > this.InternalChildren.Count)
        {
            return false;
        }
        this.InternalChildren.Insert(index, child);
        node.Parent = this;
        return true;
    }

    /// <inheritdoc />
    public override string ToString() => $"Floating Container : {Children.Count}";

    /// <inheritdoc />
    public bool Equals(FloatingContainerData? toolbar)
    {
        // Passes the argument on to IsEqualTo even when it is null.
        if (!ToolbarNodeExtensions.IsEqualTo(this, toolbar))
        {
            return false;
        }
        return true;
    }
    /// <inheritdoc />
    public override bool Equals(object? other) => other is FloatingContainerData container && this.Equals(container);

    /// <inheritdoc />
    public bool Equals(IToolbarNode? other) => other is FloatingContainerData container && this.Equals(container);

    /// <inheritdoc />
    public override int GetHashCode() => ToolbarNodeExtensions.GetIdHashCode(this);
}
