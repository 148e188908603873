/*
 * Holds a docking container's children as lightweight references keyed by child id: a toolbar id
 * with its owning file id, or a panel id with its plug-in id. The toolbars and panels themselves
 * are not stored. Children, Toolbars, Panels and the lookups resolve those references on each
 * call, so results follow whatever the references currently point to. Selected is a child id that
 * is kept in step on removal. Copies and equality carry the selection, docking info and floating
 * point along with the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  internal sealed class ReferenceContainer : IContainerData, IEquatable<ReferenceContainer>
  {
    public Guid Id { get; }

    public IReadOnlyList<IToolbarNode> Children => GetItems<IToolbarOrPanel>();

    public IReadOnlyList<NewToolBar> Toolbars => GetItems<NewToolBar>();

    public IReadOnlyList<PanelItem> Panels => GetItems<PanelItem>();

    /// <summary>
    /// Builds a fresh array on every access; references that resolve to null or to the other kind
    /// of item are dropped by OfType.
    /// </summary>
    private TNode[] GetItems<TNode>() => InternalChildren.Values.Select(v => v.GetReference()).OfType<TNode>().ToArray();

    public LocaleText Name { get; set; } = LocaleText.Default;

    public IToolbarNode Parent { get; set; } = new NonExistantNode();

    private ListDictionary<IReferencedNode<IToolbarOrPanel>> InternalChildren { get; } = new();

    public Guid Selected { get; set; } = Guid.Empty;

    /// <summary>
    /// Selected may name an id with no entry, such as Guid.Empty, and in that case this yields
    /// None.
    /// </summary>
    public Option<IToolbarOrPanel> SelectedItem => InternalChildren.TryGetValue(Selected, out var node)
                                                     ? Option.Maybe(node.GetReference())
                                                     : Option.None;

    public DockingInfo Info { get; set; } = new DockingInfo();

    public Point FloatingPoint { get; set; } = Point.Empty;

    public ReferenceContainer(Guid id)
    {
      Id = id;
    }

    public bool TryAddToolBar(NewToolBar toolBar)
    {
      // A toolbar without a RuiFile parent cannot be added, because the reference stores the
      // owning file's id alongside the toolbar id.
      if (!toolBar.TryGetParent<RuiFile>(out var parent)) return false;
      return InternalChildren.TryAdd(new ReferencedToolbar(toolBar.Id, parent.Id));
    }

    public bool TryAddToolBar(Guid toolbarId, Guid fileId) => InternalChildren.TryAdd(new ReferencedToolbar(toolbarId, fileId));

    public bool TryAddPanel(PanelItem panel) => InternalChildren.TryAdd(new ReferencedPanel(panel.Id, panel.PlugInId, panel.Name.GetText()));

    /// <summary>
    /// Unlike the overload above, this records an empty display name.
    /// </summary>
    public bool TryAddPanel(Guid panelId, Guid plugInId) => InternalChildren.TryAdd(new ReferencedPanel(panelId, plugInId, string.Empty));

    public bool TryAdd(IToolbarOrPanel item)
    {
      // The id check runs before the type switch, so a duplicate id is rejected without building a
      // reference.
      if (InternalChildren.ContainsKey(item.Id)) return false;

      return item switch
      {
        NewToolBar toolbar => TryAddToolBar(toolbar),
        PanelItem panel => TryAddPanel(panel),
        _ => false
      };
    }

    public bool TryRemove(IToolbarNode node)
    {
      if (node == null) return false;
      var removed = InternalChildren.TryRemove(node.Id);
      // Removing the selected child moves the selection to the first remaining entry, or to
      // Guid.Empty when none is left. This runs whether or not the removal succeeded.
      if (Selected == node.Id)
        Selected = InternalChildren switch
        {
          ([var val, ..]) => val.Id,
          _ => Guid.Empty,
        };

      return removed;
    }

    public bool TryAdd(IToolbarNode node)
    {
      if (node is not IToolbarOrPanel item) return false;
      return TryAdd(item);
    }

    public bool TryInsertAt(IToolbarNode node, int index) => TryAdd(node);

    public Option<NewToolBar> GetToolBar(Guid id)
    {
      if (!InternalChildren.TryGetValue(id, out var reference)) return Option.None;
      if (reference.GetReference() is not NewToolBar toolbar) return Option.None;
      return Option.Ok(toolbar);
    }

    public Option<PanelItem> GetPanel(Guid id)
    {
      if (!InternalChildren.TryGetValue(id, out var reference)) return Option.None;
      if (reference.GetReference() is not PanelItem panelItem) return Option.None;
      return Option.Ok(panelItem);
    }

    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
      // The copy keeps this container's Id even when maintainIds is false; that flag, like
      // recursive, reaches only the children through Copier.CopyMany.
      var container = new ReferenceContainer(Id)
      {
        Name = (Name?.ReturnCopy() ?? LocaleText.Empty),
        Selected = Selected,
        Info = Info?.ReturnCopy() ?? new DockingInfo(),
        FloatingPoint = new Point(FloatingPoint.X, FloatingPoint.Y),
      };
      var copy = Copier.CopyMany(InternalChildren.Values, recursive, maintainIds);
      foreach (var child in copy) container.InternalChildren.Add(child.Id, child);
      return container;
    }

    public override string ToString() => $"Container {Name}";

    public bool Equals(ReferenceContainer data)
    {
      // The scalar fields are compared before the deep child comparison in IsEqualTo.
      if (!Selected.Equals(data.Selected)) return false;
      if (!FloatingPoint.Equals(data.FloatingPoint)) return false;
      if (!Info.Equals(data.Info)) return false;
      if (!this.IsEqualTo(data, ToolbarEquality.Deep)) return false;

      return true;
    }

    public override bool Equals(object other) => other is ReferenceContainer data && Equals(data);

    public bool Equals(IToolbarNode other) => other is ReferenceContainer data && Equals(data);

    public override int GetHashCode() => this.GetIdHashCode();
  }
}
