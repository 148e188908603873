/*
 * Carries the data for building one menu or menu item, with its children and an optional submenu,
 * between managed code and a native creation structure. CCreateFromMCreate walks the tree
 * depth-first, filling native slots and adding each MenuCreation to masterList at the index it
 * writes into native int slot 1. After the native side builds the menus, UpdateMasterList reads
 * that slot back and copies the menu handle and item index onto the matching managed object.
 * MCreateFromCCreate builds a new managed tree from native data. A static, lazily built dictionary
 * maps localized top-level menu names to English ones using the language file.
 */
using Rhino.Runtime.InteropWrappers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels
{
  internal sealed class MenuCreation
  {
    /// <summary>
    /// Optional icon. BitmapHandle creates a GDI handle from it, and Dispose releases the managed
    /// bitmap.
    /// </summary>
    private Bitmap _bitmap;
    /// <summary>
    /// Constructs a new Menu Item
    /// </summary>
    public MenuCreation()
    {
    }

    internal enum CustomMenuTypeId       // Menu Item Custom Menu Types
    {
      AfxSpecialMenu = -1, // Some functionality like recent files in Rhino 4
      PlugInMenu = 0,     // From legacy PlugIn property loaded menus
      PlugInMelpMenu = 1, // From legacy PlugIn property loaded menus
      RenderPlugInMenu = 2, // From legacy PlugIn property loaded menus
      SkinMenu = 3,       // RUI implementation
      DynamicMenu = 4,
      ContextMenu = 5,    // context menu
      XmlMenu = 6        // RUI file implementation
    }

    public string MenuString { get; set; } = string.Empty;
    public string ExtendRhinoMenuString { get; set; } = string.Empty;
    public Guid IdFile { get; set; } = Guid.Empty;
    public Guid IdMenu { get; set; } = Guid.Empty;
    public bool IsDeleted { get; set; }
    public Guid IdMenuItem { get; set; } = Guid.Empty;
    public IntPtr BitmapHandle
    {
      get
      {
        // Each read creates a new HBITMAP from the bitmap; it returns IntPtr.Zero when no bitmap
        // is set.
        if ( _bitmap is not null )
          return _bitmap.GetHbitmap();
        return IntPtr.Zero;
      }
    }

    public void SetBitmap(Bitmap bmp)
    {
      _bitmap = bmp;
    }

    /// <summary>
    /// Clears the field after disposing, so a second call and later BitmapHandle reads find no
    /// bitmap.
    /// </summary>
    public void Dispose()
    {
      if (_bitmap != null)
      {
        _bitmap.Dispose();
        _bitmap = null;
      }
    }

    public bool Enabled { get; set; } = true;
    public bool IsSeporator { get; set; }
    public bool Checked { get; set; }
    public uint RuntimeMenuItemID { get; set; }
    public IntPtr MenuHandle { get; set; } = IntPtr.Zero;
    /// <summary>
    /// Stays -1 until native code reports an index through UpdateMasterList or the
    /// native-to-managed copy.
    /// </summary>
    public int MenuItemIndex { get; set; } = -1;
    public MenuCreation SubMenu { get; set; }
    public bool IsXmlMenu
    {
      // CustomMenuType defaults to -2, which matches no enum value, so this is false until the
      // type is set.
      get { return CustomMenuType == (int)CustomMenuTypeId.XmlMenu; }
    }

    public List<MenuCreation> MenuItems { get; } = new List<MenuCreation>();

    /// <summary>
    /// When Rhino needs to show a context menu, it calls a RUI dll function 
    /// with an integer number associated with the menu to show since AFX doesn’t understand RUI. 
    /// Rhino keeps a nonpersistent belt of CRuiMenu_ objects, 
    /// one for each menu with a unique number. 
    /// </summary>
    public int CustomMenuType { get; set; } = -2;

    /// <summary>
    /// Fills one native creation object from menu, then recurses: the submenu gets its own native
    /// object, and each child gets a new native object appended to dest. The current
    /// masterList.Count is written before menu is added, so the slot value equals the list index.
    /// For example, a root with two children and no submenus stores 0, 1 and 2 in that order.
    /// </summary>
    private static void CopyMCreateToCCreate(MenuCreation menu, nint dest, ref List<MenuCreation> masterList)
    {
      if (dest.IsNull() || menu is null)
        return;
      UnsafeNativeMethods.CRuiCreateMenu_SetInt(dest, 1, masterList.Count);
      masterList.Add(menu);
      UnsafeNativeMethods.CRuiCreateMenu_SetString(dest, 0, menu.MenuString);
      UnsafeNativeMethods.CRuiCreateMenu_SetString(dest, 1, menu.ExtendRhinoMenuString);
      // A handle is taken only when a bitmap is set, and it is passed on to the native object.
      nint bitmapHandle = menu.BitmapHandle;
      if (!bitmapHandle.IsNull())
        UnsafeNativeMethods.CRuiCreateMenu_Bitmap(dest, true, bitmapHandle);
      UnsafeNativeMethods.CRuiCreateMenu_SetGuid(dest, 0, menu.IdFile);
      UnsafeNativeMethods.CRuiCreateMenu_SetGuid(dest, 1, menu.IdMenu);
      UnsafeNativeMethods.CRuiCreateMenu_SetGuid(dest, 2, menu.IdMenuItem);
      UnsafeNativeMethods.CRuiCreateMenu_SetBool(dest, 0, menu.IsSeporator);
      UnsafeNativeMethods.CRuiCreateMenu_SetBool(dest, 1, menu.Checked);
      UnsafeNativeMethods.CRuiCreateMenu_SetBool(dest, 2, menu.Enabled);
      UnsafeNativeMethods.CRuiCreateMenu_SetUInt(dest, 0, menu.RuntimeMenuItemID);
      // A null SubMenu yields IntPtr.Zero, which is still passed to the native setter.
      nint subMenuDest = CCreateFromMCreate(menu.SubMenu, ref masterList);
      UnsafeNativeMethods.CRuiCreateMenu_SubMenu(dest, true, subMenuDest);
      UnsafeNativeMethods.CRuiCreateMenu_SetInt(dest, 2, menu.CustomMenuType);
      foreach (MenuCreation item in menu.MenuItems)
      {
        nint menuItemDest = UnsafeNativeMethods.CRuiCreateMenu_MenuItems_AppendNew(dest);
        CopyMCreateToCCreate(item, menuItemDest, ref masterList);
      }
    }

    /// <summary>
    /// A null menu returns IntPtr.Zero without allocating. A failed native allocation is returned
    /// unfilled.
    /// </summary>
    public static nint CCreateFromMCreate(MenuCreation menu, ref List<MenuCreation> masterList)
    {
      if (menu is null)
        return IntPtr.Zero;
      nint pointer = UnsafeNativeMethods.CRuiCreateMenu_New();
      if (!pointer.IsNull())
        CopyMCreateToCCreate(menu, pointer, ref masterList);
      return pointer;
    }

    /// <summary>
    /// Reverse pass after native creation: reads the list index from int slot 1 and copies the
    /// index and handle onto that MenuCreation, then recurses. An out-of-range index ends that
    /// branch, including its children and submenu.
    /// </summary>
    public static void UpdateMasterList(nint menu, ref List<MenuCreation> masterList)
    {
      int i = UnsafeNativeMethods.CRuiCreateMenu_GetInt(menu, 1);
      if (i < 0 || i >= masterList.Count)
        return;
      MenuCreation createMenu = masterList[i];
      createMenu.MenuItemIndex = UnsafeNativeMethods.CRuiCreateMenu_GetInt(menu, 0);
      createMenu.MenuHandle = UnsafeNativeMethods.CRuiCreateMenu_MenuHandle(menu);

      // Int slot 3 is read as the number of child items.
      int n = UnsafeNativeMethods.CRuiCreateMenu_GetInt(menu, 3);
      for (int j = 0; j < n; j++)
      {
        nint menu_child = UnsafeNativeMethods.CRuiCreateMenu_MenuItems_GetAt(menu, j);
        UpdateMasterList(menu_child, ref masterList);
      }
      nint submenu = UnsafeNativeMethods.CRuiCreateMenu_SubMenu(menu, false, IntPtr.Zero);
      if (!submenu.IsNull())
        UpdateMasterList(submenu, ref masterList);
    }

    /// <summary>
    /// Builds managed data from a native object: both strings through StringHolder buffers, then
    /// the scalars and ids, then the submenu and children recursively. Enabled and Checked are not
    /// read here, so they keep their defaults.
    /// </summary>
    private static void CopyCCreateToMCreate(nint source, MenuCreation dest)
    {
      if (source.IsNull() || dest is null)
        return;
      using (StringHolder sh = new StringHolder())
      {
        IntPtr ip_s = sh.NonConstPointer();
        UnsafeNativeMethods.CRuiCreateMenu_GetString(source, 0, ip_s);
        dest.MenuString = sh.ToString();
      }
      using (StringHolder sh = new StringHolder())
      {
        IntPtr ip_s = sh.NonConstPointer();
        UnsafeNativeMethods.CRuiCreateMenu_GetString(source, 1, ip_s);
        dest.ExtendRhinoMenuString = sh.ToString();
      }
      dest.IsSeporator = UnsafeNativeMethods.CRuiCreateMenu_GetBool(source, 0, false);
      dest.RuntimeMenuItemID = UnsafeNativeMethods.CRuiCreateMenu_GetUInt(source, 0);
      dest.MenuItemIndex = UnsafeNativeMethods.CRuiCreateMenu_GetInt(source, 0);
      dest.IdFile = UnsafeNativeMethods.CRuiCreateMenu_GetGuid(source, 0);
      dest.IdMenu = UnsafeNativeMethods.CRuiCreateMenu_GetGuid(source, 1);
      dest.IdMenuItem = UnsafeNativeMethods.CRuiCreateMenu_GetGuid(source, 2);
      dest.SubMenu = MCreateFromCCreate(UnsafeNativeMethods.CRuiCreateMenu_SubMenu(source, false, IntPtr.Zero));
      dest.MenuHandle = UnsafeNativeMethods.CRuiUpdateUi_GetMenuHandle(source);
      dest.CustomMenuType = UnsafeNativeMethods.CRuiCreateMenu_GetInt(source, 2); // CustomMenuType

      int n = UnsafeNativeMethods.CRuiCreateMenu_GetInt(source, 3);
      for (int i = 0; i < n; i++)
      {
        nint menu_child = UnsafeNativeMethods.CRuiCreateMenu_MenuItems_GetAt(source, i);
        // Null child pointers are skipped, so managed child order can have fewer entries than the
        // native count.
        if (menu_child.IsNull())
          continue;
        MenuCreation menu = MCreateFromCCreate(menu_child);
        if (menu is not null)
          dest.MenuItems.Add(menu);
      }
    }

    public static MenuCreation MCreateFromCCreate(nint pointer)
    {
      if (pointer.IsNull())
        return null;
      MenuCreation menu = new MenuCreation();
      CopyCCreateToMCreate(pointer, menu);
      return menu;
    }

    #region Localization
    static string _localizationFileName;
    static Dictionary<string, string> _localeToEnglistMenuDictionary;

    /// <summary>
    /// Caches the path: the assembly folder's Languages subfolder plus the current language
    /// identifier. It is computed once, and later setting changes are not picked up.
    /// </summary>
    static string LocalizationFileName()
    {
      if (string.IsNullOrEmpty(_localizationFileName))
      {
        var exeFileName = typeof(Rhino.RhinoApp).Assembly.Location;
        var exeDir = Path.GetDirectoryName(exeFileName);
        _localizationFileName = Path.Combine(exeDir, "Languages",
          $"{ApplicationSettings.AppearanceSettings.LanguageIdentifier}");
      }

      return _localizationFileName;
    }

    /// <summary>
    /// Copies the named attribute's inner text into s and returns true. If the node, its attributes
    /// or the attribute is missing, s is left unchanged and the method returns false.
    /// </summary>
    static bool GetNodeAttributeString(System.Xml.XmlNode node, string sTag, ref string s)
    {
      if (null != node && null != node.Attributes)
      {
        System.Xml.XmlNode attribute = node.Attributes.GetNamedItem(sTag);
        if (null != attribute)
        {
          s = attribute.InnerText;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Built once on first access by scanning the file text for '&lt;MENU' tags instead of loading
    /// it as one XML document. It stays null, and is retried on the next access, while the file
    /// path is empty or missing. An exception is reported, and a partly built dictionary stays
    /// cached and is returned.
    /// </summary>
    public static Dictionary<string, string> LocaleToEnglistMenuDictionary
    {
      get
      {
        try
        {
          if (null == _localeToEnglistMenuDictionary)
          {
            string appdocdir = LocalizationFileName();
            if (!string.IsNullOrEmpty(appdocdir) && File.Exists(appdocdir))
            {
              _localeToEnglistMenuDictionary = new Dictionary<string, string>();
              System.Xml.XmlDocument document = new System.Xml.XmlDocument();
              string localeStrings = File.ReadAllText(appdocdir);
              int nMenuStart = 0;
              while (nMenuStart >= 0)
              {
                nMenuStart = localeStrings.IndexOf("<MENU", nMenuStart, StringComparison.Ordinal);
                // A match at any position, including 0, is processed; no match ends the loop.
                if (nMenuStart >= 0)
                {
                  int nMenuEnd = localeStrings.IndexOf(">", nMenuStart, StringComparison.Ordinal);
                  if (nMenuEnd > nMenuStart)
                  {
                    // Each tag is cut from '<MENU' to the next '>' and made self-closing so it
                    // loads as a lone element. For example, '<MENU a="x">' becomes '<MENU
                    // a="x"/>'.
                    string s = localeStrings.Substring(nMenuStart, nMenuEnd - nMenuStart + 1);
                    if (!s.EndsWith("/>"))
                    {
                      s = localeStrings.Substring(nMenuStart, nMenuEnd - nMenuStart) + "/>";
                    }
                    document.LoadXml(s);
                    string localizedMenu = string.Empty;
                    string englishMenu = string.Empty;
                    if (GetNodeAttributeString(document.FirstChild, "Localized", ref localizedMenu) &&
                        GetNodeAttributeString(document.FirstChild, "English", ref englishMenu))
                    {
                      // A leading "MENU::" is stripped from both names. Empty names are ignored,
                      // and only the first pair for a given localized name is kept.
                      if (localizedMenu.StartsWith("MENU::"))
                        localizedMenu = localizedMenu.Substring(6);
                      if (englishMenu.StartsWith("MENU::"))
                        englishMenu = englishMenu.Substring(6);
                      if (!string.IsNullOrEmpty(localizedMenu) && !string.IsNullOrEmpty(englishMenu) &&
                          !_localeToEnglistMenuDictionary.ContainsKey(localizedMenu))
                        _localeToEnglistMenuDictionary.Add(localizedMenu, englishMenu);
                    }

                    // Scanning resumes just past this tag; a missing '>' ends the scan.
                    nMenuStart = nMenuEnd + 1;
                  }
                  else
                  {
                    nMenuStart = -1;
                  }
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          Rhino.Runtime.HostUtils.ExceptionReport(ex);
        }

        return _localeToEnglistMenuDictionary;
      }
    }

    #endregion
  }
}
