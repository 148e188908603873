/*
 * Models a menu as a tree. Parsing creates a RuiMenuItem for each menu_item child and a nested
 * RuiMenu for each menu child, and stores each one under its id in Collection. Write walks the
 * same tree depth first, writing each child inside the menu element. A top-level menu is built
 * from a RuiMenuCollection and has no parent menu. Nested menus record their parent through
 * RuiMenuObject.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  #region menu
  class RuiMenu: RuiMenuObject
  {
    public Dictionary<Guid, RuiMenuObject> Collection { get; } = new Dictionary<Guid, RuiMenuObject>();

    /// <summary>
    /// A top-level menu passes null as its parent menu and keeps the owning collection instead.
    /// </summary>
    internal RuiMenu(RuiMenuCollection collection):base(null)
    {
      ParentCollection = collection;
    }
    internal RuiMenu(RuiMenu parentMenu):base(parentMenu)
    {}

    #region Parse / Write

    internal override void Write(XmlWriter writer)
    {
      writer.WriteStartElement("menu");

      WriteAttributes(writer);
      // ExtendRhinoMenu is written after the id attributes and before any child element, as XML
      // requires.
      writer.WriteAttributeValue(Key.ExtendRhinoMenu, ExtendRhinoMenu);
      base.Write(writer);

      foreach (var item in Collection)
        item.Value.Write(writer);

      writer.WriteEndElement();
    }

    protected override bool ParseAttribute(XmlReader reader)
    {
      // This handler returns true, while the RuiMenuObject handler for the same attribute name
      // returns false. The Parse loop ignores both results.
      if (reader.Name == Key.ExtendRhinoMenu)
      {
        ExtendRhinoMenu = reader.Value;
        return true;
      }

      return base.ParseAttribute(reader);
    }

    protected override bool ParseElement(XmlReader reader)
    {
      bool success = true;
      switch (reader.Name)
      {
        case Key.Item:
          {
            var item = new RuiMenuItem(this);
            success = item.Parse(reader);
            // Children that fail to parse are not stored. A child whose id is already present
            // overwrites the earlier sibling, whether it is an item or a submenu.
            if (success)
              Collection[item.Id] = item;
            else
              (item as IDisposable)?.Dispose();
          }
          break;
        case "menu":
          {
            var m = new RuiMenu(this);
            success = m.Parse(reader);
            if (success)
              Collection[m.Id] = m;
            else
              (m as IDisposable)?.Dispose();
          }
          break;
        default:
          success = base.ParseElement(reader);
          break;
      }
      return success;
    }

    #endregion

    #region Key

    public static class Key
    {
      public const string Item = "menu_item";
      public const string ExtendRhinoMenu = "ExtendRhinoMenu";
    }

    #endregion

    public RuiMenuCollection ParentCollection { get; }
    public RuiMenu Menu { get; }
  }
  #endregion
}
