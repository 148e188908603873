using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Eto.Drawing;
using Rhino;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  /// <summary>
  /// Describes a tabbed container of items
  /// </summary>
  [DebuggerDisplay("{ToString(),nq}")]
  internal sealed class ContainerData
    : IToolbarContainer
      , IEquatable<ContainerData>
  {
    public Guid Id { get; }

    /// <summary>
    /// Reads and writes go straight through to Placement, so setting Bounds changes the floating
    /// point and size that the docking info stores.
    /// </summary>
    public RectangleF Bounds
    {
      get
      {
        return new RectangleF(
          location: this.Placement.FloatPoint,
          size: this.Placement.FloatSize);
      }
      set
      {
        this.Placement.FloatPoint = value.Location;
        this.Placement.FloatSize = value.Size;
      }
    }

    private IToolbarNode PrivateParent { get; set; }

    /// <summary>
    /// Never returns null: a missing or null parent is replaced by a NonExistantNode, so callers
    /// can walk up the tree without null checks.
    /// </summary>
    public IToolbarNode Parent
    {
      get
      {
        return this.PrivateParent ?? ( this.PrivateParent = new NonExistantNode() );
      }
      set
      {
        // ReSharper disable once ConstantNullCoalescingCondition
        this.PrivateParent = value ?? ( value = new NonExistantNode() );
      }
    }
    /// <summary>
    /// Each read builds a new array from the current children, so later adds and removes do not
    /// change a list already handed out.
    /// </summary>
    public IReadOnlyList<IToolbarNode> Children => InternalChildren.Values.ToArray();
    public IReadOnlyList<ReferencedToolbar> Toolbars => InternalChildren.Values.OfType<ReferencedToolbar>().ToArray();
    public IReadOnlyList<ReferencedPanel> Panels => InternalChildren.Values.OfType<ReferencedPanel>().ToArray();
    /// <summary>
    /// SelectedId names a child item, not this container; an id with no matching child yields None.
    /// </summary>
    public Option<IToolbarOrPanel> SelectedItem => Option.Maybe(InternalChildren.TryGetValue(this.SelectedId, out var item) ? item : null);
    public LocaleText Name { get; set; } = LocaleText.Default;
    public DockingInfo Placement { get; private set; } = new DockingInfo();

    private ListDictionary<IToolbarOrPanel> InternalChildren { get; } = new ListDictionary<IToolbarOrPanel>();

    /// <summary>
    /// The selected id of the panel on the tab, not the node
    /// </summary>
    public Guid SelectedId { get; set; } = Guid.Empty;

    public ContainerData(Guid id)
    {
      this.Id = id;
    }

    /// <summary>
    /// Children are keyed by Id, so a second item with the same Id is refused and the first one
    /// stays.
    /// </summary>
    public bool TryAdd(IToolbarOrPanel item)
    {
      if (this.InternalChildren.ContainsKey(item.Id))
      { //  Never add the same thing twice
        return false;
      }

      // The first item added becomes the selection while nothing is selected; later adds leave the
      // selection as it is.
      if (this.SelectedId == Guid.Empty)
      { //  We don't have a selected guide so set this to it
        this.SelectedId = item.Id;
      }
      this.InternalChildren.Add(item.Id, item);
      // The parent is set only after the item is stored, so an item that is refused keeps its old
      // parent.
      item.Parent = this;
      return true;
    }

    public bool TryRemove(IToolbarNode node)
    {
      if (null == node)
      { //  Can't remove a non node
        return false;
      }

      // The node is detached even when it was not a child here, so its parent is reset whatever
      // the result is.
      var result = this.InternalChildren.Remove(node.Id);
      node.Parent = new NonExistantNode();
      return result;
    }

    public bool TryAdd(IToolbarNode node)
    {
      if (!(node is IToolbarOrPanel item))
      { //  Can't add a non toolbaritem
        return false;
      }
      return TryAdd(item);
    }

    /// <summary>
    /// Children are kept by key and not by position, so the index is ignored and this acts like
    /// TryAdd.
    /// </summary>
    public bool TryInsertAt(IToolbarNode node, int index)
    { //  insert doesn't really mean anything here
      return TryAdd(node);
    }

    public Option<ReferencedToolbar> GetToolBar(Guid id)
    {
      if (!InternalChildren.TryGetValue(id, out var child))
      {
        return Option.None;
      }

      switch (child)
      {
        case ReferencedToolbar item:
          return item;

        default:
          return Option.None;
      }
    }

    public Option<ReferencedPanel> GetPanel(Guid id)
    {
      if (!InternalChildren.TryGetValue(id, out var child))
      {
        return Option.None;
      }

      switch (child)
      {
        case ReferencedPanel item:
          return item;

        default:
          return Option.None;
      }
    }

    /// <summary>
    /// Ensures that the <see cref="SelectedId"/> is within the set of Ids
    /// </summary>
    public void EnsureValidSelectedItem()
    {
      // With no children, FirstOrDefault gives Guid.Empty, which leaves the container with no
      // selection.
      if (!(this.SelectedItem is Some<IToolbarOrPanel>))
      {
        this.SelectedId = InternalChildren.Keys.FirstOrDefault();
      }
    }

    /// <summary>
    /// Returns a copy of this object
    /// </summary>
    /// <param name="recursive">If true children will also be copied</param>
    /// <param name="maintainIds">True if the copy should have the same id, otherwise it should be a new id not in use</param>
    /// <returns>The copied item</returns>
    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
      // SelectedId is copied as it stands; when maintainIds is false the copied children get new
      // ids and this selection may no longer match any of them.
      var copy = new ContainerData(id: maintainIds ? this.Id : Guid.NewGuid())
      {
        Name = this.Name?.ReturnCopy() ?? LocaleText.Empty,
        SelectedId = this.SelectedId,
        Placement = this.Placement.ReturnCopy()
      };

      // Adding each copy through TryAdd points the copy's Parent at the new container, not at this
      // one.
      foreach (var child in Copier.CopyMany(this.InternalChildren.Values, recursive: recursive, maintainIds: maintainIds))
      {
        copy.TryAdd(child);
      }

      return copy;
    }

    /// <summary>
    /// Returns the string representation of this object based on <see cref="Name"/>
    /// </summary>
    /// <returns><see cref="Name"/></returns>
    public override string ToString()
    {
      return $"{Name}";
    }

    /// <summary>
    /// Determines if this is equal to data
    /// </summary>
    /// <param name="data">The data to compare to</param>
    /// <returns>True if both items are considered Equal otherwise false</returns>
    public bool Equals(ContainerData data)
    {
      return this.Equals(data, equality: ToolbarEquality.Deep);
    }

    public bool Equals(IToolbarNode node, ToolbarEquality equality)
    {
      return node is ContainerData item && this.Equals(item, equality: equality);
    }

    /// <summary>
    /// A null data is not checked here and reaches data.SelectedId directly.
    /// </summary>
    public bool Equals(ContainerData data, ToolbarEquality equality)
    {
      if (ReferenceEquals(objA: this, objB: data))
      {
        return true;
      }

      // The selection is compared before the shared name and child checks; this is the only field
      // beyond those that takes part in equality.
      if (!this.SelectedId.Equals(data.SelectedId))
      {
        return false;
      }

      if (!this.IsEqualTo(data, equality: equality))
      {
        return false;
      }

      return true;
    }

    public override bool Equals(object other)
    {
      return other is ContainerData item && this.Equals(item);
    }

    public bool Equals(IToolbarNode other)
    {
      return other is ContainerData item && this.Equals(item);
    }

    /// <summary>
    /// The hash uses only Id, so containers with equal ids hash alike even when their contents
    /// differ.
    /// </summary>
    public override int GetHashCode()
    {
      return this.GetIdHashCode();
    }

  }
}
