/*
 * Common base for menu items and submenus that ties each one to its parent menu.
 */
namespace Rhino.UI.Internal.RuiIo
{
  internal abstract class RuiMenuObject : RuiObject
  {
    protected RuiMenuObject(RuiMenu parentMenu)
    {
      ParentMenu = parentMenu;
    }

    public RuiMenu ParentMenu { get; }

    public string ExtendRhinoMenu { get; set; }
  }
}
