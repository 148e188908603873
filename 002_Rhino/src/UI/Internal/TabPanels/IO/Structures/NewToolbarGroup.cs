/*
 * Represents a group of toolbars stored as ToolbarGroupItem pairs of toolbar id and per-group item
 * id, not as toolbar objects. The toolbars themselves are resolved by id through the parent
 * RuiFile, so Toolbars, SelectedItem and GetToolBar yield nothing when Parent is not a RuiFile. A
 * selected toolbar id is kept, and the SelectedId setter forces it onto a member or onto the first
 * item. TryInsertAt moves entries that are already present and registers new toolbars with the
 * parent file. The group also carries docking info and a floating point, and supports copying, id
 * remapping and equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using static Rhino.UI.Localization;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal sealed class NewToolbarGroup : IToolbarContainer, IEquatable<NewToolbarGroup>
{
    private List<ToolbarGroupItem> InternalChildren { get; } = new();

    private Guid PrivateSelectedId { get; set; } = Guid.Empty;

    public DockingInfo? Info { get; set; } = new DockingInfo();

    public Point FloatingPoint { get; set; } = Point.Empty;

    public LocaleText Name { get; set; } = LocaleText.Default;

    
    public Guid Id { get; }

    private IToolbarNode? PrivateParent { get; set; }

    public IToolbarNode Parent
    {
        get => PrivateParent ??= new NonExistantNode();

        set
        {
            IToolbarNode? parent = value;
            if (value is null)
            {
                parent = new NonExistantNode();
                value = parent;
            }

            PrivateParent = parent;
        }
    }

    public IReadOnlyList<ToolbarGroupItem> Items => InternalChildren;
    /// <summary>
    /// Children is an array snapshot. Toolbars skips ids the file cannot resolve, so it can hold
    /// fewer entries than Items.
    /// </summary>
    public IReadOnlyList<IToolbarNode> Children => Toolbars.ToArray();
    public IReadOnlyList<NewToolBar> Toolbars
    {
        get
        {
            var returnData = new List<NewToolBar>(InternalChildren.Count);

            if (Parent is RuiFile file)
            {
                foreach (ToolbarGroupItem groupItem in InternalChildren)
                {
                    if (file.TryGet(groupItem.ToolbarId, out NewToolBar? toolbar))
                    {
                        returnData.Add(toolbar);
                    }
                }
            }

            return returnData;
        }
    }

    public Guid SelectedId
    {
        get => PrivateSelectedId;

        // An empty id or one not in the group resets the selection to the first item's toolbar id.
        // On an empty group FirstOrDefault yields a default struct, so the selection becomes
        // Guid.Empty.
        set
        {
            if (value != Guid.Empty && Contains(value))
            {
                PrivateSelectedId = value;
            }
            else
            {
                PrivateSelectedId = InternalChildren.FirstOrDefault().ToolbarId;
            }
        }
    }

    public Option<IToolbarOrPanel> SelectedItem
    {
        get
        {
            if (Parent is not RuiFile file)
            {
                return Option.None;
            }
            else if (!file.TryGet(SelectedId, out NewToolBar? toolbar))
            {
                return Option.None;
            }
            else
            {
                return Option<IToolbarOrPanel>.Some(toolbar);
            }
        }
    }

    public NewToolbarGroup(Guid id)
    {
        Id = id;
    }

    /// <summary>
    /// Goes through TryInsertAt, so adding a toolbar that is already present moves it to the end.
    /// </summary>
    public bool TryAdd(NewToolBar toolbar) => this.TryInsertAt(toolbar, InternalChildren.Count);

    /// <summary>
    /// Rejects empty ids and any toolbar id already in the group. Unlike TryInsertAt, it does not
    /// register the toolbar with the file. The first item added becomes the selection.
    /// </summary>
    public bool TryAdd(ToolbarGroupItem item)
    {
        if (item.ToolbarId == Guid.Empty)
        {
            return false;
        }

        if (item.ItemId == Guid.Empty)
        {
            return false;
        }

        if (Contains(item.ToolbarId))
        {
            return false;
        }

        InternalChildren.Add(item);

        if (SelectedId == Guid.Empty)
        {
            SelectedId = item.ToolbarId;
        }

        return true;
    }

    public bool TryAdd(IToolbarNode node)
        => node is NewToolBar toolbar && this.TryAdd(toolbar);

    public bool TryRemove(IToolbarNode node)
        => TryRemove(node.Id);

    /// <summary>
    /// If the removed toolbar was selected, the selection moves to the entry now at the same index,
    /// or to the new last entry. Example: in A, B, C, removing selected B selects C; removing
    /// selected C selects B; removing the only entry gives Guid.Empty.
    /// </summary>
    public bool TryRemove(Guid toolbarId)
    {
        int index = IndexOf(toolbarId);

        if (index < 0)
        {
            return false;
        }

        InternalChildren.RemoveAt(index);

        if (SelectedId == toolbarId)
        {
            int newIndex = Math.Min(index, InternalChildren.Count - 1);

            SelectedId = InternalChildren.ElementAtOrDefault(newIndex).ToolbarId;
        }
        return true;
    }

    public bool TryInsertAt(IToolbarNode node, int index)
    {
        return node is NewToolBar toolbar && this.TryInsertAt(toolbar, index);
    }

    public bool TryInsertAt(NewToolBar toolbar, int index)
    {
        if (toolbar.Id == Guid.Empty)
        {
            return false;
        }

        // A new entry gets a new ItemId; a toolbar that is already present keeps its existing
        // entry and ItemId.
        ToolbarGroupItem item = new ToolbarGroupItem(toolbar, Guid.NewGuid());
        int oldIndex = IndexOf(toolbar.Id);
        // Check if the toolbar is already in the group
        if (oldIndex >= 0)
        {
            item = InternalChildren[oldIndex];

            InternalChildren.RemoveAt(oldIndex);

            // Removing the entry first shifts later positions down by one. Example: moving A from
            // index 0 to index 3 in A, B, C becomes index 2 after removal, which is the end.
            if (oldIndex < index)
            {
                index--;
            }
        }
        // If its not in the group we need to check if the file already contains it
        else if (Parent is RuiFile file && !file.TryGet(toolbar.Id, out NewToolBar _))
        {
            file.TryAdd(toolbar);
        }

        // Out-of-range indexes are clamped rather than rejected, so any toolbar with a non-empty
        // id is inserted and true is returned.
        index = Math.Max(0, Math.Min(index, InternalChildren.Count));

        InternalChildren.Insert(index, item);

        if (SelectedId == Guid.Empty)
        {
            SelectedId = toolbar.Id;
        }

        return true;
    }

    private int IndexOf(Guid toolbarId)
        => InternalChildren.FindIndex(c => c.ToolbarId == toolbarId);

    /// <summary>
    /// Find returns a default struct when nothing matches, so this yields Guid.Empty when the
    /// selection is not in the list.
    /// </summary>
    public Guid SelectedItemId
        => InternalChildren
            .Find(c => c.ToolbarId == SelectedId)
            .ItemId;

    public bool Contains(Guid toolbarId)
        => IndexOf(toolbarId) >= 0;

    /// <summary>
    /// Returns a toolbar only when it is both a member of the group and resolvable in the parent
    /// file.
    /// </summary>
    public Option<NewToolBar> GetToolBar(Guid id)
    {
        if (Parent is not RuiFile file)
        {
            return Option.None;
        }

        if (!Contains(id))
        {
            return Option.None;
        }

        if (!file.TryGet(id, out NewToolBar? toolbar))
        {
            return Option.None;
        }

        return toolbar;
    }


    /// <summary>
    /// Resets the selection to the first item when the selected toolbar cannot be resolved,
    /// including when Parent is not a RuiFile.
    /// </summary>
    public void EnsureValidSelectedItem()
    {
        if (SelectedItem is None<IToolbarOrPanel>)
        {
            SelectedId = InternalChildren.FirstOrDefault().ToolbarId;
        }
    }

    /// <summary>
    /// The SelectedId assignment in the initializer runs the setter against the still-empty copy
    /// and so resolves to Guid.Empty. The private field is therefore assigned afterwards to keep
    /// the original selection. Info is deep-copied, or replaced by a new DockingInfo when null. A
    /// non-recursive copy has no entries but keeps the selected id.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
        var copiedToolbar = new NewToolbarGroup(maintainIds ? Id : Guid.NewGuid())
        {
            Name = Name?.ReturnCopy() ?? LocaleText.Empty,
            SelectedId = SelectedId,
            Info = Info?.ReturnCopy() ?? new DockingInfo(),
        };
        copiedToolbar.FloatingPoint = new Point( FloatingPoint.X, FloatingPoint.Y);
        copiedToolbar.PrivateSelectedId = this.PrivateSelectedId;
        if (recursive)
        {
            foreach (ToolbarGroupItem originalItem in this.InternalChildren)
            {
                // Entries are structs and are copied by value. Toolbar ids stay the same; only
                // ItemIds are regenerated when ids are not maintained.
                var copiedItem
                    = maintainIds
                        ? originalItem
                        : originalItem with
                        {
                            ItemId = Guid.NewGuid(),
                        };

                copiedToolbar.InternalChildren.Add(copiedItem);
            }
        }

        return copiedToolbar;
    }

    /// <summary>
    /// Replaces toolbar ids found in the map while keeping each entry's ItemId. Entries are
    /// remapped before the selection because the SelectedId setter checks membership. Example: with
    /// map {A→A2} and selection A, A2 is already a member when the setter runs, so it is kept.
    /// </summary>
    internal void RemapToolbarReferences(IReadOnlyDictionary<Guid, Guid> map)
    {
        for (int i = 0; i < InternalChildren.Count; i++)
        {
            ToolbarGroupItem child = InternalChildren[i];
            if (map.TryGetValue(child.ToolbarId, out Guid newId))
            {
                InternalChildren[i] = child with
                {
                    ToolbarId = newId,
                };
            }
        }

        if (map.TryGetValue(SelectedId, out Guid newSelectedId))
        {
            this.SelectedId = newSelectedId;
        }
    }

    public override string ToString()
        => string.Format(LocalizeString("Group {0}", 2200), Name);

    public bool Equals(NewToolbarGroup? group)
        => Equals(group, ToolbarEquality.Deep);

    public bool Equals(IToolbarNode? node, ToolbarEquality equality)
        => node is NewToolbarGroup group && Equals(group, equality);

    /// <summary>
    /// Name and Id are not compared directly; comparison of those and of children is left to the
    /// IsEqualTo helper. Group entries are compared only when the Id flag is requested.
    /// </summary>
    public bool Equals(NewToolbarGroup? group, ToolbarEquality equality)
    {
        if (ReferenceEquals(this, group))
        {
            return true;
        }

        if (group is null)
        {
            return false;
        }

        if (!this.PrivateSelectedId.Equals(group.PrivateSelectedId))
        {
            return false;
        }

        if (!this.FloatingPoint.Equals(group.FloatingPoint))
        {
            return false;
        }

        if (!Info.Equals(group.Info))
        {
            return false;
        }

        // Record-struct equality compares both ids of each entry, and SequenceEqual also requires
        // the same order.
        if (equality.HasFlag(ToolbarEquality.Id) && !InternalChildren.SequenceEqual(group.InternalChildren))
        {
            return false;
        }

        if (!this.IsEqualTo(group, equality, StringComparison.Ordinal))
        {
            return false;
        }

        return true;
    }

    public override bool Equals(object? other)
        => other is NewToolbarGroup group && Equals(group);

    public bool Equals(IToolbarNode? other)
        => other is NewToolbarGroup group && Equals(group);

    public override int GetHashCode()
        => this.GetIdHashCode();

    /// <summary>
    /// Only the entry list is emptied; the selected id keeps its value.
    /// </summary>
    internal void Clear()
    {
        InternalChildren.Clear();
    }
}

/// <summary>
/// One group entry: the toolbar it shows and its own item id. Record-struct equality compares both
/// ids.
/// </summary>
internal record struct ToolbarGroupItem(Guid ToolbarId, Guid ItemId) :
    IEquatable<ToolbarGroupItem>
{
    public ToolbarGroupItem(NewToolBar toolbar, Guid itemId)
        : this(toolbar.Id, itemId)
    {
    }

    /// <summary>
    /// Returns null when the file has no toolbar with this id.
    /// </summary>
    internal readonly NewToolBar? GetToolBar(RuiFile file)
    {
        file.TryGet(ToolbarId, out NewToolBar? toolbar);
        return toolbar;
    }
}
