using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Drawing;
using Rhino.ApplicationSettings;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
  /// <summary>
  /// View model for one entry in the menu editor tree; it mirrors a MenuCreation and writes edits
  /// back to the matching menu or menu item controller.
  /// </summary>
  class EditMenuItem : ViewModel, IDisposable
  {
    bool _modified;
    Icon _image;
    ObservableCollection<EditMenuItem> _menuItems;
    protected string _text;

    public static List<Guid> AllowedPlugInList { get;} = new List<Guid>
    {
      new Guid("1C7A3523-9A8F-4CEC-A8E0-310F580536A7"), // Print
      new Guid("16592D58-4A2F-401d-BF5E-3B87741C1b1b"), // Make2D
      new Guid("3789F0C3-04B5-426C-86B8-083524504A7E")  // Macro Library
    };

    /// <summary>
    /// Decides whether a menu entry appears in the item browser: types below -1 always, type 0 only
    /// for listed plug-ins, type 6 only when it has no file or belongs to fileId. Null or deleted
    /// entries are never listed.
    /// </summary>
    public static bool IncludeInBrowser(MenuCreation rcm, Guid fileId)
    {
      bool bIncludeInBrowser = false;

      if (rcm != null && !rcm.IsDeleted)
      {
        if (rcm.CustomMenuType < -1)
          bIncludeInBrowser = true;
        else if (rcm.CustomMenuType == 0)
        {
          // Include these special commands
          if( AllowedPlugInList.Contains(rcm.IdFile) )
          {
            bIncludeInBrowser = true;
          }
        }
        else if (rcm.CustomMenuType == 6 && (rcm.IdFile == Guid.Empty || rcm.IdFile == fileId))
          bIncludeInBrowser = true;
      }

      return bIncludeInBrowser;
    }

    public bool IsModified
    {
      get => _modified;
      // Setting true also marks the owner modified; setting false leaves the owner flag as it is,
      // so clearing one item never hides other pending edits.
      set
      {
        _modified = value;
        if (value)
          Owner.IsModified = true;
      }
    }

    public bool IsEditing
    {
      get
      {
        return Owner != null && Owner.SelectedItem == this;
      }
    }

    internal void SelectionChanged()
    {
      // When selection changes, raise TextBox edit colour changes.
      RaisePropertyChanged(nameof(IsEditing));
      RaisePropertyChanged(nameof(TextColor));
      RaisePropertyChanged(nameof(BackgroundColor));
    }

    /// <summary>
    /// Only type 6 entries can be edited; every other type is shown read-only.
    /// </summary>
    public bool IsEditable
    {
      get
      {
        bool bIsEditable = Creation != null && Creation.CustomMenuType == 6;
        return bIsEditable;
      }
    }

    public bool IsTextEditable
    {
      get
      {
        bool bIsEditable = IsEditable && (SubMenu != null);
        return bIsEditable;
      }
    }

    /// <summary>
    /// True only for a placeholder whose parent is itself a placeholder, so nested placeholders can
    /// be told apart from the real add-item row.
    /// </summary>
    public bool IsFakeClickHereToAddItem => IsClickHereToAddItem && (Parent?.IsClickHereToAddItem == true);

    public Color TextColor
    {
      get
      {
        if (IsEditable)
        {
          return RuiItemColor;
        }

        // Top-level entries show enabled text only while being edited; placeholders always show
        // disabled text.
        bool bIsEnabled = (Parent != null || IsEditing) && !IsFakeClickHereToAddItem && !IsClickHereToAddItem;
        return TabPanelColors.TextColor(bIsEnabled);
      }
    }

    public Color SeparatorColor
    {
      get
      {
        if (IsEditable)
        {
          return RuiItemColor;  
        }
        return TabPanelColors.EdgeColor;
      }
    }

    private Color RuiItemColor => Rhino.UI.EtoExtensions.ToEto(AppearanceSettings.GetPaintColor(PaintColor.RUINewItem));

    public Color BackgroundColor
    {
      get
      {
        return IsEditing ? TabPanelColors.BackgroundColor : TabPanelColors.FrameBackgroundColor;
      }
    }

    bool _enabled = true;
    protected EditMenuItem(EditMenuItem parent, MenuEditorViewModel owner)
    {
      Parent = parent;
      Owner = owner;
    }


    /// <summary>
    /// Returns null when there is no creation record, or when no file matches FileId.
    /// </summary>
    public MenuController GetMenu()
    {
      if (Creation == null)
        return null;

      // RH-92855 - If editing a MenuBarItem idMenu is "None" so we use the MenuBarItem idMenuItem instead
      Guid idMenu = Creation.IdMenu.IsEmpty() ? Creation.IdMenuItem : Creation.IdMenu;
      ToolBarFileController toolBarFile = ToolBarFileController.FromFileId(FileId);
      if (toolBarFile == null)
        return null;
      return toolBarFile.GetMenu(idMenu);
    }

    public MenuItemController GetMenuItem()
    {
      if (Creation == null)
        return null;
      return GetMenu()?.MenuItems.GetItem(Creation.IdMenuItem);
    }

    /// <summary>
    /// rcm is dereferenced before the null checks below, so it must not be null here.
    /// </summary>
    public EditMenuItem(EditMenuItem parent, MenuEditorViewModel owner, Guid idEditFile, MenuCreation rcm, bool bNewMenuItem)
    {
      Parent = parent;
      Owner = owner;
      Creation = rcm;
      if (rcm.SubMenu != null)
      {
        // The nested editor uses the sub-menu's own file id, not idEditFile.
        _subMenu = new EditMenuItem(this, owner, rcm.SubMenu.IdFile, rcm.SubMenu, false);
      }
      _text = rcm.MenuString;
      FileId = idEditFile;

      IsNewMenuItem = bNewMenuItem;

      IsRhinoItem = rcm != null && !(rcm.CustomMenuType == 6);
      IsFromEditRuiFile = rcm != null && rcm.CustomMenuType == 6 && !idEditFile.IsEmpty() && rcm.IdFile == idEditFile;
      IsFromRuiFile = rcm != null && rcm.CustomMenuType == 6;

      if (rcm != null)
      {
        // Checked wins over separator when both are set, so a checked separator becomes a Check
        // item.
        if (rcm.Checked)
        {
          ItemType = MenuItemType.Check;
        }
        else if (rcm.IsSeporator)
        {
          ItemType = MenuItemType.Separator;
        }
        else
        {
          ItemType = MenuItemType.Normal;
        }
      }

      this.MenuCreation = rcm;
      
      // For entries from a file, values read from the stored menu item override the ItemType set
      // above. Sub-menu entries keep the derived type and take only the sub-menu controller.
      if (rcm != null && IsFromRuiFile)
      {
        ToolBarFileController file = ToolBarFileController.FromFileId(rcm.IdFile);
        if (file != null && !rcm.IdMenuItem.IsEmpty())
        {
          MenuController menu = null;
          
          MenuController menuTopMenu = file.ExtendMenus.ExtendRhinoMenusTopMenu(true);
          
          Guid idMenu = rcm.IdMenu;

          if (menuTopMenu != null && idMenu == menuTopMenu.Id)
          {
            // We are editing a RhinoItem (not in the .rui), see ExtendRhinoMenusTopMenu() 
            menu = menuTopMenu;
          }
          else
          {
            // Regular menus are searched first, then extension menus.
            menu = file.Menus.GetItem(idMenu) ?? file.ExtendMenus.GetItem(idMenu);
          }
          
          if (menu != null)
          {
            MenuItemController menuItem = menu.MenuItems.GetItem(rcm.IdMenuItem);
            if (menuItem != null)
            {
              if (menuItem.SubMenu == null)
              {
                ItemType = menuItem.Properties.ItemType;
                MacroLibraryId = menuItem.Properties.MacroLibraryId;
                MacroId = menuItem.Properties.MacroId;
                DemandLoadUpdatePlugIn = menuItem.Properties.DemandLoadUpdatePlugIn;
                Checked = menuItem.Properties.Checked;
                Enabled = menuItem.Properties.Enabled;
              }
              else
              {
                SubMenuController = menuItem.SubMenu;
              }
            }
          }
        }
      }
    }

    public Icon Image
    {
      get => _image;
      set => SetProperty(value, ref _image, nameof(Image));
    }

    public EditMenuItem GetAt(int index)
    {
      return _menuItems != null && 0 <= index && index < _menuItems.Count ? _menuItems[index] : null;
    }

    public int IndexOf(EditMenuItem item)
    {
      return _menuItems?.IndexOf(item) ?? -1;
    }

    /// <summary>
    /// Built lazily on first read. A trailing add-item placeholder is always appended, so Count is
    /// at least 1 even when there is no creation.
    /// </summary>
    public ObservableCollection<EditMenuItem> MenuItems
    {
      get
      {
        if (_menuItems == null)
        {
          _menuItems = new ObservableCollection<EditMenuItem>();
          if (Creation != null)
          {
            foreach (var rcm in Creation.MenuItems)
            {
              _menuItems.Add(new EditMenuItem(this, Owner, rcm.IdFile, rcm, false));
            }
          }
          _menuItems.Add(new ClickHereToEditMenuItem(this, Owner));
        }
        return _menuItems;
      }
    }

    public void Dispose()
    {
      Owner = null;
      Parent = null;
      SubMenuController = null;
    }

    /// <summary>
    /// Joins ancestor texts from the top down, excluding this item, for example "File::Export". An
    /// empty string is returned for a top-level item.
    /// </summary>
    public string PathString
    {
      get
      {
        string path = string.Empty;
        var item = Parent;
        while (item != null)
        {
          string text = item.Creation != null ? item.Creation.MenuString : "$empty_string$";
          if (string.IsNullOrEmpty(path))
            path = text;
          else
            path = text + "::" + path;
          item = item.Parent;
        }
        return path;
      }
    }

    public MenuCreation Creation { get; }
    public EditMenuItem Parent { get; private set; }

    public EditMenuItem TopParent
    {
      get
      {
        var parent = this;
        while (parent.Parent != null)
        {
          parent = parent.Parent;
        }
        return parent;
      }
    }
    /// <summary>
    /// Both flags come from the top-level ancestor, so every nested item shares its root's origin.
    /// </summary>
    public bool IsRuiMenuItem => (TopParent?.IsFromRuiFile).GetValueOrDefault();
    public bool IsExtendedRhinoItem => TopParent?.IsFromRuiFile != true;

    public MenuEditorViewModel Owner { get; private set; }

    public string Text
    {
      get
      {
        return _text;
      }
      set
      {
        // Whitespace-only input is rejected and raises an invalid-value notice without changing
        // _text.
        var text = value?.Trim();
        // Text box will revert to previous value if something isn't set.
        if (string.IsNullOrWhiteSpace(text))
        {
          RaiseInvalidPropertyValue(nameof(Text));
          return;
        }

        if (SetProperty(text, ref _text, nameof(Text)))
        {
          // When there is no menu item, this is a menu bar entry, so the text is written to the
          // menu itself.
          MenuItemController menuItem = GetMenuItem();
          if (menuItem != null)
          {
            menuItem.TextString = text;
            if (menuItem.SubMenu != null)
            {
              // RH-81919 - The submenu of the MenuItem also needs to have it's Text string updated.
              menuItem.SubMenu.TextString = text;
            }
          }
          else
          {
            MenuController menu = GetMenu();
            if (menu != null)
              menu.TextString = text;
          }
        }
      }
    }

    public bool IsClickHereToAddItem { get; protected set; }
    public Guid FileId { get; set; }
    public bool IsNewMenuItem { get; }
    public bool IsRhinoItem { get; }
    public bool IsFromEditRuiFile
    {
      get;
    }

    public bool IsFromRuiFile { get;}

    

    public bool IsFromFile(Guid fileId)
    {
      if (fileId.IsEmpty())
        return false;
      return IsFromRuiFile && fileId == FileId;
    }

    EditMenuItem _subMenu;
    public EditMenuItem SubMenu
    {
      get
      {
        return _subMenu;
      }
      set
      {
        if (_subMenu == value)
          return;
        _subMenu?.Dispose();
        _subMenu = value;
        RaisePropertyChanged(nameof(SubMenu));
      }
    }

    public MenuController SubMenuController { get; private set; }
    public MenuItemType ItemType { get; private set; }
    /// <summary>
    /// Maps Check to 1, Radio to 2 and everything else to 0. On write, values outside 1 and 2
    /// become Normal.
    /// </summary>
    public int ItemTypeIndex
    {
      get
      {
        switch (ItemType)
        {
        case MenuItemType.Check:
          return 1;
        case MenuItemType.Radio:
          return 2;
        default:
          return 0;
        }
      }
      set
      {
        var itemType = ItemType;
        switch (value)
        {
        case 1:
          itemType = MenuItemType.Check;
          break;
        case 2:
          itemType = MenuItemType.Radio;
          break;
        default:
          itemType = MenuItemType.Normal;
          break;
        }
        if (itemType != ItemType)
        {
          // we don't want to convert separators into other types
          if (ItemType == MenuItemType.Separator)
          {
            RaiseInvalidPropertyValue(nameof(ItemTypeIndex));
            return;
          }
          var menuItem = GetMenuItem();
          // The stored item is updated and its collection flagged only when its value actually
          // differs.
          if (menuItem?.Properties != null && itemType != menuItem.Properties.ItemType)
          {
            menuItem.Properties.ItemType = itemType;
            menuItem.Controller.ParentCollection.Modified = true;
          }
          ItemType = itemType;
          IsModified = true;
          RaisePropertyChanged(nameof(ItemType));
        }
      }
    }

    public MenuCreation MenuCreation { get; }    
    public Guid MacroLibraryId { get; set; }
    public Guid MacroId { get; set; }

    bool _demandLoadUpdatePlugIn;
    public bool DemandLoadUpdatePlugIn
    {
      get { return _demandLoadUpdatePlugIn; }
      // The controller is synced before the local value, so the stored value is corrected even
      // when the local one already matches.
      set
      {
        var menuItem = GetMenuItem();
        if (menuItem?.Properties != null && value != menuItem.Properties.DemandLoadUpdatePlugIn)
        {
          menuItem.Properties.DemandLoadUpdatePlugIn = value;
          menuItem.Controller.ParentCollection.Modified = true;
        }
        if (SetProperty(value, ref _demandLoadUpdatePlugIn, nameof(DemandLoadUpdatePlugIn)))
        {
          IsModified = true;
        }
      }
    }

    bool _checked;
    public bool Checked
    {
      get { return _checked; }
      set
      {
        var menuItem = GetMenuItem();
        if (menuItem?.Properties != null && value != menuItem.Properties.Checked)
        {
          menuItem.Properties.Checked = value;
          menuItem.Controller.ParentCollection.Modified = true;
        }
        if (SetProperty(value, ref _checked, nameof(Checked)))
        {
          IsModified = true;
        }
      }
    }

    public bool Enabled
    {
      get { return _enabled; }
      set
      {
        var menuItem = GetMenuItem();
        if (menuItem?.Properties != null && value != menuItem.Properties.Enabled)
        {
          menuItem.Properties.Enabled = value;
          menuItem.Controller.ParentCollection.Modified = true;
        }
        if (SetProperty(value, ref _enabled, nameof(Enabled)))
        {
          IsModified = true;
        }
      }
    }

    public bool IsSeparator => ItemType == MenuItemType.Separator;
  }
}
