/*
 * Models RUI menus as a tree: RhinoMenuElement holds the fields shared by menus and items, and
 * RhinoMenu keeps an ordered list of sub-menus and items that is walked through IEnumerable.
 * Through the IToolbarNode side a menu reports no parent and no children, and it accepts only
 * other menus. Copying can descend into the list, rebuilding each sub-menu and item in order.
 * Equality compares the lists element by element, so order matters.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;

#nullable enable

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal abstract class RhinoMenuElement
{
    public bool Modified { get; set; }
    public LocaleText Name { get; set; } = LocaleText.Default;
    public Guid Id { get; set; } = Guid.Empty;
    public Guid SourceGuid { get; set; } = Guid.Empty;
    public Guid ImportedFromFileId { get; set; } = Guid.Empty;
    public Guid ImportedFromItemId { get; set; } = Guid.Empty;
    public string ExtendRhinoMenu { get; set; } = string.Empty;
}

/// <summary>
/// Represents a Rhino Menu in the RUI xml. These are not sub menus
/// of RhinoMenus, but instead the full items with top items like <c>"Edit"</c>,
/// that are not buttons in toolbars.
/// </summary>
internal sealed class RhinoMenu :
    RhinoMenuElement,
    IEnumerable<RhinoMenuElement>,
    IToolbarNode,
    IEquatable<RhinoMenu>
{
    public FilePlatform Platforms { get; set; }

    /// <summary>
    /// Filled only by TryAdd(RhinoMenuElement), which rejects null, so the list holds no nulls.
    /// </summary>
    private List<RhinoMenuElement> Items { get; set; } = new();

    /// <summary>
    /// A new detached placeholder is returned on every read, and assignments are dropped.
    /// </summary>
    public IToolbarNode Parent
    {
        get => new NonExistantNode();
        set { }
    }

    /// <summary>
    /// Always a new empty list; sub-menus are reached by enumerating the menu instead.
    /// </summary>
    public IReadOnlyList<IToolbarNode> Children => new List<IToolbarNode>();

    public RhinoMenu(Guid id)
    {
        Id = id;
    }

    /// <summary>
    /// Each menu built this way gets a fresh random id.
    /// </summary>
    public RhinoMenu() : this(Guid.NewGuid())
    {

    }

    public bool TryAdd(RhinoMenuElement item)
    {
        if (item is null) return false;

        Items.Add(item);
        return true;
    }


    public IEnumerator<RhinoMenuElement> GetEnumerator() => Items.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => Items.GetEnumerator();

    public bool TryRemove(IToolbarNode node) => false;

    /// <summary>
    /// Through the node interface only RhinoMenu is accepted; RhinoMenuItem can be added only
    /// through the element overload.
    /// </summary>
    public bool TryAdd(IToolbarNode node)
    {
        if (node is not RhinoMenu menu) return false;
        return TryAdd((RhinoMenuElement)menu);
    }

    public bool TryInsertAt(IToolbarNode node, int index) => false;
    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
        // The initializer runs the parameterless constructor, so its random Id is replaced at once
        // when maintainIds is true.
        var result = new RhinoMenu
        {
            Name = Name.ReturnCopy(),
            Id = maintainIds ? Id : Guid.NewGuid(),
            Modified = Modified,
            SourceGuid = SourceGuid,
            ExtendRhinoMenu = ExtendRhinoMenu,
            Platforms = Platforms,
        };

        if (recursive)
        {
            foreach (var element in Items)
            {
                if (element is RhinoMenu menu)
                {
                    // ReturnCopy returns IToolbarNode here, so the node overload is chosen, which
                    // accepts the RhinoMenu copy.
                    result.TryAdd(menu.ReturnCopy(recursive, maintainIds));
                }
                else if (element is RhinoMenuItem item)
                {
                    result.TryAdd(item.ReturnCopy(maintainIds));
                }
                else if (element is not null) // null is correct if one type is not know
                {
                    // Any element that is neither a menu nor an item stops the copy with an
                    // exception.
                    throw new Exception("Unknown Menu type " + element.GetType().Name);
                }
            }
        }

        return result;
    }

    public bool Equals(RhinoMenu menu) => Equals(menu, ToolbarEquality.Deep);
    public bool Equals(IToolbarNode node, ToolbarEquality equality) => node is RhinoMenu menu && Equals(menu, equality);

    public bool Equals(RhinoMenu menu, ToolbarEquality equality)
    {
        if (ReferenceEquals(this, menu)) return true;
        if (menu is null) return false;

        // Elements are compared pairwise by position through their virtual Equals, so a menu and
        // an item in the same slot never match.
        if (Items.Count != menu.Items.Count) return false;
        for (var i = 0; i < Items.Count; i++)
        {
            var left = Items[i];
            var right = menu.Items[i];
            if (!left.Equals(right)) return false;
        }
        if (!this.IsEqualTo(menu, equality, StringComparison.Ordinal))
            return false;

        return true;
    }
    public override bool Equals(object? other) => other is RhinoMenu menu && Equals(menu);
    public bool Equals(IToolbarNode? other) => other is RhinoMenu menu && Equals(menu);

    public override int GetHashCode() => this.GetIdHashCode();

    public override string ToString() => string.Format(Localization.LocalizeString("Menu : {0}", 2204), Name);
}
