/*
 * Holds the menu controllers for one toolbar file, either its normal menus or its
 * extend-Rhino-menus list depending on the wrapped RUI collection, and saves them under the
 * matching XML key. Controllers are created lazily from the RUI collection when iterated or looked
 * up, and the editor can insert new menu bars. The class also copies edited menus back into a RUI
 * collection, rebuilds Rhino's live menus, searches nested menus by id and counts macro
 * references. In the code here, additions to the list happen under Lock.
 */
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.MenuEditor;
using System;
using System.Linq;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels
{
  class MenusController : DictionaryController<MenuController>
  {
    public MenusController(ToolBarFileController file, RuiMenuCollection ruiMenuCollection) : base(file)
    {
      MenuCollection = ruiMenuCollection;
    }
    public bool ExtendRhinoMenus => MenuCollection.ExtendRhinoMenus;
    public RuiMenuCollection MenuCollection { get; }

    /// <summary>
    /// Runs once: adds a controller for each RUI menu whose id is neither already in the list nor
    /// marked deleted.
    /// </summary>
    protected override void InitializeIterator()
    {
      lock (Lock)
      {
        if (IteratorInitialized == false)
        {
          MenuCollection.Iterate((id, item) =>
          {
            // Add unique objects not already in our collection
            if (Collection.Find((i) => i.Id == id) == null)
            {
              if (!IsDeleted(id))
                Collection.Add(new MenuController(this, item));
            }
          });
          IteratorInitialized = true;
        }
      }
    }

    /// <summary>
    /// Unmodified menus that still exist in source are reused as they are; others are rebuilt with
    /// their text and, for each non-deleted item, a RuiMenuItem carrying MacroId and ItemType under
    /// the same id. Deleted menus are left out.
    /// </summary>
    public void CopyToRuiFile(RuiMenuCollection collection, RuiMenuCollection source)
    {
      foreach (var sourceMenu in Collection)
      {
        if (!sourceMenu.IsDeleted)
        {
          var oldMenu = source.GetMenu(sourceMenu.Id);
          if (!sourceMenu.Modified && oldMenu != null)
          {
            collection.AddItem(oldMenu.Id, oldMenu);
            continue;
          }

          var menu = new RuiMenu(collection.File, sourceMenu.Id);
          menu.Text.CopyFrom(sourceMenu.Text);
          sourceMenu.MenuItems.Iterate((id, menuItemController) =>
          {
            if (menuItemController.IsDeleted)
              return;

            var menuItem = new RuiMenuItem(menu, id);
            var props = menuItemController.Properties;
            menuItem.MacroId = props.MacroId;
            menuItem.ItemType = props.ItemType;
            menu.Collection.Add(id, menuItem);
          });
          collection.AddItem(sourceMenu.Id, menu);
        }
      }
    }
    /// <summary>
    /// IndexOf gives -1 for a null or absent insertAfter, and the menu is appended; otherwise
    /// Insert at that index puts it in insertAfter's slot, moving insertAfter one place down.
    /// </summary>
    public MenuController NewMenuBarController(EditMenuItem editMenu, MenuController insertAfter)
    {
      var controller = new MenuController(this, null, editMenu);
      int index = -1;
      if (insertAfter != null)
      {
        index = Collection.IndexOf(insertAfter);
      }

      lock (Lock)
      {
        if (index >= 0 && index < Collection.Count)
        {
          Collection.Insert(index, controller);
        }
        else
        {
          Collection.Add(controller);
        }
        Modified = true;
      }
      return controller;
    }

    /// <summary>
    /// The first item in the list serves as the extend-menus top menu; when there is none and
    /// createIfNotFound is set, one is made under a fixed id and appended. Returns null outside
    /// extend mode.
    /// </summary>
    public MenuController ExtendRhinoMenusTopMenu(bool createIfNotFound)
    {
      if (ExtendRhinoMenus)
      {
        lock (Lock)
        {
          var first = GetFirstItem();
          var create = first == null & createIfNotFound;
          if (create)
          {
            var editMenu = new MenuCreation
            {
              IdFile = File.FileId,
              IdMenuItem = new Guid("{D58CEAE7-FDB0-4104-80DA-274B94AD44A9}"),
              MenuString = "Extend Rhino Menus"
            };
            first = new MenuController(this, null, editMenu) { TextString = editMenu.MenuString };
            Collection.Add(first);
            Modified = true;
          }
          return first;
        }
      }
      return null;
    }
    /// <summary>
    /// In extend mode only the top menu's items are removed from Rhino before being added back;
    /// otherwise every menu is removed and its cached top-level menu dropped before all menus are
    /// created again.
    /// </summary>
    public void RebuildMenus()
    {
      if (ExtendRhinoMenus)
      {
        ExtendRhinoMenusTopMenu(false)?.MenuItems.Iterate((id2, menuItem) =>
        {
          menuItem.RemoveFromRhinoMenu();
        });
        MenuExtensions.ExtendRhinoMenuAddToRhino(this);
        return;
      }

      Iterate((id, menu) =>
      {
        menu.RemoveFromRhinoMenu();
        MenuExtensions.RemoveCachedTopLevelRuiMenu(menu);
      });
      MenuExtensions.CreateMenus(this);
    }
    /// <summary>
    /// Top-level ids are checked first, then each menu searches its nested menus; the callback
    /// returns false on a match to stop.
    /// </summary>
    public MenuController GetMenu(Guid menuId)
    {
      MenuController found;
      if (menuId.IsEmpty())
        return null;

      lock (Lock)
      {
        found = GetItem(menuId);
        if (found != null)
          return found;

        Iterate((id, item) =>
        {
          found = item.GetMenu(menuId);
          // if found need to stop
          return found == null;
        });
        return found;
      }
    }
    /// <summary>
    /// count carries a running tally across calls; an empty fileId means this file. Example:
    /// entering with count 1, one more reference brings total to 2, the iteration stops and true is
    /// returned.
    /// </summary>
    public bool MacroReferencedMoreThanOnce(Guid fileId, Guid macroId, ref int count)
    {
      if (count > 1)
        return true;

      if (macroId.IsEmpty())
        return false;

      if (fileId.IsEmpty())
        fileId = File.FileId;

      var total = count;
      Iterate((id, mbc) =>
      {
        mbc.MacroReferencedMoreThanOnce(fileId, macroId, ref total);
        // if it returns false the iteration will stop
        return total < 2;
      });

      count = total;
      return total > 1;
    }

    protected override string Key => ExtendRhinoMenus ? "extend_rhino_menus" : "menus";
    protected override string ItemKey => "menu";
    /// <summary>
    /// Wraps the RUI menu with this id on demand; returns null when the RUI collection has no such
    /// menu.
    /// </summary>
    protected override MenuController GetItemAdd(Guid id)
    {
      MenuController item = null;
      lock (Lock)
      {

        var ruiItem = MenuCollection.GetItem(id);
        if (ruiItem != null)
        {
          Collection.Add(item = new MenuController(this, ruiItem));
        }
      }
      return item;
    }

    protected override IRuiSimpleObject GetItemFromRuiFile(RuiFile file, Guid id) => MenuCollection?.GetItem(id);
    /// <summary>
    /// Top-level menus are read with no parent menu.
    /// </summary>
    protected override MenuController ReadItem(XmlReader reader) => MenuController.ReadItemController(reader, this, null);
    protected override void WriteItem(Rhino.RhinoDoc doc, XmlWriter writer, Guid Id, MenuController item) => item.WriteItem(writer, File.FileId);
  }
}
