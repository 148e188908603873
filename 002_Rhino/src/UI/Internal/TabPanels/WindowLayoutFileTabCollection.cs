/*
 * Holds the tab list of one dock bar as read from a window layout file: the collection attributes,
 * the ordered panel and toolbar items, and pairs of removed item ids. Read builds an instance and
 * fills it through ReadCollection, which takes the attributes first and then the child elements.
 * Tool_bar and panel elements are handed to ReadItem. WindowLayoutFileDockBar later turns each
 * Item into a live tab panel or toolbar.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  internal class WindowLayoutFileTabCollection
  {
    /// <summary>
    /// One saved entry. Toolbar entries are found by ToolBarFileId and ToolBarId, and panel entries
    /// by Id, with PlugInId naming the plug-in that WindowLayoutFileDockBar loads before adding the
    /// panel.
    /// </summary>
    public class Item
    {
      public bool IsToolBar { get; set; }

      public Guid ToolBarFileId { get; set; } = Guid.Empty;

      public Guid ToolBarId { get; set; } = Guid.Empty;

      public Guid SideBarCollectionId { get; set; } = Guid.Empty;

      public Guid SideBarFileId { get; set; } = Guid.Empty;

      public Guid SideBarId { get; set; } = Guid.Empty;

      public Guid PlugInId { get; set; } = Guid.Empty;

      public Guid Id { get; set; } = Guid.Empty;

      public string EnglishCaption { get; set; }

      public string LocalCaption { get; set; }

      /// <summary>
      /// For a panel captioned Layers this gives "Layers - PLUGIN : &lt;plug-in id&gt; - ID :
      /// &lt;id&gt;"; without a caption, the caption and its dash are left out.
      /// </summary>
      public override string ToString()
      {
        string t = EnglishCaption;
        if (!string.IsNullOrEmpty(t))
          t += " - ";
        t += IsToolBar ? $"TB : {ToolBarId}" : $"PLUGIN : {PlugInId}";
        t += $" - ID : {Id}";

        return t;
      }
    }

    /// <summary>
    /// Pairs taken from the Item1 and Item2 attributes of removed_item elements; a pair whose Item1
    /// is empty is not stored.
    /// </summary>
    internal List<Tuple<Guid, Guid>> RemovedItems { get; } = new List<Tuple<Guid, Guid>>();

    public List<Item> Items { get; } = new List<Item>();

    public bool CanBeEmpty { get; set; }

    public bool TornOff { get; set; }

    public RuiText Name { get; private set; } = new RuiText();

    /// <summary>
    /// Stays Guid.Empty unless a selected_item attribute is read.
    /// </summary>
    public Guid SelectedItemId { get; private set; } = Guid.Empty;

    public TabPanelCollectionType CollectionType { get; set; } = TabPanelCollectionType.Anything;

    /// <summary>
    /// Stays true when the file has no display_style_from_parent attribute.
    /// </summary>
    public bool DisplayStyleFromParent { get; set; } = true;

    public TabControlDisplayStyle DisplayStyle { get; private set; }

    #region Constructors

    /// <summary>
    /// Internal, so instances come only from Read or from code in this namespace, such as
    /// WindowLayoutFileDockBar, which also builds them directly.
    /// </summary>
    internal WindowLayoutFileTabCollection()
    {
    }

    public static WindowLayoutFileTabCollection Read(XmlReader reader)
    {
      var tabCollection = new WindowLayoutFileTabCollection();
      tabCollection.ReadCollection(reader);

      return tabCollection;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Starts on the collection element and stops at the next element at or above its depth,
    /// leaving the reader there, or at end of input; the result is true in both cases.
    /// </summary>
    private bool ReadCollection(XmlReader reader)
    {
      var depth = reader.Depth;

      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "name":
            Name.Text = reader.Value;
            break;
          case "can_be_empty":
            CanBeEmpty = reader.ValueToBool();
            break;
          case "torn_off":
            TornOff = reader.ValueToBool();
            break;
          case "selected_item":
            SelectedItemId = reader.ValueToGuid();
            break;
          case "type":
            CollectionType = reader.ValueToEnum(CollectionType);
            break;
          case "display_style_from_parent":
            DisplayStyleFromParent = reader.ValueToBool(DisplayStyleFromParent);
            break;
          case "display_style":
            DisplayStyle = reader.ValueToEnum(DisplayStyle);
            break;
          default:
            reader.Read();
            break;
        }
      }

      // Moves from the attributes into the element content before the child loop.
      reader.Read();

      while (true)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Depth <= depth)
            return true;
          switch (reader.Name)
          {
            // A name child element is read into the same Name object, after any name attribute.
            case "name":
              RuiDeserializer.ReadRuiText(reader, Name);
              break;
            case "removed_item":
              var id = reader.GetGuidAttribute("Item1");
              if (!id.IsEmpty())
                RemovedItems.Add(new Tuple<Guid, Guid>(id, reader.GetGuidAttribute("Item2")));
              // Steps past the element whether or not the pair was kept.
              reader.Read();
              break;
            case "tool_bar":
              ReadItem(reader, true);
              break;
            case "panel":
              ReadItem(reader, false);
              break;
            default:
              reader.Read();
              break;
          }
        }
        else
        {
          reader.Read();
        }

        if (reader.EOF)
          break;
      }

      return true;
    }

    /// <summary>
    /// Builds one item from the attributes of the current element and adds it even when no
    /// attribute matched, then steps past the element.
    /// </summary>
    private void ReadItem(XmlReader reader, bool isToolBar)
    {
      var item = new Item { IsToolBar = isToolBar };
      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "file":
            item.ToolBarFileId = reader.ValueToGuid();
            break;
          case "side_bar_colletion":
            item.SideBarCollectionId = reader.ValueToGuid();
            break;
          case "side_bar_file":
            item.SideBarFileId = reader.ValueToGuid();
            break;
          case "side_bar":
            item.SideBarId = reader.ValueToGuid();
            break;
          case "plug_in":
            item.PlugInId = reader.ValueToGuid();
            break;
          // The guid attribute fills ToolBarId for a toolbar and Id for a panel, so toolbar items
          // read here keep an empty Id.
          case var _ when item.IsToolBar && reader.Name == "guid":
            item.ToolBarId = reader.ValueToGuid();
            break;
          case var _ when !item.IsToolBar && reader.Name == "guid":
            item.Id = reader.ValueToGuid();
            break;
          case "name":
            item.EnglishCaption = reader.Value;
            break;
          case "localized_name":
            item.LocalCaption = reader.Value;
            break;
          default:
            reader.Read();
            break;
        }
      }

      Items.Add(item);
      reader.Read();
    }

    #endregion
  }
}
