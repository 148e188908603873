/*
 * Wraps one entry of an editable menu, which is either a submenu held as a MenuController or a
 * leaf command item whose settings live in the nested ItemProperties; each constructor sets up one
 * or the other. Leaf settings are stored as nullable overrides that fall back to the RUI source
 * item and then to fixed defaults, so only values set locally are kept. On load,
 * ReadItemController builds an empty leaf and lets the base Read feed attributes and elements into
 * ReadAttribute and ReadElement. OnDoneReading then links the matching source object from the
 * owning file. WriteItem emits a leaf as a menu_item element or hands off to the submenu, and
 * RemoveFromRhinoMenu takes the entry out of Rhino's live menu when Rhino's menus are being
 * extended.
 */
using System;
using System.Xml;
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.MenuEditor;

namespace Rhino.UI.Internal.TabPanels
{
  class MenuItemController : ToolBarObjectWithText
  {
    /// <summary>
    /// Set for submenu entries; leaf entries use Properties instead.
    /// </summary>
    private MenuController _subMenu;
    /// <summary>
    /// Local ExtendRhinoMenu value; null means the source object's value is used, see the
    /// ExtendRhinoMenu property.
    /// </summary>
    private string _extendRhinoMenu;

    internal MenuItemController(MenuController controller, EditMenuItem editMenuItem) : base()
    {
      Controller = controller;
      TextString = editMenuItem.Text;
      _id = editMenuItem.Creation.IdMenuItem;
      _fileId = editMenuItem.FileId;
      _extendRhinoMenu = editMenuItem.Creation?.ExtendRhinoMenuString;
      if (editMenuItem.SubMenu != null)
      {
        // A submenu with blank text takes the item's text, so it does not appear with empty text.
        if (string.IsNullOrWhiteSpace(editMenuItem.SubMenu.Text))
          editMenuItem.SubMenu.Text = editMenuItem.Text;
        _subMenu = new MenuController(controller?.ParentCollection, controller, editMenuItem.SubMenu);
      }
      else
      {
        Properties = new ItemProperties(this, editMenuItem);
      }
      Modified = true;
    }

    /// <summary>
    /// With a null submenu this becomes a blank leaf with no source item, which is how
    /// ReadItemController starts before parsing.
    /// </summary>
    internal MenuItemController(MenuController controller, MenuController subMenu) : base()
    {
      Controller = controller;
      SourceFileId = controller.FileId;
      SubMenu = subMenu;

      if (SubMenu != null)
      {
        Text.CopyFrom(subMenu.Text);
        SourceId = subMenu.SourceId;
        SourceFileId = subMenu.SourceFileId;
        // Id and FileId are stored only when they differ from the source values, so matching ones
        // stay unset.
        if (subMenu.Id != SourceId)
          _id = subMenu.Id;
        if (subMenu.FileId != SourceFileId)
          _fileId = subMenu.FileId;
        if (!string.IsNullOrWhiteSpace(subMenu.ExtendRhinoMenu))
          _extendRhinoMenu = subMenu.ExtendRhinoMenu;
      }
      else
      {
        Properties = new ItemProperties(this, (RuiMenuItem)null);
      }
    }

    /// <summary>
    /// Properties stays null here, so ReadAttribute and the macro cases of ReadElement do nothing
    /// for this entry.
    /// </summary>
    internal MenuItemController(MenuController menuItemMenu) : base()
    {
      Controller = menuItemMenu.ParentMenu;
      SourceFileId = menuItemMenu.FileId;
      Text.CopyFrom(menuItemMenu.Text);
      SourceId = menuItemMenu.SourceId;
      SubMenu = menuItemMenu;
}

    /// <summary>
    /// A RuiMenu source becomes a nested MenuController; anything else, including null, becomes a
    /// leaf whose source is the object cast to RuiMenuItem, null for other types.
    /// </summary>
    public MenuItemController(MenuController controller, RuiMenuObject menuObject) : base()
    {
      Controller = controller;
      SourceMenuObject = menuObject;
      SourceFileId = controller?.FileId ?? Guid.Empty;
      SourceId = menuObject?.Id ?? Guid.Empty;
      if (menuObject != null)
        Text.CopyFrom(menuObject.Text);

      if (menuObject is RuiMenu menu)
      {
        _subMenu = new MenuController(controller.ParentCollection, controller, menu);
      }
      else
      {
        Properties = new ItemProperties(this, menuObject as RuiMenuItem);
      }
    }

    /// <summary>
    /// The owner's menu is looked up by the owner's SourceId in the file's extend-menus or normal
    /// menu list, then this entry's SourceId in that menu's collection; if either lookup fails
    /// nothing is linked.
    /// </summary>
    internal void OnDoneReading()
    {
      // Load the source data
      if (SourceId.IsEmpty())
        return;

      // Find the corresponding menu source object
      var menu = Controller.ParentCollection.ExtendRhinoMenus ? Controller.File.ExtendMenus.GetMenu(Controller.SourceId) : Controller.File.Menus.GetMenu(Controller.SourceId);
      if (menu != null && menu.Collection.TryGetValue(SourceId, out var sourceObject))
      {
        SourceMenuObject = sourceObject;

        // Text kept from XML wins; the source item's text fills in only when none was read.
        if (Text.IsEmpty)
          Text.CopyFrom(sourceObject.Text);

        // Only leaf sources reach Properties, so its getters can fall back to the source item's
        // values.
        if (sourceObject is RuiMenuItem menuItem)
        {
          Properties.DoneReading(menuItem);
        }
      }
    }
    public MenuController Controller {get;}

    public MenuController SubMenu
    {
      get => _subMenu;
      set => _subMenu = value;
    }

    /// <summary>
    /// Writes a leaf through Properties or a submenu through its own writer; the constructors set
    /// only one of the two.
    /// </summary>
    internal void WriteItem(XmlWriter writer, Guid fileId)
    {
      _modified = true;
      Properties?.WriteItem(writer, fileId);
      SubMenu?.WriteItem(writer, fileId);
    }

    /// <summary>
    /// Lets ItemProperties.WriteItem run the base writer inside its menu_item element.
    /// </summary>
    void BaseWrite(XmlWriter writer, Guid fileId)
    {
      _modified = true;
      base.Write(writer, fileId);
    }
    /// <summary>
    /// The controller is returned even when Read fails or the result is not valid; only
    /// OnDoneReading is skipped, so the entry has no linked source.
    /// </summary>
    internal static MenuItemController ReadItemController(XmlReader reader, MenusController menusController, MenuController parentController)
    {
      var menuItemController = new MenuItemController(parentController, (MenuController)null);
      if (menuItemController.Read(reader, menusController.File))
      {
        if (menuItemController.IsValid)
        {
          menuItemController.OnDoneReading();
          return menuItemController;
        }
      }

      return menuItemController;
    }

    /// <summary>
    /// Unknown attributes are ignored and the base class is not called; the fallbacks match the
    /// getters: enabled true, checked and DemandLoadUpdatePlugIn false, item type Normal.
    /// </summary>
    protected override void ReadAttribute(XmlReader reader, ToolBarFileController file)
    {
      if (Properties != null)
      {
        switch (reader.Name)
        {
          case "item_type":
            Properties.ItemType = MenuItemTypeStyleString.FromString(reader.Value, MenuItemType.Normal);
            return;
          case "enabled":
            Properties.Enabled = reader.ValueToBool(true);
            return;
          case "checked":
            Properties.Checked = reader.ValueToBool(false);
            return;
          case "DemandLoadUpdatePlugIn":
            Properties.DemandLoadUpdatePlugIn = reader.ValueToBool(false);
            return;
          case "ExtendRhinoMenu":
            _extendRhinoMenu = reader.Value;
            return;
        }
      }
    }

    /// <summary>
    /// Macro ids are taken here only for leaves; every other element, and every element of a
    /// submenu entry, goes to the base reader.
    /// </summary>
    protected override void ReadElement(XmlReader reader, ToolBarFileController file)
    {
      if (Properties != null)
      {
        switch (reader.Name)
        {
          case "macro_id":
            Properties.MacroId = reader.GetGuidValue();
            return;
          case "macro_lib_id":
            Properties.MacroLibraryId = reader.GetGuidValue();
            return;
        }
      }

      base.ReadElement(reader, file);
    }
    public ItemProperties Properties { get; }
    public RuiMenuObject SourceMenuObject { get; private set; }
    public RuiMenuItem SourceMenuItem => SourceMenuObject as RuiMenuItem;
    public RuiMenu SourceSubMenu => SourceMenuObject as RuiMenu;
    /// <summary>
    /// Works only in extend-menus mode: a submenu is found by its own ExtendRhinoMenu with its Id
    /// as parent and an empty item id, and a leaf by its value with the top menu's Id as parent and
    /// its own Id. The native entry is deleted only when a handle and a non-negative index come
    /// back.
    /// </summary>
    internal void RemoveFromRhinoMenu()
    {
      if (Controller.ParentCollection.ExtendRhinoMenus)
      {
        var extendRhinoMenusMenu = Controller.ParentCollection.ExtendRhinoMenusTopMenu(false);
        if (extendRhinoMenusMenu != null)
        {
          bool isSubMenu = SubMenu != null;
          var extendRhinoMenu = isSubMenu ? SubMenu.ExtendRhinoMenu : this.ExtendRhinoMenu;
          if (!string.IsNullOrWhiteSpace(extendRhinoMenu))
          {
            var parentMenuId = isSubMenu ? SubMenu.Id : extendRhinoMenusMenu.Id;
            var itemId = isSubMenu ? Guid.Empty : Id;
            int index = -1;
            var rhinoMenu = RhinoMenus.FindExtendMenuItem(extendRhinoMenu, FileId, parentMenuId, itemId, ref index);
            if (!rhinoMenu.IsNull() && index >= 0)
            {
              UnsafeNativeMethods.RHC_DeleteMenu(rhinoMenu, index, true);
            }
          }
        }
      }
    }
    /// <summary>
    /// A local value wins, even an empty string; only null falls back to the source object.
    /// </summary>
    public string ExtendRhinoMenu
    {
      get
      {
        return _extendRhinoMenu ?? SourceMenuObject?.ExtendRhinoMenu;
      }
      set
      {
        _extendRhinoMenu = value;
      }
    }
    public uint RuntimeMenuItemId { get; set; }

    public class ItemProperties
    {
      Guid? _macroId;
      public Guid? _macroLibraryId;
      public MenuItemType? _itemType;
      public bool? _enabled;
      public bool? _checked;
      public bool? _demandLoadUpdatePlugIn;

      /// <summary>
      /// All overrides start null here, so every getter reads through to menuItem or the defaults.
      /// </summary>
      public ItemProperties(MenuItemController controller, RuiMenuItem menuItem)
      {
        Controller = controller;
        SourceMenuItem = menuItem;
      }

      /// <summary>
      /// Called once the source is known after reading; overrides already read stay in place.
      /// </summary>
      internal void DoneReading(RuiMenuItem sourceItem)
      {
        SourceMenuItem = sourceItem;
      }

      /// <summary>
      /// Keeps only values that differ from the defaults; an enabled, unchecked Normal item, for
      /// example, stores just its macro ids.
      /// </summary>
      public ItemProperties(MenuItemController controller, EditMenuItem menuItem)
      {
        Controller = controller;
        _macroId = menuItem.MacroId;
        _macroLibraryId = menuItem.MacroLibraryId;
        if (menuItem.ItemType != MenuItemType.Normal)
          _itemType = menuItem.ItemType;
        if (!menuItem.Enabled)
          _enabled = menuItem.Enabled;
        if (menuItem.Checked)
          _checked = menuItem.Checked;
        if (menuItem.DemandLoadUpdatePlugIn)
          _demandLoadUpdatePlugIn = menuItem.DemandLoadUpdatePlugIn;
      }

      MenuItemController Controller { get; }
      public RuiMenuItem SourceMenuItem { get; private set; }

      internal void WriteItem(XmlWriter writer, Guid fileId)
      {
        writer.WriteStartElement("menu_item");

        Controller.BaseWrite(writer, fileId);
        // Do not write 0 item type, it is the default value
        if (_itemType != null && _itemType != MenuItemType.Normal)
          writer.WriteAttributeString("item_type", _itemType.Value.ToString().ToLowerInvariant());
        // Writes the raw local field rather than the property, so a value inherited from the
        // source is not copied into this file.
        writer.WriteAttributeValue("ExtendRhinoMenu", Controller._extendRhinoMenu);
        writer.WriteAttributeValue("enabled", _enabled, true);
        writer.WriteAttributeValue("checked", _checked, false);
        writer.WriteAttributeValue("DemandLoadUpdatePlugIn", _demandLoadUpdatePlugIn, false);
        writer.WriteValue("macro_id", _macroId);
        writer.WriteValue("macro_lib_id", _macroLibraryId);
        writer.WriteEndElement();
      }

      /// <summary>
      /// Looks in the file named by MacroLibraryId and falls back to the owning entry's file when
      /// no such file is found.
      /// </summary>
      public MacroController Macro => (ToolBarFileController.FromFileId(MacroLibraryId) ?? Controller.FileController)?.Macros.GetItem(MacroId);

      /// <summary>
      /// Any set, even to the source's own value, becomes an override that WriteItem writes.
      /// </summary>
      public Guid MacroId
      {
        get => _macroId ?? SourceMenuItem?.MacroId ?? Guid.Empty;
        set
        {
          _macroId = value;
        }
      }

      public Guid MacroLibraryId
      {
        get => _macroLibraryId ?? SourceMenuItem?.MacroLibraryId ?? Guid.Empty;
        set
        {
          _macroLibraryId = value;
        }
      }

      public MenuItemType ItemType
      {
        get => _itemType ?? SourceMenuItem?.ItemType ?? MenuItemType.Normal;
        set
        {
          _itemType = value;
        }
      }

      /// <summary>
      /// Example: with no override and a source item whose Enabled is false this returns false;
      /// with neither it returns true.
      /// </summary>
      public bool Enabled
      {
        get => _enabled ?? SourceMenuItem?.Enabled ?? true;
        set
        {
          _enabled = value;
        }
      }

      public bool Checked
      {
        get => _checked ?? SourceMenuItem?.Checked ?? false;
        set
        {
          _checked = value;
        }
      }

      public bool DemandLoadUpdatePlugIn
      {
        get => _demandLoadUpdatePlugIn ?? SourceMenuItem?.DemandLoadUpdatePlugIn ?? false;
        set
        {
          _demandLoadUpdatePlugIn = value;
        }
      }

      public bool IsSeparator => ItemType == MenuItemType.Separator;
    }
  }
}
