/*
 * A menu is a tree node that keys its child menu objects (items and submenus) by Guid. Each node
 * reaches the owning RuiFile through its parent chain or its root constructor. GetMenu searches
 * the direct children first and then descends depth-first through the submenus.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Rhino.UI.Internal.RuiIo
{
  internal sealed class RuiMenu : RuiMenuObject, IEnumerable<RuiMenuObject>
  {
    public static class Key
    {
      public const string Item = "menu_item";
      public const string ExtendRhinoMenu = "ExtendRhinoMenu";
    }

    /// <summary>
    /// A child menu takes its File from its parent, so the whole tree shares the root's file. A
    /// null parent leaves File null.
    /// </summary>
    internal RuiMenu(RuiMenu parentMenu) : base(parentMenu) { File = parentMenu?.File; }

    public RuiFile File { get; }
    public RuiMenu Menu { get; }

    public RuiMenu(RuiFile file, Guid id): base(null)
    {
      File = file;
      Id = id;
    }

    public Dictionary<Guid, RuiMenuObject> Collection { get; } = new Dictionary<Guid, RuiMenuObject>();

    /// <summary>
    /// Guid.Empty returns null at once. Otherwise the lookup tries a direct hit in this level's
    /// Collection, then recurses into each submenu in dictionary order, and returns the first
    /// match.
    /// </summary>
    public RuiMenu GetMenu(Guid menuId)
    {
      if (menuId != Guid.Empty)
      {
        if(Collection.TryGetValue(menuId, out var menuObject))
        {
          if(menuObject is RuiMenu subMenu)
            return subMenu;
        }

        foreach(var item in Collection)
        {
          if(item.Value is RuiMenu subMenu)
          {
            if (Id == menuId)
              return subMenu;
            subMenu = subMenu.GetMenu(menuId);
            if(subMenu != null)
              return subMenu;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Enumerates every child, including items and submenus, in dictionary order.
    /// </summary>
    public IEnumerator<RuiMenuObject> GetEnumerator()
    {
      return Collection.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return Collection.Values.GetEnumerator();
    }
  }
}
