/*
 * Generic Guid-keyed table of top-level RUI objects that belong to one RuiFile. Iterate and Count
 * respect the current platform. GetItem, GetFirstItem, ContainsItem, IsEmpty and enumeration
 * ignore it. An empty Guid never matches a lookup and never gets stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.RuiIo
{
  internal abstract class RuiToolBarCollectionT<TItem>: IRuiToolBarCollectionT<TItem> where TItem : IRuiSimpleObject
  {
    protected Dictionary<Guid, TItem> Collection { get; } = new Dictionary<Guid, TItem>();

    protected RuiToolBarCollectionT(RuiFile file)
    {
      File = file;
    }

    /// <summary>
    /// Guid.Empty or an unknown id returns default(TItem), which is null for reference types.
    /// </summary>
    public TItem GetItem(Guid itemId)
    {
      if (itemId != Guid.Empty)
      {
        if (Collection.TryGetValue(itemId, out var val))
          return val;
      }
      return default(TItem);
    }

    /// <summary>
    /// Returns the first entry in dictionary order, even when that entry is unsupported on this
    /// platform.
    /// </summary>
    public TItem GetFirstItem()
    {
      foreach(var item in Collection)
        return item.Value;
      return default(TItem);
    }

    public void Iterate(Action<Guid, TItem> func)
    {
      foreach (var keypair in Collection)
      {
        if(RuiCurrentSupportedPlatform.IsSupported(keypair.Value.SupportedPlatforms))
          func(keypair.Key, keypair.Value);
      }
    }

    public void Iterate(Func<Guid, TItem, bool> func)
    {
      foreach (var keypair in Collection)
      {
        if (RuiCurrentSupportedPlatform.IsSupported(keypair.Value.SupportedPlatforms))
          if(!func(keypair.Key, keypair.Value)) break;
      }
    }

    /// <summary>
    /// A null item or an empty id is ignored. A repeated id overwrites the earlier item.
    /// </summary>
    public void AddItem(Guid itemId, TItem item)
    {
      if (itemId != Guid.Empty && item != null)
        Collection[itemId] = item;
    }

    public void AddItem(TItem item) => AddItem(item.Id, item);

    /// <summary>
    /// Returns false for Guid.Empty or an unknown id.
    /// </summary>
    public bool RemoveItem(Guid itemId)
    {
      return itemId != Guid.Empty && Collection.ContainsKey(itemId) && Collection.Remove(itemId);
    }

    public bool ContainsItem(Guid itemId)
    {
      return itemId != Guid.Empty && Collection.ContainsKey(itemId);
    }

    public int Count => Collection.Where(item => RuiCurrentSupportedPlatform.IsSupported(item.Value.SupportedPlatforms)).Count();

    /// <summary>
    /// Checks the raw table, so a table that holds only unsupported items has Count 0 while IsEmpty
    /// is false.
    /// </summary>
    public bool IsEmpty => Collection.Count < 1;

    /// <summary>
    /// The non-generic enumerator yields key/value pairs, while the generic one yields only the
    /// items.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() => Collection.GetEnumerator();

    IEnumerator<TItem> IEnumerable<TItem>.GetEnumerator()
    {
      return Collection.Values.GetEnumerator();
    }

    public RuiFile File { get; }
    public Guid Id { get; set; }

    public RuiSupportedPlatform SupportedPlatforms { get; set; } = RuiSupportedPlatform.Both;
    public Dictionary<string, object> UserAttributes { get; } = new Dictionary<string, object>();

    private RuiText _text;
    /// <summary>
    /// Created on first access, so Text is never null.
    /// </summary>
    public RuiText Text => _text = _text ?? new RuiText();
  }
}
