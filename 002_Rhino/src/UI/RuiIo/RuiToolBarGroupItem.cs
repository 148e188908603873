/*
 * Reads and writes one tool_bar_group_item element, which names a toolbar by Id and may tie the
 * item to a sidebar group. Attributes and child elements not handled here are passed to the base
 * class, and each item keeps a reference to the group that created it.
 */
using System;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  //"tool_bar_group_item"
  internal class RuiToolBarGroupItem : RuiObject
  {
    new public static class Key
    {
      public const string MajorVersion = "major_version";
      public const string MinorVersion = "minor_version";
      public const string SideBar = "sidebar";
      public const string ToolBarId = "tool_bar_id";
      public const string AsMenu = "as_menu";
      public const string ItemDisplayMode = "tooblar_item_display_mode";

    }

    /// <summary>
    /// Fixed value written as the guid attribute of every sidebar element.
    /// </summary>
    static Guid m_sidebar_id = new Guid("{7491FFAC-EBF2-4214-BF42-D3D1E4E0F0E1}");
    internal static Guid SidebarId => m_sidebar_id;

    public Guid ToolBarId { get; private set; } = Guid.Empty;
    public Guid SideBarId { get; private set; } = Guid.Empty;
    /// <summary>
    /// -1 remains when the attribute is missing; WriteAttributes does not use the values read and
    /// always writes 1.
    /// </summary>
    public int MajorVersion { get; private set; } = -1;
    public int MinorVersion { get; private set; } = -1;
    public bool AsMenu { get; set; } = false;
    public ItemDisplayStyle ItemDisplayStyle { get; set; } = ItemDisplayStyle.None;

    /// <summary>
    /// Connection back to my parent
    /// </summary>
    public RuiToolBarGroup Group { get; }

    internal RuiToolBarGroupItem(RuiToolBarGroup group)
    {
      Group = group;
    }

    #region Write
    internal override void WriteAttributes(XmlWriter writer)
    {
      base.WriteAttributes(writer);

      writer.WriteAttributeValue(Key.MajorVersion, 1);
      writer.WriteAttributeValue(Key.MinorVersion, 1);
      // as_menu is written only when true, so a missing attribute reads back as false.
      if (AsMenu)
        writer.WriteAttributeValue(Key.AsMenu, AsMenu);
    }

    internal override void Write(XmlWriter writer)
    {
      writer.WriteStartElement("tool_bar_group_item");
      WriteAttributes(writer);
      base.Write(writer);

      // The sidebar element is written only for a non-empty SideBarId; its text is that id, and
      // its guid attribute is always SidebarId.
      WriteSidebarItem(writer, this.SideBarId);

      writer.WriteValue(Key.ToolBarId, ToolBarId);

      writer.WriteEndElement();
    }
    private void WriteSidebarItem(XmlWriter writer, Guid guidGroup)
    {
      if (guidGroup != Guid.Empty)
      {
        writer.WriteStartElement("sidebar");
        writer.WriteAttributeValue("guid", RuiToolBarGroupItem.SidebarId);
        writer.WriteString(guidGroup);
        writer.WriteEndElement();
      }
    }

    #endregion

    #region Parse

    protected override bool ParseAttribute(XmlReader reader)
    {
      switch (reader.Name)
      {
        case Key.MajorVersion:
          MajorVersion = reader.ValueToInt(-1);
          break;
        case Key.MinorVersion:
          MinorVersion = reader.ValueToInt(-1);
          break;
        case Key.AsMenu:
          AsMenu = reader.ValueToBool(false);
          break;
        case Key.ItemDisplayMode:
          // The current value is the fallback, so an unrecognised string leaves ItemDisplayStyle
          // unchanged.
          ItemDisplayStyle = ItemDisplayStyleString.FromString(reader.Value, ItemDisplayStyle);
          break;
        default:
          return base.ParseAttribute(reader);
      }
      return true;
    }

    protected override bool ParseElement(XmlReader reader)
    {
      switch (reader.Name)
      {
        case Key.ToolBarId:
          ToolBarId = reader.GetGuidValue();
          break;
        case Key.SideBar:
          // Only the value from GetGuidValue is stored; the sidebar element's guid attribute is
          // not checked here.
          SideBarId = reader.GetGuidValue();
          break;
        default:
          return base.ParseElement(reader);
      }
      return true;
    }
    #endregion
  }
}
