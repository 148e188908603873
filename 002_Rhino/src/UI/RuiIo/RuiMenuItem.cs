/*
 * Represents a single menu entry that refers to a macro by id. The item type and the enabled,
 * checked and demand-load flags come from attributes, and the macro and macro library ids come
 * from child elements. Write emits a menu_item element in which each optional attribute appears
 * only when it differs from its default. The base texts follow, then the macro id.
 */
using System;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  #region item
  class RuiMenuItem: RuiMenuObject
  {
    #region Constructor
    internal RuiMenuItem(RuiMenu parentMenu):base(parentMenu)
    {}
    #endregion

    #region Constants

    public static class Key {
      public const string Macro = "macro_id";
      public const string ItemType = "item_type";
      public const string Enabled = "enabled";
      public const string Checked = "checked";
      public const string DemandLoadUpdatePlugIn = "DemandLoadUpdatePlugIn";
      public const string MacroLibraryId = "macro_lib_id";
    }

    #endregion

    #region Properties
    public Guid MacroId { get; set; }
    public Guid MacroLibraryId { get; set; }
    public MenuItemType ItemType { get; private set; }
    /// <summary>
    /// Enabled starts true, so Write emits the enabled attribute only when it is false, and checked
    /// or demand-load only when they are true.
    /// </summary>
    public bool Enabled { get; set; } = true;
    public bool Checked { get; set; }
    public bool DemandLoadUpdatePlugIn { get; set; }
    #endregion
    #region Parse / Write

    internal override void Write(XmlWriter writer)
    {
      writer.WriteStartElement(RuiMenu.Key.Item);

      WriteAttributes(writer);
      if (ItemType != MenuItemType.Invalid)
        writer.WriteAttributeString(Key.ItemType, ItemType.ToString().ToLowerInvariant());
      if (!Enabled)
        writer.WriteAttributeValue(Key.Enabled, Enabled);
      if (Checked)
        writer.WriteAttributeValue(Key.Checked, Checked);
      if (DemandLoadUpdatePlugIn)
        writer.WriteAttributeValue(Key.DemandLoadUpdatePlugIn, DemandLoadUpdatePlugIn);
      writer.WriteAttributeValue(RuiMenu.Key.ExtendRhinoMenu, ExtendRhinoMenu);

      base.Write(writer);

      // The macro id is written as the last child element, after the texts.
      writer.WriteValue(Key.Macro, MacroId);
      writer.WriteEndElement();
    }

    public override string ToString()
    {
      // Separators have no meaningful text, so they print their type name instead.
      if (ItemType == MenuItemType.Separator)
        return ItemType.ToString();
      return base.ToString();
    }

    /// <summary>
    /// Attributes not listed here fall through to RuiMenuObject, which handles ExtendRhinoMenu
    /// before RuiObject sees the rest.
    /// </summary>
    protected override bool ParseAttribute(XmlReader reader)
    {
      switch (reader.Name)
      {
        case Key.ItemType:
          ItemType = MenuItemTypeStyleString.FromString(reader.Value, ItemType);
          break;
        case Key.Enabled:
          Enabled = reader.ValueToBool(Enabled);
          break;
        case Key.Checked:
          Checked = reader.ValueToBool(Checked);
          break;
        case Key.DemandLoadUpdatePlugIn:
          DemandLoadUpdatePlugIn = reader.ValueToBool(DemandLoadUpdatePlugIn);
          break;
        default:
          return base.ParseAttribute(reader);
      }

      return true;
    }

    protected override bool ParseElement(XmlReader reader)
    {
      bool success = true;
      switch (reader.Name)
      {
        case Key.Macro:
          MacroId = reader.GetGuidValue();
          break;
        case Key.MacroLibraryId:
          MacroLibraryId = reader.GetGuidValue();
          break;
        default:
          success = base.ParseElement(reader);
          break;
      }

      return success;
    }

    #endregion
  }
  #endregion
}
