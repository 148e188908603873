/*
 * Holds one saved tab collection read from a layout XML stream: collection attributes, the name,
 * removed-item pairs and an ordered queue of toolbar and panel items. Read creates an instance and
 * parses the element at the reader's position, and ReadItem turns each tool_bar or panel child
 * into an Item. PlacementFileDockBar consumes the result to build or extend a live
 * TabPanelCollection, using queue order as tab order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml;
using static Rhino.UI.Internal.RuiIo.XmlReaderExtension;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  class PlacementFileTabCollection
  {
    /// <summary>
    /// One saved tab. Toolbar items use ToolBarFile and ToolBarId plus the sidebar ids; panel items
    /// use Id and, optionally, PlugInId.
    /// </summary>
    public class Item
    {
      public bool IsToolBar { get; set; }
      public Guid ToolBarFile { get; set; } = Guid.Empty;
      public Guid ToolBarId { get; set; } = Guid.Empty;

      public Guid SideBarCollectionId { get; set; } = Guid.Empty;
      public Guid SideBarFileId { get; set; } = Guid.Empty;
      public Guid SideBarId { get; set; } = Guid.Empty;

      public Guid PlugInId { get; set; } = Guid.Empty;
      public Guid Id { get; set; } = Guid.Empty;
      public string EnglishCaption { get; set; }
      public string LocalCaption { get; set; }
    }

    /// <summary>
    /// Parses the element the reader is on and returns the filled collection, which is never null.
    /// </summary>
    public static PlacementFileTabCollection Read(XmlReader reader)
    {
      PlacementFileTabCollection coll = new PlacementFileTabCollection();
      coll.ReadCollection(reader);
      return coll;
    }
    /// <summary>
    /// Guid pairs taken from the Item1 and Item2 attributes of removed_item elements; a pair with
    /// an empty Item1 is not kept.
    /// </summary>
    internal List<Tuple<Guid, Guid>> RemovedItems { get; } = new List<Tuple<Guid, Guid>>();

    public ConcurrentQueue<Item> Items { get; } = new ConcurrentQueue<Item>();

    public RuiText Name { get; private set; } = new RuiText();

    public Guid SelectedItemId { get; private set; } = Guid.Empty;

    public TabPanelCollecitonType CollectionType { get; private set; } = TabPanelCollecitonType.Anything;

    public bool CanBeEmpty { get; set; }
    public bool TornOff { get; set; }
    /// <summary>
    /// Defaults to true, so the parent's display style is used unless the file says otherwise.
    /// </summary>
    public bool DisplayStyleFromParent { get; set; } = true;
    public TabControlDisplayStyle DisplayStyle { get; private set; }
    internal PlacementFileTabCollection() { }

    private bool ReadCollection(XmlReader reader)
    {
      // Children are read until an element at or above this depth appears or the stream ends.
      int initialdepth = reader.Depth;
      while(reader.MoveToNextAttribute())
      {
        switch(reader.Name)
        {
          case keys.name:
            this.Name.Text = reader.Value;
            break;
          case keys.can_be_empty:
            this.CanBeEmpty = reader.ValueToBool(false);
            break;
          case keys.torn_off:
            this.TornOff = reader.ValueToBool(false);
            break;
          // Only the id is stored; whether it names a real item is settled when the live
          // collection is built.
          case keys.selected_item:
            this.SelectedItemId = reader.ValueToGuid();
            break;
          case "type":
            this.CollectionType = reader.ValueToEnum(this.CollectionType);
            break;
          case keys.display_style_from_parent:
            DisplayStyleFromParent = reader.ValueToBool(DisplayStyleFromParent);
            break;
          case keys.display_style:
            DisplayStyle = reader.ValueToEnum(DisplayStyle);
            break;
          default:
            reader.Read();
            break;
        }
      }
      reader.Read();
      do
      {
        if(reader.NodeType == XmlNodeType.Element)
        {
          if(reader.Depth <= initialdepth)
            return true;

          switch(reader.Name)
          {
            // A name child element is read after the name attribute, into the same Name object.
            case keys.name:
              this.Name.Read(reader);
              break;
            case keys.removed_item:
              {
                var guid = reader.GetGuidAttribute(keys.Item1);
                if(!guid.IsEmpty())
                  RemovedItems.Add(new Tuple<Guid, Guid>(guid, reader.GetGuidAttribute(keys.Item2)));
                reader.Read();
              }
              break;
            case keys.tool_bar:
              ReadItem(reader, true);
              break;
            case keys.panel:
              ReadItem(reader, false);
              break;
            default:
              {
                reader.Read();
              }
              break;
          }
        }
        else
          reader.Read();
      } while(!reader.EOF);

      return true;
    }

    /// <summary>
    /// Reads one item's attributes, skipping unknown ones. The item is queued even when its guid
    /// attribute is missing.
    /// </summary>
    private void ReadItem(XmlReader reader, bool isToolBar)
    {
      Item item = new Item { IsToolBar = isToolBar };
      while(reader.MoveToNextAttribute())
      {
        switch(reader.Name)
        {
          case keys.file:
            item.ToolBarFile = reader.ValueToGuid();
            break;
          case keys.side_bar_colletion:
            item.SideBarCollectionId = reader.ValueToGuid();
            break;
          case keys.side_bar_file:
            item.SideBarFileId = reader.ValueToGuid();
            break;
          case keys.side_bar:
            item.SideBarId = reader.ValueToGuid();
            break;
          case keys.plug_in:
            item.PlugInId = reader.ValueToGuid();
            break;
          case keys.guid:
            // The same guid attribute fills ToolBarId for toolbars and Id for panels.
            if(isToolBar)
              item.ToolBarId = reader.ValueToGuid();
            else
              item.Id = reader.ValueToGuid();
            break;
          case keys.name:
            item.EnglishCaption = reader.Value;
            break;
          case keys.localized_name:
            item.LocalCaption = reader.Value;
            break;
          default:
            {
              reader.Read();
            }
            break;
        }
      }

      // Queue order follows the file and becomes tab order when the collection is built.
      this.Items.Enqueue(item);

      reader.Read();

    }
  }
}
