/*
 * Holds a floating site that carries at most one ContainerData in Child, and shows it as a
 * Children list of zero or one item so the shared node helpers can walk it. TryAdd and TryInsertAt
 * both set Child and point the container's Parent back at this site. TryRemove clears Child only
 * when the given node's Id matches. Copying and equality go through the child's own ReturnCopy and
 * the IsEqualTo extension, and the hash comes from Id alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Eto.Drawing;
using Newtonsoft.Json;
using Rhino.UI.Internal.TabPanels.IO.Collections;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  [DebuggerDisplay("{ToString(),nq}")]
  internal sealed class FloatingDockSite
    : IToolbarNode
      , IEquatable<FloatingDockSite>
  {
    public Guid Id { get; }
    public LocaleText Name { get; set; }
    public IToolbarNode Parent { get; set; }
    /// <summary>
    /// A new list is built on each read, so edits to the returned list never reach Child.
    /// </summary>
    public IReadOnlyList<IToolbarNode> Children => this.Child is Some<ContainerData> toolbar ? new List<IToolbarNode>() { toolbar.Value } : new List<IToolbarNode>();

    /// <summary>
    /// JsonIgnore makes Json.NET skip Placement when this site is serialized or deserialized.
    /// </summary>
    [JsonIgnore]
    public Rectangle Placement { get; set; } = new Rectangle(0, 0, 0, 0);
    public Option<ContainerData> Child { get; set; } = Option.None;

    public FloatingDockSite(Guid id)
    {
      this.Name = LocaleText.Default;
      this.Parent = new NonExistantNode();
      this.Id = id;
    }

    public FloatingDockSite(WorkspaceData parent)
      : this(Guid.NewGuid())
    {
      this.Parent = parent;
    }

    public FloatingDockSite()
      : this(Guid.NewGuid())
    {
    }

    /// <summary>
    /// Replaces any current child rather than adding beside it, and rejects a null container with
    /// false.
    /// </summary>
    public bool TryAdd(ContainerData data)
    {
      if (null == data)
      {
        return false;
      }
      this.Child = data;
      data.Parent = this;
      return true;
    }

    public bool TryAdd(IToolbarNode node)
    {
      return node is ContainerData toolbar && this.TryAdd(toolbar);
    }

    /// <summary>
    /// The index is ignored, since a site holds one container at most.
    /// </summary>
    public bool TryInsertAt(IToolbarNode node, Int32 index)
    {
      return node is ContainerData toolbar && this.TryAdd(toolbar);
    }

    public Boolean TryRemove(IToolbarNode node)
    {
      if (null == node)
      {
        return false;
      }

      if (!(this.Child is Some<ContainerData> item))
      {
        return false;
      }

      if (item.Value.Id != node.Id)
      {
        return false;
      }

      this.Child = Option.None;
      return true;
    }

    /// <summary>
    /// The child is copied even when recursive is false, and the flag is handed on to the
    /// container's own copy.
    /// </summary>
    public IToolbarNode ReturnCopy(Boolean recursive, Boolean maintainIds = true)
    {
      // The copy keeps the name and the placement.
      var copy = new FloatingDockSite(maintainIds ? this.Id : Guid.NewGuid()) { Name = this.Name.ReturnCopy(), Placement = this.Placement };

      if (this.Child is Some<ContainerData> toolbar)
      {
        copy.TryAdd((ContainerData) toolbar.Value.ReturnCopy(recursive, maintainIds));
      }

      return copy;
    }

    public override string ToString()
    {
      return String.Format(Localization.LocalizeString("UnOrientated Container {0}", 2194), Children.Count);
    }

    public Boolean Equals(FloatingDockSite site)
    {
      return this.Equals(site, equality: ToolbarEquality.Deep);
    }

    public Boolean Equals(IToolbarNode node, ToolbarEquality equality)
    {
      return node is FloatingDockSite site && this.Equals(site, equality: equality);
    }

    /// <summary>
    /// Placement takes no part here, so two sites with equal names and children match even when
    /// they are placed apart.
    /// </summary>
    public Boolean Equals(FloatingDockSite site, ToolbarEquality equality)
    {
      if (ReferenceEquals(objA: this, objB: site))
      {
        return true;
      }

      if (!this.IsEqualTo(site, equality: equality))
      {
        return false;
      }

      return true;
    }

    public override Boolean Equals(object other)
    {
      return other is FloatingDockSite site && this.Equals(site);
    }

    public Boolean Equals(IToolbarNode other)
    {
      return other is FloatingDockSite site && this.Equals(site);
    }

    public override Int32 GetHashCode()
    {
      return this.GetIdHashCode();
    }
  }
}
