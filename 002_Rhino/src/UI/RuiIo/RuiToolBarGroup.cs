/*
 * Represents one toolbar group element: it reads its own attributes and the dock_bar_info child,
 * passes other children to the base class, and writes itself back out. Group items are created
 * through NewChildItem and stored in the inherited Collection, which Write emits after the group's
 * attributes and before the dock bar info.
 */
using System;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  internal class RuiToolBarGroup : RuiObjectWithCollection<RuiToolBarGroupItem>
  {
    /// <summary>
    /// These two overrides supply the item element name and create items whose Group is this group.
    /// </summary>
    protected override string ChildElementName => Key.Item;
    protected override RuiToolBarGroupItem NewChildItem() => new RuiToolBarGroupItem(this);
    internal RuiToolBarGroup(RuiToolBarGroupCollection collection)
    {
      GroupCollection = collection;
    }

    /// <summary>
    /// Hides the base Key class, so Key.Item inside this class resolves to these names.
    /// </summary>
    new public static class Key
    {
      public const string Item = "tool_bar_group_item";
      /// <summary>
      /// Read into and written from ActiveToolBarId.
      /// </summary>
      public const string ActiveToolBarGroupId = "active_tool_bar_group";
      public const string PointFloating = "point_floating";
      public const string HideSingleTab = "hide_single_tab";
      public const string SingleFile = "single_file";
      public const string DockBarId = "dock_bar_guid";
      public const string DockBarId32 = "dock_bar_guid32";
      public const string DockBarId64 = "dock_bar_guid64";
      public const string DocBarInfo = "dock_bar_info";
    }
    public RuiToolBarGroupCollection GroupCollection { get; }
    public Guid BitmapId { get; private set; }
    public Guid ActiveToolBarId { get; set; } = Guid.Empty;
    public System.Drawing.Point PointFloating { get; set; } = System.Drawing.Point.Empty;
    public bool HideSingleTab { get; set; } = false;
    public bool SingleFile { get; set; } = false;
    public Guid DockBarId { get; set; } = Guid.Empty;
    public Guid DockBarId32 { get; set; } = Guid.Empty;
    public Guid DockBarId64 { get; set; } = Guid.Empty;
    public RuiDockBarInfo DockBarInfo { get; private set; }

    
    internal override void Write(XmlWriter writer)
    {
      writer.WriteStartElement("tool_bar_group");
      WriteAttributes(writer);
      // Every attribute is written even when it holds its default, such as Guid.Empty or false.
      writer.WriteAttributeValue(Key.DockBarId32, DockBarId32);
      writer.WriteAttributeValue(Key.DockBarId64, DockBarId64);
      writer.WriteAttributeValue(Key.DockBarId, DockBarId);
      writer.WriteAttributeValue(Key.ActiveToolBarGroupId, ActiveToolBarId);
      writer.WriteAttributeValue(Key.SingleFile, SingleFile);
      writer.WriteAttributeValue(Key.HideSingleTab, HideSingleTab);
      writer.WriteAttributeValue(Key.PointFloating, PointFloating);
      // The group's own attributes all come before base.Write, so they precede any child content
      // written from there on.
      base.Write(writer);

      foreach (var kvp in this.Collection)
      {
        kvp.Value.Write(writer);
      }
      // DockBarInfo is only set when parsing found a valid dock_bar_info, so a group
      // without one writes no dock_bar_info element.
      this.DockBarInfo?.Write(writer);

      writer.WriteEndElement();
    }

    protected override bool ParseElement(XmlReader reader)
    {
      var rc = true;

      // A dock_bar_info child is parsed into a new object that replaces DockBarInfo only when
      // parsing succeeds; a failure keeps the previous value and returns false to the caller.
      if (reader.Name == Key.DocBarInfo)
      {
        var dockBarInfo = new RuiDockBarInfo();
        rc = dockBarInfo.Parse(reader);
        if (rc)
          DockBarInfo = dockBarInfo;
      }
      else
        rc = base.ParseElement(reader);

      return rc;
    }

    protected override bool ParseAttribute(System.Xml.XmlReader reader)
    {
      // Unknown attribute names go to the base class; known ones return true whether or not their
      // value parsed.
      switch (reader.Name)
      {
        case Key.ActiveToolBarGroupId:
          ActiveToolBarId = reader.ValueToGuid();
          break;
        case Key.PointFloating:
          PointFloating = reader.ValueToSystemDrawingPoint(System.Drawing.Point.Empty);
          break;
        case Key.HideSingleTab:
          HideSingleTab = reader.ValueToBool(false);
          break;
        case Key.SingleFile:
          SingleFile = reader.ValueToBool(false);
          break;
        case Key.DockBarId:
          DockBarId = reader.ValueToGuid();
          break;
        case Key.DockBarId32:
          DockBarId32 = reader.ValueToGuid();
          break;
        case Key.DockBarId64:
          DockBarId64 = reader.ValueToGuid();
          break;
        default:
          return base.ParseAttribute(reader);
      }
      return true;
    }
  }
}
