/*
 * Keeps a per-document set of items keyed by Guid plus a bag of deleted ids, and serializes both
 * to and from XML. Subclasses supply the element names, how one item is written or read, how to
 * look an id up in a RuiFile, and how to create a missing item on demand. Read walks the children
 * of the current element, merging items and deleted ids and raising Modified, which it copies to
 * the owning file controller. Write emits nothing when both sets are empty.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Xml;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  abstract class CollectionController<T> where T : ToolBarObject
  {
    protected abstract string Key { get; }
    protected abstract string ItemKey { get; }
    protected abstract IRuiSimpleObject GetItemFromRuiFile(RuiFile file, Guid id);
    protected ConcurrentDictionary<Guid, T> Collection { get; } = new ConcurrentDictionary<Guid, T>(); //Panel collection for current document
    protected ConcurrentBag<Guid> DeletedIds { get; } = new ConcurrentBag<Guid>(); //keep track of deleted panel ids

    protected CollectionController(ToolBarFileController file)
    {
      File = file;
    }

    public ToolBarFileController File { get; }

    public void Write(XmlWriter writer)
    {
      if (0 >= Collection.Count && 0 >= DeletedIds.Count)
        return;

      writer.WriteStartElement(Key);
      foreach (var item in Collection)
        WriteItem(writer, item.Key, item.Value);

      if (DeletedIds.Count > 0)
      {
        writer.WriteStartElement("deleted_items");
        RuiFile ruiFile = File?.File;
        foreach (var guid in DeletedIds)
        {
          // A deleted id is written only when no RUI file is loaded or that file still contains
          // the id; ids the file no longer has need no delete record.
          if (null != ruiFile && null == GetItemFromRuiFile(ruiFile, guid))
            continue;
          writer.WriteStartElement("delete_item");
          writer.WriteAttributeValue("guid", guid);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
      writer.WriteEndElement();//key
    }
    protected abstract void WriteItem(XmlWriter writer, Guid Id, T item);

    public bool Read(XmlReader reader, RuiFile ruiFile)
    {
      // Scanning stops at the next element at or above the starting depth, a sibling or ancestor,
      // or at end of input. The item and deleted-items branches do not call reader.Read here, so
      // those readers must advance the reader themselves.
      int depth = reader.Depth;
      reader.Read();
      bool bFoundEnd = false;
      do
      {
        if (reader.NodeType == XmlNodeType.Element && reader.Depth <= depth)
          bFoundEnd = true;
        else if (reader.NodeType == XmlNodeType.Element && ItemKey.Equals(reader.Name, StringComparison.Ordinal))
          ReadItem(reader, ruiFile);
        else if (reader.NodeType == XmlNodeType.Element && "deleted_items".Equals(reader.Name, StringComparison.Ordinal))
          ReadDeletedItms(reader, ruiFile);
        else
          reader.Read();
      } while (!bFoundEnd && !reader.EOF);

      //set modified flag but do not overwrite flag that was set in a previous compare
      if (!Modified)
      {
        // Anything present after reading, whether merged now or by an earlier read, marks the
        // collection modified.
        if (0 < Collection.Count || 0 < DeletedIds.Count)
          Modified = true;
      }

      if (Modified)
        File.Modified = true;

      return true;
    }

    private void ReadDeletedItms(XmlReader reader, RuiFile ruiFile)
    {
      int depth = reader.Depth;
      reader.Read();
      do
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            // An element or end tag at the starting depth or shallower ends the deleted_items
            // block; the reader is left on that node for the caller.
            if (reader.Depth <= depth)
              return;

            if (reader.Name == "delete_item")
            {
              string attributeValue = reader.GetAttribute("guid");
              // Missing or unparsable guid attributes, the empty guid and ids already recorded are
              // skipped, so a repeated id is added once.
              if (attributeValue != null && Guid.TryParse(attributeValue, out var guid) && !guid.IsEmpty() && !IsDeleted(guid))
              {
                DeletedIds.Add(guid);
                Modified = true;
              }
            }

            reader.Read();
            break;
          case XmlNodeType.EndElement:
            if (reader.Depth <= depth)
              return;
            reader.Read();
            break;
          default:
            reader.Read();
            break;
        }
      } while (!reader.EOF);
    }

    bool ReadItem(XmlReader reader, RuiFile ruiFile)
    {
      var item = ReadItem(reader);
      if (item != null)
      {
        Modified = true;
        File.Modified = true;
        // Indexer assignment replaces an existing item with the same id rather than failing as
        // TryAdd would.
        Collection[item.Id] = item;
      }
      return null != item;
    }
    protected abstract T ReadItem(XmlReader reader);

    internal virtual bool TryAdd(Guid id, T value) => !id.IsEmpty() && Collection.TryAdd(id, value);

    /// <summary>
    /// Counts through the dictionary enumeration, so index 2 returns the third enumerated value and
    /// an index past the count returns null. ConcurrentDictionary defines no order, so an index is
    /// meaningful only while the collection is unchanged.
    /// </summary>
    public virtual T ItemFromIndex(int index)
    {
      if (index < 0)
        return null;

      var i = 0;
      foreach (var item in Collection)
      {
        if (i < index)
        {
          ++i;
          continue;
        }

        return item.Value;
      }

      return null;
    }

    public bool IsEmpty => null == GetFirstItem();
    /// <summary>
    /// Stops at the first enumerated item whose IsDeleted is false; returns null when there is
    /// none, which is what IsEmpty tests.
    /// </summary>
    public T GetFirstItem()
    {
      T value = null;
      Iterate((id, item) =>
      {
        if (item.IsDeleted)
          return true;

        value = item;
        return false;
      });

      return value;
    }

    /// <summary>
    /// Deleted ids always return null; otherwise a missing entry is produced by the subclass
    /// through GetItemAdd, which may itself return null.
    /// </summary>
    public virtual T GetItem(Guid id)
    {
      if (id.IsEmpty())
        return null;

      if (IsDeleted(id))
        return null;

      Collection.TryGetValue(id, out var controller);
      if (null == controller)
        controller = GetItemAdd(id);

      return controller;
    }
    protected abstract T GetItemAdd(Guid id);


    /// <summary>
    /// Ids not in the collection are ignored. The removed object is flagged IsDeleted, and
    /// recording the id for the next Write is optional and skipped when already recorded.
    /// </summary>
    public void DeleteItem(Guid itemId, bool addToDeletedItemList)
    {
      if (itemId.IsEmpty() || !Collection.ContainsKey(itemId))
        return;

      if (Collection.TryRemove(itemId, out var removedItem))
      {
        removedItem.IsDeleted = true;
        if (addToDeletedItemList && !DeletedIds.Contains(itemId))
          DeletedIds.Add(itemId);
        Modified = true;
      }
    }

    public bool Modified { get; set; }

    /// <summary>
    /// Both overloads call InitializeIterator first so a subclass can populate the collection
    /// before enumeration; the Func overload stops at the first false and returns false.
    /// </summary>
    public void Iterate(Action<Guid, T> func)
    {
      InitializeIterator();

      foreach (var item in Collection)
      {
        func(item.Key, item.Value);
      }
    }
    public bool Iterate(Func<Guid, T, bool> func)
    {
      InitializeIterator();

      foreach (var item in Collection)
      {
        if (!func(item.Key, item.Value))
          return false;
      }

      return true;
    }
    protected virtual void InitializeIterator() { }
    protected bool IteratorInitialized { get; set; }

    public bool IsDeleted(Guid id) => !id.IsEmpty() && DeletedIds.Contains(id);
  }
}
