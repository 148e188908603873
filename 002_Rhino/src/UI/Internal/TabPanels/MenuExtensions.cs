using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using System;
using System.Collections.Generic;


namespace Rhino.UI.Internal.TabPanels
{
  static class MenuExtensions
  {
    public static void RemoveCachedTopLevelRuiMenu(MenuController menu)
    {
      if (menu != null)
        _topLevelRuiMenus.Remove(menu.MenuText);
    }
    /// <summary>
    /// Tracks top level menu texts already added, so a second menu with the same text is not
    /// created.
    /// </summary>
    static HashSet<string> _topLevelRuiMenus = new HashSet<string>();
    private static MenuCreation NewCreateMenu(MenuController menu)
    {
      if (menu == null || !RuiCurrentSupportedPlatform.IsSupported(menu.SupportedPlatforms) || menu.IsDeleted)
        return null;
      if (menu.File is not null && menu.File.FileSource != RuiFileSource.None)
      {
        // Note: this section is done only for the root level menus since the rest
        // will be catched recursively
        string menuString = menu.MenuText;
        if (menu.ParentMenu is null && !string.IsNullOrWhiteSpace(menuString))
        {
          // Need this check since the same menu will be added when it's active
          // through the ui file, and at the same time when Rui Menus are being read
          // from the Settings key
          if (_topLevelRuiMenus.Contains(menuString))
            return null;
          _topLevelRuiMenus.Add(menuString);
        }
      }
      // use parent menu collection for the current menu to get the file instance.
      // We need this since the menu is not always know within its own menu collection (orphan)
      MenusController collection = menu.ParentCollection;
      if (collection is null)
      {
        // This will be the case when unnamed sub-menu is not found in it's own collection
        // because it's accessible only through the root menu, and that would be top level menu
        for (MenuController parent = menu.ParentMenu; collection is null && parent != null; collection = parent.ParentCollection, parent = parent.ParentMenu) ;
      }
      if (collection?.File == null)
        return null;
      MenuCreation create = new MenuCreation() { IdFile = collection.File.FileId, IdMenu = menu.Id, CustomMenuType = (int)MenuCreation.CustomMenuTypeId.XmlMenu, MenuString = menu.MenuText, ExtendRhinoMenuString = menu.ExtendRhinoMenu };
      menu.MenuItems.Iterate((id, item) =>
      {
        bool update = !item.IsDeleted;
        if (update && item.SubMenu == null)
          update = RuiCurrentSupportedPlatform.IsSupported(item.SupportedPlatforms);
        else if (update && item.SubMenu != null)
          update = RuiCurrentSupportedPlatform.IsSupported(item.SubMenu.SourceMenu == null ? item.SubMenu.SupportedPlatforms : item.SubMenu.SourceMenu.SupportedPlatforms);
        if (update && menu.MenuItems.IsDeleted(id))
          update = false;
        if (update)
        {
          MenuCreation item_create = new MenuCreation()
          {
            IdFile = create.IdFile,
            IdMenu = create.IdMenu,
            IdMenuItem = item.Id,
            CustomMenuType = (int)MenuCreation.CustomMenuTypeId.XmlMenu,
            ExtendRhinoMenuString = item.ExtendRhinoMenu
          };
          if (item.SubMenu is null && RuiCurrentSupportedPlatform.IsSupported(item.SupportedPlatforms))
          {
            MacroController macro_controller = item.Properties?.Macro;
            // Macro bitmaps are made only on Windows.
            if (macro_controller != null && item.Properties.ItemType == MenuItemType.Normal && HostUtils.RunningOnWindows)
            {
              // currently only windows creates bitmaps for macros
              if (item.File.FileSource != RuiFileSource.None)
              {
                ToolBarFileController file = ToolBarFileController.FromFileId(macro_controller.File.Id);
                file.Macros.GetItem(macro_controller.Id);
                bool dark = HostUtils.RunningInDarkMode;
                var preview = new PreviewImage(macro_controller);
                // A 16 pixel icon scaled for the display DPI.
                int size = UnsafeNativeMethods.RHC_RhinoDpiScaleInt(16);
                System.Drawing.Bitmap map = preview.CreateSystemDrawingBitmap(file, size, size, dark);
                if (map != null)
                  item_create.SetBitmap(map);
              }
            }
            // Ids start at 1 and are given out once per item; separators never get one.
            if (item.RuntimeMenuItemId < 1 && !item.Properties.IsSeparator)
              item.RuntimeMenuItemId = _nextRumtimeId++;
            item_create.RuntimeMenuItemID = item.RuntimeMenuItemId;
            if (macro_controller != null)
              item_create.MenuString = macro_controller.MenuText;
            // The macro's menu text is preferred; the item text is used only when it is empty.
            if (string.IsNullOrEmpty(item_create.MenuString))
              item_create.MenuString = item.Text?.Text;
            item_create.IsSeporator = item.Properties.IsSeparator;
            item_create.Checked = item.Properties.Checked;
            item_create.Enabled = item.Properties.Enabled;
          }
          if (item.SubMenu != null && RuiCurrentSupportedPlatform.IsSupported(item.SubMenu.SupportedPlatforms))
            item_create.SubMenu = NewCreateMenu(item.SubMenu);
          create.MenuItems.Add(item_create);
        }
      });
      return create;
    }

    static uint _nextRumtimeId = 1;

    public static bool ExtendRhinoMenuAddToRhino(this MenusController collection)
    {
      try
      {
        if (!collection.ExtendRhinoMenus)
          return false;
        MenuController extendMenu = collection.ExtendRhinoMenusTopMenu(false);
        if (extendMenu == null)
          return false;
        if (extendMenu.MenuItems.IsEmpty)
          return true;
        MenuCreation create = NewCreateMenu(extendMenu);
        if (create == null || create.MenuItems == null)
          return false;
        if (create.MenuItems.Count < 1)
          return true;
        // this will add it at the end of the list right before help
        for (int i = create.MenuItems.Count - 1; i >= 0; i--)
        {
          MenuCreation itemCreate = create.MenuItems[i];
          // If the item cannot be placed, it is retried using its sub menu's target, and that
          // target is cleared on the sub menu.
          if (itemCreate != null && !RhinoMenus.ExtendRhinoMenu(itemCreate) && itemCreate.SubMenu != null && !string.IsNullOrEmpty(itemCreate.SubMenu.ExtendRhinoMenuString))
          {
            itemCreate.ExtendRhinoMenuString = itemCreate.SubMenu.ExtendRhinoMenuString;
            itemCreate.SubMenu.ExtendRhinoMenuString = "";
            RhinoMenus.ExtendRhinoMenu(itemCreate);
          }
          // Frees the bitmap once the item has been handed to the menu.
          itemCreate?.Dispose();
        }
        return true;
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
        return false;
      }
    }

    public static void CreateMenus(this MenusController collection)
    {
      try
      {
        collection.Iterate((_, menu) =>
        {
          if (RuiCurrentSupportedPlatform.IsSupported(menu.SupportedPlatforms))
            RhinoMenus.AddMenuToMenuBar(NewCreateMenu(menu));
        });
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }
  }
}
