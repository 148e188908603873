/*
 * Models a band of ContainerData items, with a Size and an optional Name, whose relative shares
 * are kept by a PercentageContainer. Every add path checks the index and then lets Bands place the
 * container with a fill option. The container's Parent is set to this band only when Bands accepts
 * it. Children flattens Bands into their containers in order, and the shared IsEqualTo extension
 * walks that list. Equals also compares the shares by index on top of that walk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  [DebuggerDisplay("{ToString(),nq}")]
  internal sealed class LongBandData
    : IToolbarNode
      , IEquatable<LongBandData>
  {
    public Guid Id { get; }
    public LocaleText Name { get; set; } = LocaleText.Empty;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    public IReadOnlyList<IToolbarNode> Children => Bands.Select(b => b.Value).ToList();
    public PercentageContainer<ContainerData> Bands { get; } = new PercentageContainer<ContainerData>();
    public Int32 Size { get; set; }

    /// <summary>
    /// Public construction always takes a fresh Guid, and the private constructor below lets
    /// ReturnCopy keep an existing Id.
    /// </summary>
    public LongBandData(Int32 size)
      : this(Guid.NewGuid())
    {
      this.Size = size;
    }

    private LongBandData(Guid id)
    {
      this.Id = id;
    }

    public IToolbarNode ReturnCopy(Boolean recursive, Boolean maintainIds = true)
    {
      var copy = new LongBandData(maintainIds ? this.Id : Guid.NewGuid()) { Name = this.Name, Size = this.Size };
      var bands = this.Bands.ToArray();
      for (var i = 0; i < bands.Length; i++)
      {
        if (Copier.TryReturnCopy(bands[i].Value, recursive: recursive, out ContainerData copyOfBand, maintainIds: maintainIds))
        {
          // BandFillOption.Same appends each band with its existing fill, so the shares are kept.
          // A band that fails to copy is skipped, and later bands take the next free index.
          copy.TryAdd(data: copyOfBand, index: copy.Bands.Count, fill: BandFillOption.Same);
        }
      }
      return copy;
    }

    /// <summary>
    /// Valid indexes run from 0 to Bands.Count inclusive: with two bands, index 2 appends and index
    /// 3 returns false. The default DivideEvenly fill applies only to direct calls, because the
    /// node-based paths pass Same.
    /// </summary>
    public Boolean TryAdd(ContainerData data, Int32 index, BandFillOption fill = BandFillOption.DivideEvenly)
    {
      if (null == data)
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

      if (!Bands.TryAdd(value: data, index: index, fill: fill))
      {
        return false;
      }
      data.Parent = this;
      return true;
    }

    /// <summary>
    /// Appends at the end with Same fill and rejects any node that is not a ContainerData.
    /// </summary>
    public Boolean TryAdd(IToolbarNode node)
    {
      if (!(node is ContainerData item))
      {
        return false;
      }

      return TryAdd(data: item, index: this.Bands.Count, fill: BandFillOption.Same);
    }

    public Boolean TryInsertAt(IToolbarNode node, Int32 index)
    {
      if (!(node is ContainerData item))
      {
        return false;
      }

      return TryAdd(data: item, index: index, fill: BandFillOption.Same);
    }

    /// <summary>
    /// Returns true for any non-null node, whether or not Bands held it.
    /// </summary>
    public Boolean TryRemove(IToolbarNode node)
    {
      if (null == node)
      {
        return false;
      }

      Bands.TryRemove(node.Id);
      return true;
    }

    public override string ToString()
    {
      // A band with no name shows its band count instead.
      if (this.Name.IsEmpty())
      {
        return String.Format(Localization.LocalizeString("LongBandData : {0}", 2195), Bands.Count);
      }

      return Name.GetText();
    }

    public Boolean Equals(LongBandData data)
    {
      return this.Equals(data, equality: ToolbarEquality.Deep);
    }

    public Boolean Equals(IToolbarNode node, ToolbarEquality equality)
    {
      return node is LongBandData item && this.Equals(item, equality: equality);
    }

    public Boolean Equals(LongBandData data, ToolbarEquality equality)
    {
      if (ReferenceEquals(objA: this, objB: data))
      {
        return true;
      }

      // A null data gives a null count here, which never equals an int, so the method returns
      // false before data is dereferenced.
      if (this.Bands.Count != data?.Bands.Count)
      {
        return false;
      }

      // Shares are compared pair by pair in index order, so the same shares in a different order
      // do not match.
      var thisBands = this.Bands.Shares;
      var otherBands = data.Bands.Shares;
      for (var i = 0; i < thisBands.Count; i++)
      {
        var thisB = thisBands[i];
        var otherB = otherBands[i];

        if (!thisB.Equals(otherB))
        {
          return false;
        }
      }

      if (!this.IsEqualTo(data, equality: equality))
      {
        return false;
      }

      return true;
    }

    public override Boolean Equals(Object other)
    {
      return other is LongBandData item && this.Equals(item);
    }

    public Boolean Equals(IToolbarNode other)
    {
      return other is LongBandData item && this.Equals(item);
    }

    public override Int32 GetHashCode()
    {
      return this.GetIdHashCode();
    }
  }
}
