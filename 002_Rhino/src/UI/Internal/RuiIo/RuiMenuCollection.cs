/*
 * Top-level menus of one RuiFile, flagged by whether the file extends the Rhino menus. GetMenu
 * first tries the top-level keys and then searches inside each menu tree.
 */
using System;

namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiMenuCollection : RuiToolBarCollectionT<RuiMenu>
  {
    public static class Key
    {
      public const string Menu = "menu";
    }

    internal RuiMenuCollection(RuiFile file, bool isMenuExtension) : base(file)
    {
      ExtendRhinoMenus = isMenuExtension;
    }

    public bool ExtendRhinoMenus { get; }

    /// <summary>
    /// A nested id is found by delegating to RuiMenu.GetMenu on each top-level menu in turn.
    /// Guid.Empty gives null.
    /// </summary>
    public RuiMenu GetMenu(Guid menuId)
    {
      if (menuId != Guid.Empty)
      {
        if (Collection.TryGetValue(menuId, out var menu))
        {
          return menu;
        }

        foreach (var item in Collection)
        {
          var subMenu = item.Value.GetMenu(menuId);
          if (subMenu != null)
            return subMenu;
        }
      }
      return null;
    }
  }
}
