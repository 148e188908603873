/*
 * Models one menu from a RUI file as a tree of controllers. Each MenuController holds its own
 * text, an optional source RuiMenu it is paired with, its parent menu, its owning MenusController
 * and an ItemsController of child items. Controllers are built from creation data, from edited
 * items or from XML; after reading XML, ReadItemController calls OnDoneReading, which pairs the
 * controller with the collection's menu of the same id. Any change marks the controller, its
 * collection and every ancestor menu modified, and WriteItem checks those flags before writing a
 * top-level menu. The item collection lazily adds entries from the source menu on its first
 * iteration.
 */
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.MenuEditor;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// RUI Menu Controller. Designed as a source and collector item (sub items) since one menu html file can be referenced
  /// from the same rui file any number of times by menu items. So in that way "Menu" is a "source" object
  /// </summary>
  internal sealed class MenuController : ToolBarObjectWithText
  {
    /// <summary>
    /// Anchor string used to extend the host menus. When it is null, ExtendRhinoMenu falls back to
    /// the source menu's value. Reading turns '~' into '\b', and writing turns it back.
    /// </summary>
    private string _extendRhinoMenu;
    /// <summary>
    /// Root constructor
    /// </summary>
    /// <param name="parentCollection">This instance owning collection</param>
    /// <param name="parentMenu">Menu owning this menu, null for a top level menu</param>
    /// <param name="create">Menu creation data identifying this menu and its rui file</param>
    public MenuController(MenusController parentCollection, MenuController parentMenu, MenuCreation create)
    {
      ParentCollection = parentCollection;
      ParentMenu = parentMenu;
      TextString = create.MenuString;
      // The source menu is referenced only when the parent's source menu holds a RuiMenu under
      // this item id. With no parent, no parent source or a non-menu entry, the ids become this
      // controller's own.
      if (parentMenu?.SourceMenu?.Collection.TryGetValue(create.IdMenuItem, out RuiMenuObject item) is true && item is RuiMenu menu)
      {
        SourceMenu = menu;
        SourceId = create.IdMenuItem;
        SourceFileId = create.IdFile;
      }
      else
      {
        _id = create.IdMenuItem;
        _fileId = create.IdFile;
      }
      // Items built from creation data start empty but are marked modified.
      MenuItems = new ItemsController(this, create);
      // Marks this controller, its collection and each ancestor menu modified, so the new menu is
      // written on the next save.
      SetModified();
    }

    public MenuController(MenusController parentCollection, MenuController parentMenu, EditMenuItem editMenuItem)
    {
      ParentCollection = parentCollection;
      ParentMenu = parentMenu;
      TextString = editMenuItem.Text;
      // Looks the id up across the whole menu collection, unlike the creation-data constructor,
      // which searches only the parent's source menu.
      SourceMenu = parentCollection.MenuCollection.GetMenu(editMenuItem.Creation.IdMenuItem);
      if (SourceMenu is null)
      {
        _id = editMenuItem.Creation.IdMenuItem;
        _fileId = editMenuItem.FileId;
      }
      else
      {
        SourceId = editMenuItem.Creation.IdMenuItem;
        SourceFileId = editMenuItem.FileId;
      }
      // A blank anchor leaves the field null, so ExtendRhinoMenu keeps falling back to the source
      // menu's value.
      if (!string.IsNullOrWhiteSpace(editMenuItem.Creation?.ExtendRhinoMenuString))
        _extendRhinoMenu = editMenuItem.Creation?.ExtendRhinoMenuString;
      MenuItems = new ItemsController(this, editMenuItem);
      SetModified();
    }

    /// <summary>
    /// Bare constructor used before reading XML: Read fills in the id and the text, and the
    /// controller is not marked modified.
    /// </summary>
    public MenuController(MenusController parentCollection, MenuController parentMenu)
    {
      ParentCollection = parentCollection;
      ParentMenu = parentMenu;
      MenuItems = new ItemsController(parentCollection.File, this);
      SourceFileId = ParentCollection.File.FileId;
    }

    /// <summary>
    /// Wraps an existing RuiMenu. A null menu leaves SourceId empty and Text untouched.
    /// </summary>
    public MenuController(MenusController parentCollection, MenuController parentMenu, RuiMenu menu)
    {
      SourceMenu = menu;
      ParentCollection = parentCollection;
      ParentMenu = parentMenu;
      MenuItems = new ItemsController(ParentCollection.File, this);
      SourceFileId = ParentCollection.File.FileId;
      SourceId = menu?.Id ?? Guid.Empty;
      if (menu != null)
        Text.CopyFrom(menu.Text);
    }

    public MenuController(MenusController parentCollection, RuiMenu menu)
    {
      SourceMenu = menu;
      ParentCollection = parentCollection;
      MenuItems = new ItemsController(ParentCollection.File, this);
      SourceFileId = ParentCollection.File.FileId;
      SourceId = menu?.Id ?? Guid.Empty;
      if (menu != null)
        Text.CopyFrom(menu.Text);
    }

    /// <summary>
    /// Called after Read. If no menu with SourceId exists in the collection, SourceMenu keeps its
    /// current value and the text is not touched.
    /// </summary>
    public void OnDoneReading()
    {
      RuiMenu menu = ParentCollection.MenuCollection.GetMenu(SourceId);
      // If there is a source menu with same Guid in the menu collection, we just pair controler and source menu
      if (menu != null)
      {
        SourceMenu = menu;
        // Support this case since it may happen outside of Raco.
        // Possible case: someone changes properties in the rui file so that
        // menu item references some guid in the file pointing now to a different (NEW) menu item.
        // That way we need to look into the Menu Source file for the REAL Menu Text
        if (Text.IsEmpty)
          Text.CopyFrom(menu.Text);
      }
    }

    /// <summary>
    /// Depth-first search. It returns this when Id matches; otherwise it recurses into each item's
    /// submenu, and the callback returns false to stop iterating once a match is found. It returns
    /// null when nothing matches.
    /// </summary>
    public MenuController GetMenu(Guid menuId)
    {
      if (Id == menuId)
        return this;
      MenuController found = null;
      MenuItems.Iterate((id, item) =>
      {
        found = item.SubMenu?.GetMenu(menuId);
        return found == null;
      });
      return found;
    }

    /// <summary>
    /// Counts the items in this menu and its submenus whose macro id equals macroId and whose
    /// library, defaulting to this menu's FileId when empty, equals fileId. The total is passed by
    /// ref, so recursive calls add to one running count. For example, one hit in a submenu plus one
    /// here gives 2 and returns true.
    /// </summary>
    public bool MacroReferencedMoreThanOnce(Guid fileId, Guid macroId, ref int count)
    {
      // Out counter passed from the out side. we bail out if it's greater than 1
      if (count > 1)
        return true;
      if (macroId.IsEmpty())
        return false;
      // An empty fileId means the macro belongs to this menu's own file.
      if (fileId.IsEmpty())
        fileId = FileId;
      // this counter tracks number of references in this recursive call
      int total = count;
      MenuItems.Iterate((id, item) =>
      {
        if (item.SubMenu is MenuController menuController)
        {
          // Submenu entries are only recursed into; they are not checked for a macro of their own.
          menuController.MacroReferencedMoreThanOnce(fileId, macroId, ref total);
        }
        else if (item is MenuItemController menuItemController)
        {
          if (menuItemController.Properties != null && menuItemController.Properties.MacroId == macroId)
          {
            Guid libraryId = menuItemController.Properties.MacroLibraryId;
            if (libraryId.IsEmpty())
              libraryId = FileId;
            if (libraryId == fileId)
              total++;
          }
        }
        // Iteration stops as soon as two references are found, because a larger exact count is not
        // needed.
        return total < 2; // Bail out if we see that count is already 2 or higher
      });
      count = total;
      return total > 1;
    }

    /// <summary>
    /// Asks the native menu helper for the extended host menu entry that matches this menu's
    /// anchor, file and id, then deletes the entry at the index it returns.
    /// </summary>
    public void RemoveFromRhinoMenu()
    {
      int index = -1;
      nint extendedMenu = RhinoMenus.FindExtendMenuItem(ExtendRhinoMenu, FileId, Id, Guid.Empty, ref index);
      if (!extendedMenu.IsNull() && index > 0)
        UnsafeNativeMethods.RHC_DeleteMenu(extendedMenu, index, true);
    }

    public void WriteItem(XmlWriter writer, Guid fileId)
    {
      // Top-level menus are skipped when neither they nor their collection are modified. Submenus
      // are always written.
      if (ParentMenu is null && !Modified && !(ParentCollection?.Modified ?? false))
        return;
      // The item collection writes the menu element, and its WriteAttributes calls back into Write
      // for the base data and the text.
      MenuItems.Write(null, writer, true);
    }

    protected override void Write(XmlWriter writer, Guid fileId)
    {
      base.Write(writer, fileId);
      RuiSerializer.WriteText(writer, Text, "text");
    }

    protected override void ReadAttribute(XmlReader reader, ToolBarFileController file)
    {
      if (reader.Name == "extend_rhino_menus")
      {
        // Blank attribute values leave any existing anchor as it is.
        if (!string.IsNullOrWhiteSpace(reader.Value))
          _extendRhinoMenu = reader.Value.Replace('~', '\b');
      }
      else
        base.ReadAttribute(reader, file);
    }

    protected override void ReadElement(XmlReader reader, ToolBarFileController file)
    {
      switch (reader.Name)
      {
        case "menu":
          // A nested menu element becomes a sub-controller wrapped in a menu item. Add drops items
          // with an empty id and items whose id is already present.
          if (ReadItemController(reader, ParentCollection, this) is MenuController sub)
          {
            MenuItemController item = new MenuItemController(this, sub);
            item.OnDoneReading();
            MenuItems.Add(item);
          }
          break;
        case "menu_item":
          MenuItemController itemController = MenuItemController.ReadItemController(reader, ParentCollection, this);
          itemController?.OnDoneReading();
          if(itemController != null)
            MenuItems.Add(itemController);
          break;
        case "deleted_items":
          // Deleted ids are applied after the items before them have been added, so those items
          // get flagged.
          MenuItems.ReadDeletedItems(reader);
          break;
        default:
          base.ReadElement(reader, file);
          return;
      }
    }

    /// <summary>
    /// Internal bootstrapping function
    /// </summary>
    /// <param name="reader">Xml reader</param>
    /// <param name="menusController">instance owning collection</param>
    /// <returns>New controller if successful. Null if it fails to read controller</returns>
    internal static MenuController ReadItemController(XmlReader reader, MenusController menusController, MenuController parentController)
    {
      // Uses the bare constructor, so reading does not mark anything modified. Unreadable or
      // invalid XML returns null.
      MenuController controller = new MenuController(menusController, parentController);
      if (controller.Read(reader, menusController.File) && controller.IsValid)
      {
        controller.OnDoneReading();
        return controller;
      }
      return null;
    }

    internal MenuItemController Insert(EditMenuItem editMenuItem, int index)
    {
      if (editMenuItem is null)
        return null;
      // The collection is marked modified only when an item was actually created.
      MenuItemController item = MenuItems.Insert(editMenuItem, index);
      if (item != null)
        SetModified();
      return item;
    }

    private void SetModified()
    {
      Modified = true;
      if (ParentCollection != null)
        ParentCollection.Modified = true;
      for (MenuController menu = ParentMenu; menu != null; menu = menu.ParentMenu)
        menu.Modified = true;
    }

    /// <summary>
    /// Prefers this controller's own text. With a source menu and blank own text it uses the
    /// source's text: for example, own text "" and source text "Tools" gives "Tools".
    /// </summary>
    public string MenuText
    {
      get
      {
        if (SourceMenu != null)
        {
          string text = Text.Text;
          if (string.IsNullOrWhiteSpace(text))
            text = SourceMenu.Text.Text;
          return text;
        }
        return Text.Text;
      }
    }

    /// <summary>
    /// Follows ParentMenu links to the root, so a top-level menu returns itself.
    /// </summary>
    public MenuController TopMenu
    {
      get
      {
        MenuController top = null;
        for (MenuController menu = this; menu != null; menu = menu.ParentMenu)
          top = menu;
        return top;
      }
    }

    public RuiMenu SourceMenu { get; private set; }

    public MenuController ParentMenu { get; }

    public MenusController ParentCollection { get; }

    public ItemsController MenuItems { get; }

    public string ExtendRhinoMenu
    {
      get { return _extendRhinoMenu ?? SourceMenu?.ExtendRhinoMenu; }
      set { _extendRhinoMenu = value; }
    }

    /// <summary>
    /// Child items of one menu, keyed by id. Items added explicitly take precedence over the source
    /// menu's entries with the same id.
    /// </summary>
    public class ItemsController : DictionaryController<MenuItemController>
    {

      internal ItemsController(ToolBarFileController file, MenuController controller) : base(file)
      {
        Controller = controller;
      }

      internal ItemsController(MenuController controller, MenuCreation create) : base(controller.FileController)
      {
        Controller = controller;
        Modified = true;
      }

      internal ItemsController(MenuController controller, EditMenuItem editMenu) : base(controller.FileController)
      {
        Controller = controller;
        Modified = true;
        // Placeholder entries flagged IsClickHereToAddItem are not turned into items.
        foreach (EditMenuItem edit in editMenu.MenuItems)
        {
          if (edit.IsClickHereToAddItem)
            continue;
          Collection.Add(new MenuItemController(Controller, edit));
        }
      }

      internal void Add(MenuController menu)
      {
        // Menus whose SourceId is already present are not added again.
        if (menu != null && Collection.Find(i => i.SourceId == menu.SourceId) is null)
          Collection.Add(new MenuItemController(menu));
      }

      internal void Add(MenuItemController controller)
      {
        if (controller != null && !controller.Id.IsEmpty() && Collection.Find(i => i.Id == controller.Id) is null)
          Collection.Add(controller);
      }

      internal MenuItemController Insert(EditMenuItem editMenuItem, int index)
      {
        MenuItemController controller = new MenuItemController(Controller, editMenuItem);
        // A negative or too-large index appends the item at the end.
        if (index < 0 || index >= Collection.Count)
          Collection.Add(controller);
        else
          Collection.Insert(index, controller);
        return controller;
      }

      private MenuController Controller { get; }

      /// <summary>
      /// Runs once, under Lock. It adds an item for each source-menu entry that is neither already
      /// present nor listed as deleted.
      /// </summary>
      protected override void InitializeIterator()
      {
        lock (Lock)
        {
          if (!IteratorInitialized)
          {
            Dictionary<Guid, RuiMenuObject> menus = Controller.SourceMenu?.Collection;
            if (menus != null)
            {
              foreach (var menuItem in menus)
              {
                if (GetItem(menuItem.Key) is null && !IsDeleted(menuItem.Key))
                  Collection.Add(new MenuItemController(Controller, menuItem.Value));
              }
            }
            IteratorInitialized = true;
          }
        }
      }
      protected override string Key
      {
        get { return "menu"; }
      }

      protected override string ItemKey
      {
        get { return "menu_item"; }
      }

      /// <summary>
      /// On a lookup miss, builds and caches an item from the source menu entry with that id, but
      /// only when a file is loaded; otherwise it returns null.
      /// </summary>
      protected override MenuItemController GetItemAdd(Guid id)
      {
        MenuItemController result = null;
        if (File?.File != null)
        {
          if (Controller.SourceMenu?.Collection.TryGetValue(id, out RuiMenuObject menuItem) is true)
            Collection.Add(result = new MenuItemController(Controller, menuItem));
        }
        return result;
      }
      protected override IRuiSimpleObject GetItemFromRuiFile(RuiFile file, Guid id)
      {
        if (Controller.SourceMenu?.Collection.TryGetValue(id, out RuiMenuObject menuItem) is true)
          return menuItem;
        return null;
      }

      /// <summary>
      /// Returning null leaves item reading to MenuController.ReadElement.
      /// </summary>
      protected override MenuItemController ReadItem(XmlReader reader)
      {
        // Menu items are read and bootstrapped through Controller directly
        return null;
      }

      /// <summary>
      /// After loading the deleted ids, flags the items already in the collection so that writing
      /// skips them.
      /// </summary>
      public void ReadDeletedItems(XmlReader reader)
      {
        ReadDeletedItems(reader, Controller.File);
        foreach (Guid id in DeletedIds)
        {
          MenuItemController item = GetItem(id);
          if (item != null)
            item.IsDeleted = true;
        }
      }

      protected override void WriteItem(Rhino.RhinoDoc doc, XmlWriter writer, Guid id, MenuItemController item)
      {
        // An item is skipped if it is flagged deleted or if its id is in the deleted list.
        if (item.IsDeleted || IsDeleted(id))
          return;
        item.WriteItem(writer, Controller.FileId);
      }

      protected override void WriteAttributes(Rhino.RhinoDoc doc, XmlWriter writer)
      {
        base.WriteAttributes(doc, writer);
        // retain "~" for backwards compatibility with v6 files
        if (!string.IsNullOrWhiteSpace(Controller.ExtendRhinoMenu))
          writer.WriteAttributeString("extend_rhino_menus", Controller.ExtendRhinoMenu?.Replace('\b', '~'));
        // Writes the controller's base data and text inside the menu element, after the anchor
        // attribute.
        Controller.Write(writer, Controller.FileId);
      }
    }
  }
}
