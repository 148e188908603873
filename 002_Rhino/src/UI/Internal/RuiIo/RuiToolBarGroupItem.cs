/*
 * Represents one entry in a toolbar group, referring to a toolbar or side bar by id. It also
 * carries version numbers that default to -1, a menu flag and a display style, and it can be
 * cloned into another group.
 */
using System;
using Newtonsoft.Json;

namespace Rhino.UI.Internal.RuiIo
{
  class RuiToolBarGroupItem : RuiObject, IRuiObject, IRuiSimpleObject
  {
    public RuiToolBarGroup Group { get; }

    public Guid ToolBarId { get; set; } = Guid.Empty;
    public Guid SideBarId { get; set; } = Guid.Empty;
    public int MajorVersion { get; set; } = -1;
    public int MinorVersion { get; set; } = -1;

    public bool AsMenu { get; set; }
    public ItemDisplayStyle ItemDisplayStyle { get; set; }

    /// <summary>
    /// Sets only the owning group; every other property keeps its default.
    /// </summary>
    internal RuiToolBarGroupItem(RuiToolBarGroup group)
    {
      Group = group;
    }
    internal RuiToolBarGroupItem(RuiToolBarGroup group, Guid id, string text, Guid toolBarId, Guid sideBarId)
    {
      Group = group;
      Id = id;
      Text.Text = text;
      ToolBarId = toolBarId;
      SideBarId = sideBarId;
    }

    /// <summary>
    /// Keeps the same Id and copies every property onto a new item owned by the given group;
    /// CloneSimpleObject is called on the clone before the remaining fields are set.
    /// </summary>
    public RuiToolBarGroupItem Clone(RuiToolBarGroup group)
    {
      var clone = new RuiToolBarGroupItem(group, Id, Text.Text, ToolBarId, SideBarId);
      CloneSimpleObject(clone);
      clone.MajorVersion = MajorVersion;
      clone.MinorVersion = MinorVersion;
      clone.AsMenu = AsMenu;
      clone.ItemDisplayStyle = ItemDisplayStyle;
      return clone;
    }
  }
}
