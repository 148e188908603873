/*
 * Packages a dragged toolbar or tab panel as an identifier pair plus display text, placed in an
 * Eto DataObject under a fixed key, so drag targets can recognise and rebuild it. During a drag,
 * the static helpers look for that key to set the drag effect. On drop, OnDrop adds the matching
 * toolbar or panel to a collection and moves it before the item it was dropped on. The class can
 * also be written to and read from a SerializationInfo.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  [Serializable]
  class ToolBarPaenlDragData : ISerializable
  {
    /// <summary>
    /// Built lazily by GetDataObject and reused afterwards, so every call returns the same
    /// DataObject carrying this instance.
    /// </summary>
    DataObject _dataObject;

    public ToolBarPaenlDragData(string text, Guid id1, Guid id2, bool isToolBar)
    {
      Text = text;
      IsToolBar = isToolBar;
      Id1 = id1;
      Id2 = id2;
      Effect = DragEffects.Link;
    }

    public DragEffects Effect { get; }

    public string Text { get; }

    public bool IsToolBar { get; }

    public Guid Id1 { get; }
    public Guid Id2 { get; }

    static string Key
    {
      get
      {
        // use a unique key
        return "6ca953f5-ea70-4365-abd8-975169018444";
      }
    }

    /// <summary>
    /// Null Text becomes an empty string in the data object. The instance itself is stored under
    /// Key, which is what IsDragging and FromDragEventArgs look for.
    /// </summary>
    public DataObject GetDataObject()
    {
      if (_dataObject == null)
      {
        _dataObject = new DataObject
        {
          Text = Text ?? ""
        };
        _dataObject.SetObject(this, Key);
      }

      return _dataObject;
    }

    // For serialization:

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue(nameof(Id1), Id1, typeof(Guid));
      info.AddValue(nameof(Id2), Id2, typeof(Guid));
      info.AddValue(nameof(IsToolBar), IsToolBar, typeof(bool));
      info.AddValue(nameof(Text), Text, typeof(string));
      info.AddValue(nameof(Effect), Effect, typeof(DragEffects));
    }

    /// <summary>
    /// Each value is assigned only when the stored object has the expected type. Otherwise the
    /// property keeps its default, such as Guid.Empty or false.
    /// </summary>
    public ToolBarPaenlDragData(SerializationInfo info, StreamingContext context)
    {
      if (info.GetValue(nameof(Id1), typeof(Guid)) is Guid id1)
        Id1 = id1;
      if (info.GetValue(nameof(Id2), typeof(Guid)) is Guid id2)
        Id2 = id2;
      if (info.GetValue(nameof(IsToolBar), typeof(bool)) is bool isToolBar)
        IsToolBar = isToolBar;
      if (info.GetValue(nameof(Text), typeof(string)) is string text)
        Text = text;
      if (info.GetValue(nameof(Effect), typeof(DragEffects)) is DragEffects effect)
        Effect = effect;
    }

    /// <summary>
    /// For toolbars, Id1 names the file and Id2 the toolbar within it. The result is null for a tab
    /// panel, an unknown file or an unknown toolbar.
    /// </summary>
    public ToolBarController ToolBar
    {
      get
      {
        if (!IsToolBar)
          return null;

        var fileController = ToolBarFileController.FromFileId(Id1);
        return fileController?.ToolBars.GetItem(Id2);
      }
    }

    public static bool IsDragging(DragEventArgs e)
    {
      return e.Data.Contains(Key);
    }

    public static ToolBarPaenlDragData FromDragEventArgs(DragEventArgs e)
    {
      return e.Data.GetObject(Key) as ToolBarPaenlDragData;
    }

    public static DragEffects GetDragEffects(DragEventArgs e)
    {
      // If the payload under Key can't be read as this type, the event's current effects are kept.
      return FromDragEventArgs(e)?.Effect ?? e.Effects;
    }

    internal static void OnDragging(DragEventArgs e)
    {
      if (IsDragging(e))
      {
        e.Effects = GetDragEffects(e);
      }
    }

    /// <summary>
    /// A drop counts as successful only if the collection grew. For example, a count going from 4
    /// to 4 means nothing was added, and no move happens.
    /// </summary>
    internal bool OnDrop(TabPanelCollection collection, TabPanelCollectionItem item)
    {
      bool canWork = false;
      if (null != collection)
      {
        int count = collection.Count; 

        if (IsToolBar)
        {
          var toolBar = ToolBar;
          if (null != toolBar)
          {
            collection.AddToolBar(toolBar, Guid.Empty, Guid.Empty, Guid.Empty, false);
          }
        }
        else
        {
          collection.AddTabPanel(Id1);
        }
        canWork = collection.Count > count;
        if (canWork && item is not null)
        {
          // the new item is always added to the end of the collection, but we typically want it before another
          collection.MoveItem(collection.Items.Last(), item);
        }
      }
      return canWork;
    }
  }
}
