/*
 * Base for menus and menu items. It holds the parent menu given at construction and the
 * ExtendRhinoMenu string that both subclasses parse and write.
 */
using System.Xml;

namespace Rhino.UI.RuiIo
{
  abstract class RuiMenuObject: RuiObject
  {
    protected RuiMenuObject(RuiMenu parentMenu)
    {
      ParentMenu = parentMenu;
    }
    public RuiMenu ParentMenu { get; }
    #region Parse / Write

    protected override bool ParseAttribute(XmlReader reader)
    {
      if (reader.Name == RuiMenu.Key.ExtendRhinoMenu)
      {
        ExtendRhinoMenu = reader.Value;
        // RuiSimpleObject.Parse ignores ParseAttribute results, so returning false here does not
        // stop attribute parsing.
        return false;
      }

      return base.ParseAttribute(reader);
    }

    #endregion

    public string ExtendRhinoMenu { get; set; }
  }
}
