using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Static class for Menus of Rhino
  /// If Rhino is running with UI then this class works
  /// </summary>
  internal static class RhinoMenus
  {

    /// <summary>
    /// function which adds the new menu to the Standard Rhino menu
    /// (same as the ExtendMenuBar in the old C++ API)
    /// </summary>
    /// <param name="menu"></param>
    /// <returns></returns>
    public static bool AddMenuToMenuBar(MenuCreation menu)
    {
      if (null == menu)
        return false;
      // Collects every MenuCreation converted to native, so the master list can be updated once
      // the native call succeeds.
      var allMenus = new List<MenuCreation>();//to Keep the menus in controlled environment becasue I need ot clean up
      var pNew = MenuCreation.CCreateFromMCreate(menu, ref allMenus);
      if (ExtensionMethods.IsNull(pNew))
        return false;

      var rc = UnsafeNativeMethods.CRuiCreateMenu_AddMenuToMenuBar(pNew);
      if (rc)
        MenuCreation.UpdateMasterList(pNew, ref allMenus);

      // The native menu is deleted whether or not the call succeeded.
      UnsafeNativeMethods.CRuiCreateMenu_Delete(pNew);
      return rc;
    }

    /// <summary>
    /// Modify menu item of an existing panel
    /// </summary>
    /// <param name="menu"></param>
    /// <returns></returns>
    public static bool ModifyMenuBarMenu(Guid idRuiFile, Guid idRuiMenu, MenuCreation menu)
    {
      if (null == menu)
        return false;
      var allMenus = new List<MenuCreation>();//to Keep the menus in controlled environment becasue I need ot clean up
      var pNew = MenuCreation.CCreateFromMCreate(menu, ref allMenus);
      if (ExtensionMethods.IsNull(pNew))
        return false;

      // The file and menu ids passed in are forwarded to the native call.
      var rc = UnsafeNativeMethods.CRuiCreateMenu_ModifyMenuBar(idRuiFile, idRuiMenu, pNew);
      if (rc)
        MenuCreation.UpdateMasterList(pNew, ref allMenus);

      UnsafeNativeMethods.CRuiCreateMenu_Delete(pNew);
      return rc;
    }

    /// <summary>
    /// Extend the rhino toplevel menu
    /// </summary>
    /// <param name="menu"></param>
    /// <returns></returns>
    public static bool ExtendRhinoMenu(MenuCreation menu)
    {
      if (null == menu)
        return false;
      var allMenus = new List<MenuCreation>();//to Keep the menus in controlled environment becasue I need ot clean up
      var pNew = MenuCreation.CCreateFromMCreate(menu, ref allMenus);
      if (ExtensionMethods.IsNull(pNew))
        return false;
      // Unlike the menu-bar calls, the master list is not updated here.
      var rc = UnsafeNativeMethods.CRuiCreateMenu_ExtendRhinoMenu(pNew);
      UnsafeNativeMethods.CRuiCreateMenu_Delete(pNew);
      return rc;
    }


    /// <summary>
    /// Retrieve the top level menu items of the standard rhino menu
    /// </summary>
    /// <param name="menus"></param>
    /// <returns>true on succes</returns>
    public static bool GetRhinoMainMenus(out MenuCreation menus)
    {
      menus = null;
      var intPtr = UnsafeNativeMethods.CRuiCreateMenu_New();
      if (ExtensionMethods.IsNull(intPtr))
        return false;
      UnsafeNativeMethods.CRuiCreateMenu_GetRhinoMenuItems(intPtr);
      // Reads the top-level item count from the native menu.
      int count = UnsafeNativeMethods.CRuiCreateMenu_GetInt(intPtr, 3/*MF_MENUITEM_COUNT*/);
      // Menus are built only when there are two or more items, yet a count of exactly 1 still
      // returns true with menus left null.
      if (count > 1)
      {
        menus = new MenuCreation();
        for (int i = 0; i < count; i++)
        {
          IntPtr topLevelMenu = UnsafeNativeMethods.CRuiCreateMenu_MenuItems_GetAt(intPtr, i);
          if (!ExtensionMethods.IsNull(topLevelMenu))
          {
            MenuCreation mTop = MenuCreation.MCreateFromCCreate(topLevelMenu);
            if (null != mTop)
              menus.MenuItems.Add(mTop);
          }
        }
      }

      UnsafeNativeMethods.CRuiCreateMenu_Delete(intPtr);
      return count > 0;
    }

    /// <summary>
    /// Prepares the C++ pointer to the Rhino ExtendMenuItem structure for the extend menu items. The call to this
    /// function must be followed by a call to CRhinoUiMenuManager_DeleteExtendMenuItem
    /// </summary>
    /// <param name="englishMenuPath"></param>
    /// <param name="idFile"></param>
    /// <param name="idMenu"></param>
    /// <param name="idMenuItem"></param>
    /// <param name="itemIndex"></param>
    /// <returns></returns>
    public static IntPtr FindExtendMenuItem(String englishMenuPath, Guid idFile, Guid idMenu, Guid idMenuItem, ref int itemIndex)
    {
      return UnsafeNativeMethods.CRuiCreateMenu_FindExtendMenuItem(englishMenuPath, idFile, idMenu, idMenuItem, ref itemIndex);
    }

    public static IntPtr MainMenu()
    {
      return UnsafeNativeMethods.CRuiCreateMenu_MainMenu();
    }

    public static bool ReadToolbarFile(string fileName, bool createToolBars, bool recalcLayout, bool showProgressControl)
    {
      var rc = UnsafeNativeMethods.CRhinoUiToolBarManager_ReadTBFile(fileName, createToolBars, recalcLayout, showProgressControl);
      return rc;
    }
  }//end of class
}
