using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

#pragma warning disable 809
internal sealed class UnOrientatedContainerData
: IContainerData
, IEquatable<IToolbarNode>
, IEquatable<UnOrientatedContainerData>
{
    /// <inheritdoc />
    public Guid Id { get; }
    /// <inheritdoc />
    public Guid Selected { get; set; }
    /// <summary>
    /// Gets the representation of a selected item in the unorientated container.
    /// </summary>
    public Option<IToolbarOrPanel> SelectedItem => Option.Maybe(this.InternalChildren?.FirstOrDefault(c => c.Id == this.Selected));
    
    /// <inheritdoc />
    public IReadOnlyList<IToolbarNode> Children => this.InternalChildren;
    /// <summary>
    /// Indicates the list of toolbars/panels available in the unorientated container.
    /// </summary>
    public IReadOnlyList<IToolbarOrPanel> ToolbarsAndPanels => this.InternalChildren;
    
    /// <inheritdoc />
    public LocaleText Name { get; set; } = LocaleText.Default;
    /// <inheritdoc />
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    /// <inheritdoc />
    public Rectangle Placement { get; set; }  = new Rectangle(0,0,0,0);
    /// <summary>
    /// Provides a specific incremental filtering feature to just return toolbars within the children.
    /// </summary>
    public IReadOnlyList<NewToolBar> Toolbars => this.InternalChildren.OfType<NewToolBar>().ToArray();
    private List<IToolbarOrPanel> InternalChildren { get; } = new List<IToolbarOrPanel>();

    public UnOrientatedContainerData(WorkspaceData parent) : this(Guid.NewGuid())
    {
        this.Parent = parent;
    }
    public UnOrientatedContainerData() : this(Guid.NewGuid())
    {
    }

    public UnOrientatedContainerData(Guid id)
    {
        this.Id = id;
    }

    /// <inheritdoc />
    public bool TryAdd(IToolbarOrPanel node)
    {
        if (node == null)
        {
            return false;
        }
        // A node already owned by another parent is deep-copied so the original stays in its
        // container; only an unparented node is added as is.
        if(node.Parent is not NonExistantNode)
        {
            // The copy keeps the original's Id, so this container and the old parent then hold
            // nodes that compare equal.
            node = (IToolbarOrPanel)node.ReturnCopy(true);
        }
        this.InternalChildren.Add(node);
        node.Parent = this;
        return true;
    }
    
    /// <inheritdoc />
    public bool TryAdd(IToolbarNode node)
    {
        // Unlike the overload above, this adds the node itself even if it already has a parent,
        // and reassigns its Parent to this container.
        if (node is not IToolbarOrPanel child)
        {
            return false;
        }
        this.InternalChildren.Add(child);
        node.Parent = this;
        return true;
    }

    /// <inheritdoc />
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
        if (index > this.InternalChildren.Count)
        {
            return false;
        }
        this.InternalChildren.Insert(index, child);
        node.Parent = this;
        return true;
    }

    /// <inheritdoc />
    public bool TryRemove(IToolbarNode node)
    {
        if (node == null)
        {
            return false;
        }
        for(int i = 0; i < this.InternalChildren.Count;i++)
        {
            IToolbarOrPanel child = this.InternalChildren[i];
            if(child.Id != node.Id)
            {
            	continue;
            }
            this.InternalChildren.RemoveAt(i);
            return true;
        }
	    return false;
    }

    /// <summary>
    /// Tries to move a child based on at an index.
    /// </summary>
    /// <param name="node">The node to add.</param>
    /// <param name="index">The index at which to add the child.</param>
    public bool TryAdd(IToolbarOrPanel node, int index)
    {
        if (index < 0)
        {
            return false;
        }
        if (index > this.InternalChildren.Count)
        {
            return false;
        }
        this.InternalChildren.Insert(index, node);
        node.Parent = this;
        return true;
    }
    /// <summary>
    /// Tries to remove a child the current container based on its ID.
    /// </summary>
    /// <param name="node">The node to remove.</param>
    public bool TryRemove(IToolbarOrPanel node)
    {
        if (node == null)
        {
            return false;
        }
        // List.Remove uses the node's Equals, which matches by Id, so the first child with the
        // same Id is removed; the count comparison reports whether anything went.
        int count = this.InternalChildren.Count;
        this.InternalChildren.Remove(node);
        return count != this.InternalChildren.Count;
    }

    /// <summary>
    /// Attempts to retrieve a toolbar from the unorientated container by its ID.
    /// </summary>
    /// <param name="id">The toolbar GUID to search for.</param>
    public Option<NewToolBar> GetToolBar(Guid id)
    {
        // Guid.Empty is treated as no id and returns none without searching.
        if (id == Guid.Empty)
        {
            return Option.None;
        }
        NewToolBar? toolbar =
            this.InternalChildren.OfType<NewToolBar>().FirstOrDefault(p => p.Id == id);
        return Option.Maybe(toolbar);
    }
    /// <summary>
    /// Attempts to retrieve a panel from the unorientated container by its ID.
    /// </summary>
    /// <param name="id">The panel GUID to search for.</param>
    /// <returns>The Option Monad instance that represents an optional panel.</returns>
    public Option<PanelItem> GetPanel(Guid id)
    {
        if (id == Guid.Empty)
        {
            return Option.None;
        }
        PanelItem? panel = this.InternalChildren.OfType<PanelItem>().FirstOrDefault(p => p.Id == id);
        return Option.Maybe(panel);
    }

    /// <inheritdoc />
    public IToolbarNode ReturnCopy(bool recursive)
    {
        // Same Id as the source, so the copy and the original are equal and hash alike.
        UnOrientatedContainerData copy = new UnOrientatedContainerData(this.Id);
        copy.Name = this.Name;
        copy.Selected = this.Selected;
        copy.Placement = this.Placement;
        List<IToolbarOrPanel> children = Copier.CopyMany(this.InternalChildren, recursive);
        copy.InternalChildren.AddRange(children);
        return copy;
    }

    /// <inheritdoc />
    public override string ToString() => $"UnOrientated Container {Children.Count}";

    /// <inheritdoc />
    public bool Equals(UnOrientatedContainerData? toolbar)
    {
        if (!ToolbarNodeExtensions.IsEqualTo(this, toolbar, ToolbarEquality.Deep))
        {
            return false;
        }
        return true;
    }
    /// <inheritdoc />
    public override bool Equals(object? other) => other is UnOrientatedContainerData container && this.Equals(container);

    /// <inheritdoc />
    public bool Equals(IToolbarNode? other) => other is UnOrientatedContainerData container && this.Equals(container);

    /// <inheritdoc />
    public override int GetHashCode() => ToolbarNodeExtensions.GetIdHashCode(this);
}
