/*
 * Keeps a list of toolbar objects for one section of a toolbar file, reads and writes that section
 * as XML, and tracks the ids of deleted items. Subclasses supply the element names and say how
 * each item is read, written, looked up in a RUI file or created on demand. Read fills Collection
 * and DeletedIds from a reader positioned on the section element. Write emits the items and then a
 * deleted_items block. Setting Modified to true also marks the owning ToolBarFileController as
 * modified.
 */
#pragma warning disable CA1308 // Normalize strings to uppercase
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  internal abstract class DictionaryController<T> where T : ToolBarObject
  {
    /// <summary>
    /// Taken around Collection in Write, DeleteItem and both Iterate overloads.
    /// </summary>
    protected object Lock { get; } = new object();
    protected List<T> Collection { get; } = new List<T>();
    /// <summary>
    /// Ids removed through DeleteItem or read from a deleted_items block; IsDeleted and GetItem
    /// consult it so these ids resolve to nothing.
    /// </summary>
    protected ConcurrentBag<Guid> DeletedIds { get; } = new ConcurrentBag<Guid>();
    protected abstract string Key { get; }
    protected abstract string ItemKey { get; }

    protected abstract IRuiSimpleObject GetItemFromRuiFile(RuiFile file, Guid id);
    protected abstract void WriteItem(RhinoDoc doc, XmlWriter writer, Guid Id, T item);
    protected abstract T ReadItem(XmlReader reader);
    protected abstract T GetItemAdd(Guid id);
    protected DictionaryController(ToolBarFileController file)
    {
      File = file;
    }
    public ToolBarFileController File { get; }
    /// <summary>
    /// Output shape: a Key element holding any subclass attributes, one entry per item, then an
    /// optional deleted_items block of delete_item elements with a guid attribute.
    /// </summary>
    public void Write(RhinoDoc doc, XmlWriter writer, bool writeDeletedItems = true)
    {
      writer.WriteStartElement(Key);
      WriteAttributes(doc, writer);
      lock (Lock)
      {
        foreach (var item in Collection)
          WriteItem(doc, writer, item.Id, item);
      }

      if (DeletedIds.Count > 0 && writeDeletedItems)
      {
        writer.WriteStartElement("deleted_items");
        var ruiFile = File?.File;
        foreach (var id in DeletedIds)
        {
          // When a RUI file is available, a deleted id is written only if that file still has an
          // item with it; with no File or no RUI file every deleted id is written.
          if (ruiFile != null && GetItemFromRuiFile(ruiFile, id) == null)
            continue;
          writer.WriteStartElement("delete_item");
          writer.WriteAttributeValue("guid", id);
          writer.WriteEndElement();
        }

        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    protected virtual void WriteAttributes(RhinoDoc doc, XmlWriter writer)
    {
    }

    /// <summary>
    /// Expects the reader on the section's start element. Child elements named ItemKey become
    /// items, deleted_items is handed to ReadDeletedItems, and any other node just advances the
    /// reader. Always returns true.
    /// </summary>
    public bool Read(XmlReader reader, RuiFile ruiFile)
    {
      var currentDepth = reader.Depth;
      reader.Read();
      var finished = false;
      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          // Reaching an element at or above the starting depth means the section has been left, so
          // the loop stops without consuming it.
          if (reader.Depth <= currentDepth)
            finished = true;
          else
          {
            if (ItemKey.Equals(reader.Name, StringComparison.Ordinal))
              ReadItem(reader, ruiFile);
            else if ("deleted_items".Equals(reader.Name, StringComparison.Ordinal))
              ReadDeletedItems(reader, ruiFile);
            else
              reader.Read();
          }
        }
        else if (reader.NodeType == XmlNodeType.EndElement && reader.Depth < currentDepth)
          finished = true;
        else
          reader.Read();
      } while (!finished && !reader.EOF);

      // Having any items or deleted ids after reading counts as a change, which then propagates to
      // the file.
      if ((!Modified && Collection.Count > 0) || DeletedIds.Count > 0)
        Modified = true;
      if (Modified)
        File.Modified = true;

      return true;
    }

    /// <summary>
    /// Reads delete_item children until the reader leaves the block; guids that are missing,
    /// unparseable, empty or already listed are ignored.
    /// </summary>
    protected void ReadDeletedItems(XmlReader reader, RuiFile ruiFile)
    {
      var currentDepth = reader.Depth;
      reader.Read();
      do
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            {
              if (reader.Depth <= currentDepth)
                return;
              if (reader.Name == "delete_item")
              {
                var g = reader.GetAttribute("guid");
                if (g != null && Guid.TryParse(g, out var id) && !id.IsEmpty() && !IsDeleted(id))
                {
                  DeletedIds.Add(id);
                  Modified = true;
                }
              }

              reader.Read();
            }
            break;

          case XmlNodeType.EndElement:
            {
              if (reader.Depth <= currentDepth)
                return;
              reader.Read();
            }
            break;
          default:
            {
              reader.Read();
            }
            break;
        }
      } while (!reader.EOF);
    }

    /// <summary>
    /// Adds the item that the subclass parsed and marks both this controller and the file modified;
    /// a null result is dropped and reported as false.
    /// </summary>
    private bool ReadItem(XmlReader reader, RuiFile ruiFile)
    {
      var item = ReadItem(reader);
      if (item != null)
      {
        Modified = true;
        File.Modified = true;
        Collection.Add(item);
      }
      return item != null;
    }

    protected bool CollectionTryGetValue(Guid id, out T value)
    {
      // An empty id short-circuits to null without scanning the list.
      value = id.IsEmpty() ? null : Collection.FirstOrDefault(x => x.Id == id);
      return value != null;
    }

    protected bool CollectionRemove(T item)
    {
      var index = Collection.IndexOf(item);
      if (index >= 0)
        Collection.RemoveAt(index);
      return index >= 0;
    }

    /// <summary>
    /// Removes only the first item with a matching id; an empty id is rejected up front.
    /// </summary>
    protected bool CollectionRemove(Guid id)
    {
      if (id.IsEmpty())
        return false;

      for (int i = 0, len = Collection.Count; i < len; i++)
      {
        if (Collection[i].Id == id)
        {
          Collection.RemoveAt(i);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// True when every item is flagged IsDeleted or the list is empty.
    /// </summary>
    public bool IsEmpty => GetFirstItem() == null;

    public T GetFirstItem()
    {
      T rc = null;
      Iterate(
        (id, item) =>
        {
          if (item.IsDeleted)
            return true; // continue interate
          rc = item;
          return false; // stop iterating
        });
      return rc;
    }

    /// <summary>
    /// Resolution order: an empty or deleted id gives null, an existing item is returned, otherwise
    /// the subclass's GetItemAdd is asked to supply one.
    /// </summary>
    public virtual T GetItem(Guid id)
    {
      if (id.IsEmpty())
        return null;
      if (IsDeleted(id))
        return null;
      CollectionTryGetValue(id, out var item);
      if (item == null)
        item = GetItemAdd(id);
      return item;
    }

    public virtual int IndexOf(Guid id)
    {
      if (id.IsEmpty())
        return -1;
      // Goes through GetItem, so an id that GetItemAdd resolves but that is not in Collection
      // still gives -1 from IndexOf.
      var item = GetItem(id);
      if (item == null)
        return -1;
      return Collection.IndexOf(item);
    }

    /// <summary>
    /// Acts only on ids currently in Collection. The removed item is flagged IsDeleted, and its id
    /// is recorded once when addToDeletedItemList is set.
    /// </summary>
    public void DeleteItem(Guid itemId, bool addToDeletedItemList)
    {
      lock (Lock)
      {
        if (!itemId.IsEmpty() && CollectionTryGetValue(itemId, out var item))
        {
          if (CollectionRemove(itemId))
          {
            item.IsDeleted = true;
            if (addToDeletedItemList && !DeletedIds.Contains(itemId))
              DeletedIds.Add(itemId);
            Modified = true;
          }
        }
      }
    }

    private bool _modified;
    public bool Modified
    { 
      get => _modified;
      // Only a true value is pushed to File; clearing this flag leaves the file's state alone.
      set
      {
        _modified = value;
        if (value && File != null)
          File.Modified = true;
      }
    }

    public void Iterate(Action<Guid, T> func)
    {
      InitializeIterator();
      lock (Lock)
      {
        foreach (var item in Collection)
          func(item.Id, item);
      }
    }

    /// <summary>
    /// Returns false as soon as the callback returns false, and true after visiting every item.
    /// </summary>
    public bool Iterate(Func<Guid, T, bool> func)
    {
      InitializeIterator();
      lock (Lock)
      {
        foreach (var item in Collection)
        {
          if (!func(item.Id, item))
            return false;
        }
      }
      return true;
    }

    protected virtual void InitializeIterator()
    {

    }
    protected bool IteratorInitialized { get; set; }

    public bool IsDeleted(Guid id)
    {
      return !id.IsEmpty() && DeletedIds.Contains(id);
    }
  }
}
