/*
 * Base for RUI elements that own child items keyed by Guid. Count and Iterate see only the
 * children supported on the current platform, while GetItem, ContainsItemId and enumeration see
 * every child. Subclasses supply the child element name and a factory for new children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.RuiIo
{
  internal abstract class RuiObjectWithCollection<TItem> : RuiObject, IEnumerable<TItem>
    where TItem : RuiObject, IRuiObject
  {
    protected abstract string ChildElementName { get; }
    protected abstract TItem NewChildItem();
    protected Dictionary<Guid, TItem> Collection { get; } = new Dictionary<Guid, TItem>();

    /// <summary>
    /// Can be smaller than the number of stored items, because unsupported children are not
    /// counted.
    /// </summary>
    public int Count => Collection.Where(item => RuiCurrentSupportedPlatform.IsSupported(item.Value.SupportedPlatforms)).Count();

    public bool ContainsItemId(Guid itemId) => itemId != Guid.Empty && Collection.ContainsKey(itemId);

    public void Iterate(Action<Guid, TItem> func)
    {
      foreach (var keypair in Collection)
      {
        if (RuiCurrentSupportedPlatform.IsSupported(keypair.Value.SupportedPlatforms))
          func(keypair.Key, keypair.Value);
      }
    }

    /// <summary>
    /// Stops at the first supported item for which func returns false.
    /// </summary>
    public void Iterate(Func<Guid, TItem, bool> func)
    {
      foreach (var keypair in Collection)
      {
        if (RuiCurrentSupportedPlatform.IsSupported(keypair.Value.SupportedPlatforms))
          if (!func(keypair.Key, keypair.Value)) break;
      }
    }

    public TItem GetItem(Guid itemId) => Collection.TryGetValue(itemId, out var item) ? item : null;
    /// <summary>
    /// Ignores a null item or an empty id. A duplicate id replaces the earlier item.
    /// </summary>
    internal void AddItem(Guid itemId, TItem item)
    {
      if (itemId != Guid.Empty && item != null)
        Collection[itemId] = item;
    }

    internal void AddItem(TItem item) => AddItem(item.Id, item);

    /// <summary>
    /// Yields every child regardless of platform.
    /// </summary>
    public IEnumerator<TItem> GetEnumerator() => Collection.Values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
