/*
 * Packages a reference to a tab panel collection item for drag and drop, then resolves it back to
 * the live item when it is dropped. It carries three values: the owning collection's serial
 * number, the item id and the display text. GetDataObject builds an Eto DataObject that holds the
 * text and this instance under a fixed key, and FromDragEventArgs and IsDragging look for that
 * key. GetObjectData and the serialization constructor carry the three values through
 * serialization. OnDragging picks Copy or Move from the modifier keys, and OnDrop then moves the
 * item or adds a copy to the target collection and positions it relative to the target item.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Only the serial number, id and text are serialized, so the live item is looked up again
  /// through Collection and CollectionItem instead of being carried.
  /// </summary>
  [Serializable]
  class CollectionItemDragData : ISerializable
  {
    /// <summary>
    /// Format name under which the instance is stored in the DataObject and by which the static
    /// helpers recognise a drag of this kind.
    /// </summary>
    private const string Key = "17c58173-a602-4e62-940c-649a4ad433e1";
    private DataObject _dataObject;

    public CollectionItemDragData(TabPanelCollectionItem collectionItem)
    {
      RuntimeSerialNumber = collectionItem.Collection.RuntimeSerialNumber;
      RuntimeId = collectionItem.RuntimeId;
      Text = collectionItem.LocalizedText;
    }

    public string Text { get; }
    uint RuntimeSerialNumber { get; }
    Guid RuntimeId { get; }

    /// <summary>
    /// Built once and cached, so repeated calls return the same DataObject. The fallback to an
    /// empty string keeps a text payload even when the item has no localized text.
    /// </summary>
    public DataObject GetDataObject()
    {
      if (_dataObject == null)
      {
        _dataObject = new DataObject
        {
          Text = Text ?? string.Empty
        };
        _dataObject.SetObject(this, Key);
      }
      return _dataObject;
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue(nameof(RuntimeSerialNumber), RuntimeSerialNumber, typeof(uint));
      info.AddValue(nameof(RuntimeId), RuntimeId, typeof(Guid));
      info.AddValue(nameof(Text), Text, typeof(string));
    }

    /// <summary>
    /// Each value is set only when the stored object has the expected type, so otherwise the
    /// property keeps its default of 0, Guid.Empty or null.
    /// </summary>
    public CollectionItemDragData(SerializationInfo info, StreamingContext context)
    {
      if(info.GetValue(nameof(RuntimeSerialNumber), typeof(uint)) is uint runtimeSerialNumber)
        RuntimeSerialNumber = runtimeSerialNumber;
      if (info.GetValue(nameof(RuntimeId), typeof(Guid)) is Guid runtimeId)
        RuntimeId = runtimeId;
      if (info.GetValue(nameof(Text), typeof(string)) is string text)
        Text = text;
    }

    /// <summary>
    /// Looked up on each access rather than stored, and CollectionItem yields null when the
    /// collection cannot be found.
    /// </summary>
    public TabPanelCollection Collection => TabPanelCollections.FromRuntimeId(RuntimeSerialNumber);
    public TabPanelCollectionItem CollectionItem => Collection?.ItemFromRuntimeId(RuntimeId);

    public static CollectionItemDragData FromDragEventArgs(DragEventArgs e)
    {
      return e.Data.GetObject(Key) as CollectionItemDragData;
    }

    public static bool IsDragging(DragEventArgs e)
    {
      return e.Data.Contains(Key);
    }

    /// <summary>
    /// Holding a key in ControlKeyMap gives Copy, and with no such modifier the drop moves.
    /// </summary>
    public static DragEffects GetDragEffects(DragEventArgs e)
    {
      if ((e.Modifiers & TabPanelControls.ControlKeyMap) != Keys.None)
        return DragEffects.Copy;
      return DragEffects.Move;
    }

    internal static void OnDragging(DragEventArgs e)
    {
      if (IsDragging(e))
        e.Effects = GetDragEffects(e);
    }

    /// <summary>
    /// Returns true when a move happened or when a copy increased the target's Count.
    /// </summary>
    internal bool OnDrop(DragEffects effects, TabPanelCollection collection, TabPanelCollectionItem item)
    {
      var result = false;
      var draggedItem = CollectionItem;


      // A move into a different collection first transfers the tab, then reorders it against item
      // if one was hit. The result is true even when no item was given.
      if (draggedItem != null && effects == DragEffects.Move)
      {
        // if we can move an item here, move it!
        if (Collection != collection)
          collection.MoveTabHere(draggedItem);

        if (item != null)
          collection.MoveItem(draggedItem, item);
        
        result = true;
      }
      else if (draggedItem != null && effects == DragEffects.Copy && Collection != collection && draggedItem != null)
      {
        // Success is judged from this count: 4 items before and 5 after means the copy was added,
        // and only then is the newest entry, the last in Items, moved against item.
        var numItemsBefore = collection.Count;

        // if copying is desired, copy the id from it into our new tabpanel!
        if (draggedItem is ToolBarTabPanelCollectionItem toolBar)
        {
          if (toolBar.ToolBar != null) 
            collection.AddToolBar(((ToolBarTabPanelCollectionItem)draggedItem).ToolBar, Guid.Empty, Guid.Empty, Guid.Empty);
          NewToolBarTabPanelCollectionItem.InformRalsavex("For some reason there was an OLD toolbar. How did you get here? Write down your steps into a YouTrack please!");
        }
        else if(draggedItem is NewToolBarTabPanelCollectionItem newToolBar)
          collection.AddNewToolBar(newToolBar.FileId, newToolBar.ToolBar.Id, Guid.Empty, Guid.Empty, Guid.Empty);
        else
          collection.AddTabPanel(draggedItem.Id);

        result = collection.Count > numItemsBefore;
        if (result && item != null)
          collection.MoveItem(collection.Items.Last(), item);
      }

      return result;
    }
  }
}
