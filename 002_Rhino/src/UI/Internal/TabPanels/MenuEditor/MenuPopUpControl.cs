/*
 * Shows one level of an editable menu as a vertical list of rows and lets the user select, rename,
 * insert and delete entries, opening nested levels as further pop-ups. MenuPopUpControl is a
 * bordered frame around a MenuContent, a pixel layout that stacks three things: a table of
 * ItemPanel rows, a transparent MouseDecorationsDrawable on top, and a hidden TextBox used for
 * inline renaming. The drawable receives the mouse input, finds the row under the pointer, draws
 * the selection and hover outlines, and forwards clicks to the row or opens its context menu. Row
 * commands walk up the parent chain to the MenuContent, which updates the menu model (a menu in
 * the file, or the menu that extends Rhino's menus), then updates the view model's MenuItems and
 * rebuilds all rows. A pending rename is committed when another rename starts, when the rows are
 * rebuilt, on Enter, or when the box loses focus.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using RectangleF = Eto.Drawing.RectangleF;
using Command = Eto.Forms.Command;
using Pen = Eto.Drawing.Pen;
using ButtonMenuItem = Eto.Forms.ButtonMenuItem;
using ImageView = Eto.Forms.ImageView;
using Panel = Eto.Forms.Panel;
using Point = Eto.Drawing.Point;
using Size = Eto.Drawing.Size;
using TableLayout = Eto.Forms.TableLayout;
using TableRow = Eto.Forms.TableRow;
using TextBox = Eto.Forms.TextBox;
using ContextMenu = Eto.Forms.ContextMenu;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
  /// <summary>
  /// Frame for one menu level, with the panel background showing through the padding as a border
  /// around the content.
  /// </summary>
  class MenuPopUpControl : Panel
  {
    public MenuPopUpControl(bool isRootMenu, EditMenuItem menu)
    {
      RhinoLayout.DisablePanelColorStyling(this);

      IsRootMenu = isRootMenu;
      MenuViewModel = menu;

      // The edge colour below shows through this padding as a one-pixel border; root menus get no
      // top border because their top padding is 0.
      Padding = new Eto.Drawing.Padding(1, IsRootMenu ? 0 : 1, 1, 1);

      BackgroundColor = TabPanelColors.EdgeColor;
      Content = new MenuContent(MenuViewModel);
      DataContext = MenuViewModel;
    }
    
    public EditMenuItem MenuViewModel { get; }
    public bool IsRootMenu { get; }

    /// <summary>
    /// Uses a pixel layout so the edit box and the mouse overlay can be placed at absolute
    /// positions over the table of rows.
    /// </summary>
    class MenuContent : PixelLayout
    {
      /// <summary>
      /// Row whose text is currently in the edit box; the next EditItemText call commits its text
      /// and replaces it.
      /// </summary>
      ItemPanel _itemToEdit;
      
      /// <summary>
      /// Rows in display order, rebuilt by RecalcLayout; filtered items get no row, so positions
      /// here can differ from positions in ItemViewModel.MenuItems.
      /// </summary>
      public List<ItemPanel> Items { get; } = new List<ItemPanel>();

      public MenuContent(EditMenuItem viewModel)
      {
        ItemViewModel = viewModel;
        BackgroundColor = TabPanelColors.BackgroundColor;
        TableHost = new Panel { Padding = new Eto.Drawing.Padding(0, 0, 0, 4) };
        // Runs before the edit box exists; this works because the EditItemText(null) call inside
        // returns early when no row is being edited, so EditTextBox is not touched yet.
        RecalcLayout();

        EditTextBox = CreateEditTextBox();

        // Add order matters: the overlay added after the table sits above it and gets the mouse
        // events, and the edit box waits off-screen at -100,-100 until EditItemText moves it.
        Add(TableHost, 0, 0);
        Decorations = new MouseDecorationsDrawable(this);
        Add (Decorations, 0, 0);
        Add (EditTextBox, -100, -100);
      }

      Panel TableHost { get; }
      public TextBox EditTextBox { get; }

      MouseDecorationsDrawable Decorations { get; }
      public EditMenuItem ItemViewModel { get; }
      
      /// <summary>
      /// Returns the position in the view model's MenuItems list, not in Items, and -1 for a null
      /// row.
      /// </summary>
      public int IndexOfItem(ItemPanel item)
      {
        return item != null ? ItemViewModel.MenuItems.IndexOf(item.ItemViewModel) : -1;
      }

      /// <summary>
      /// Linear search for the row that wraps a view model item; null when the item got no row, for
      /// example because RecalcLayout filtered it out.
      /// </summary>
      ItemPanel FromEditMenuitem(EditMenuItem item)
      {
        foreach (var i in Items)
        {
          if (i.ItemViewModel == item) return i;
        }
        return null;
      }

      /// <summary>
      /// Shared cache of a runtime menu id range, filled on the first IgnoreSystemItem call on
      /// Windows; a first value below 1 means it has not been fetched yet.
      /// </summary>
      private static int _ID_FILE_MRU_FIRST = 0;
      private static int _ID_FILE_MRU_LAST = 0;
      
      void RecalcLayout()
      {
        // Commits any pending rename first, because the rows it refers to are about to be
        // discarded.
        EditItemText(null);
        Items.Clear();
        var layout = new TableLayout
        {
          Padding = new Eto.Drawing.Padding(0, 0, 4, 0),
          Spacing = new Size(4, 0),
        };
        
        // Rows are built only when this level has creation data or is itself a click-here-to-add
        // item; otherwise the table stays empty.
        if (ItemViewModel?.Creation != null || ItemViewModel.IsClickHereToAddItem)
        {
          foreach (var item in ItemViewModel.MenuItems)
          {
            // Placeholder rows are always shown; other items appear only if IncludeInBrowser
            // accepts their creation data for this level's file.
            if (item.IsClickHereToAddItem || EditMenuItem.IncludeInBrowser(item.Creation, ItemViewModel.FileId))
            {
              // The table padding is handed to the row so it can widen the anchor rectangle it
              // passes when opening a sub menu.
              var panel = new ItemPanel(item, layout.Padding);
              Items.Add(panel);
              layout.Rows.Add(new TableRow(new TableCell(panel, true)));
            }
          }
        }
        TableHost.Content = layout;
      }

      
      
      /// <summary>
      /// Returns the existing box if there is one, so the handlers below are attached only once.
      /// </summary>
      TextBox CreateEditTextBox()
      {
        if (EditTextBox != null)
          return EditTextBox;

        var textBox = new TextBox { ShowBorder = false, Visible = false };
        textBox.LostFocus += (s, e) =>
          {
            // Leaving the box commits the typed text in the same way Enter does.
            EditItemText(null);
          };
        textBox.KeyDown += (s, e) =>
          {
            if (e.Key == Keys.Enter)
            {
              EditItemText(null);
            }
            else if (e.Key == Keys.Escape)
            {
              // Clearing the row before EditItemText(null) means nothing is committed, so Escape
              // discards the typed text.
              _itemToEdit = null;
              EditItemText(null);
              textBox.Visible = false;
            }
          };
        return textBox;
      }

      /// <summary>
      /// Stores the trimmed text only when it is non-empty and differs ordinally from the current
      /// text; for example "  Open " becomes "Open", and nothing changes if the item already reads
      /// "Open". The box is hidden in every case.
      /// </summary>
      void CommitEditText(ItemPanel item)
      {
        if (item == null) return;
        string newText = EditTextBox.Text?.Trim();
        if (!string.IsNullOrEmpty(newText) && !newText.Equals(item.ItemViewModel.Text, StringComparison.Ordinal))
        {
          item.ItemViewModel.Text = newText;
          item.ItemViewModel.IsModified = true;
        }
        EditTextBox.Visible = false;
      }

      /// <summary>
      /// Commits the previous row, records the new one, and shows the box over it only when the row
      /// has a real size; passing null just commits and ends editing.
      /// </summary>
      internal void EditItemText(ItemPanel item)
      {
        CommitEditText(_itemToEdit);
        _itemToEdit = item;
        if (item != null && item.Bounds.Width > 0 && item.Bounds.Height > 0)
        {
          var rect = item.Bounds;
          // Skips the 20-pixel image column, widens the box 3 pixels to the right and grows it a
          // pixel vertically; a row 100 wide gives a box 83 wide starting 20 pixels in.
          rect.Left += 20;
          rect.Right += 3;
          rect.Inflate(0, 1);
          EditTextBox.Size = rect.Size;
          Move(EditTextBox, rect.TopLeft);
          EditTextBox.Text = item.ItemViewModel.Text;
          EditTextBox.DataContext = item.ItemViewModel;

          // Selecting the whole text before focusing lets the first keystroke replace the old
          // caption.
          EditTextBox.SelectAll();

          EditTextBox.Visible = true;
          EditTextBox.Focus();
        }
      }

      // searches for the last menu item that is in the rui file and the siblings up to the insert position if they are extended rhino menu
      int GetExtendIndex(ItemPanel insertAt, int index, string extendMenuPath)
      {
        // A negative index or a blank anchor path is passed back unchanged; -1 means the extend
        // menu does not exist.
        if (index < 0 || string.IsNullOrWhiteSpace(extendMenuPath))
          return index;

        var rhinoMenu = ItemViewModel.Owner.File.ExtendMenus.ExtendRhinoMenusTopMenu(false);
        if (rhinoMenu == null)
          return -1;

        var fileId = ItemViewModel.FileId;

        // Stays true, so one is added to the found position, unless the insert row itself comes
        // from this file and produces the same anchor path.
        bool beforeRuiItem = true;
        if (insertAt.ItemViewModel.IsFromFile(fileId))
        {
          var path = BuildExtendRhinoMenuString(insertAt);
          if (extendMenuPath.Equals(path, StringComparison.Ordinal))
          {
            beforeRuiItem = false;
          }
        }

        // Walks back from the insert position to the nearest item from this file and uses its
        // position in the extend menu; for example a match at position 2 with beforeRuiItem set
        // returns 3.
        for (int i = index; i >= 0 ; i--)
        {
          var item = ItemViewModel.MenuItems[i];
          if (item.IsClickHereToAddItem)
            continue;
          if (item.IsFromFile(fileId))
          {
            var path = BuildExtendRhinoMenuString(insertAt);
            int r = -1;
            if (extendMenuPath.Equals(path, StringComparison.Ordinal))
            {
              r = rhinoMenu.MenuItems.IndexOf(item.Creation.IdMenuItem);
            }

            if (beforeRuiItem && r >= 0)
              r++;
            return r;
          }
        }
        return -1;
      }

      /// <summary>
      /// Changes the model first and the view second: if the model insert fails, the method returns
      /// before MenuItems or the rows change.
      /// </summary>
      void InsertPanelAt(ItemPanel insertAt, EditMenuItem item)
      {
        EditItemText(null);
        var i = IndexOfItem(insertAt);
        // When the insert row is not in MenuItems, the index falls back to Items.Count - 1.
        if (i < 0)
          i = Items.Count-1;
        if (ItemViewModel.IsFromRuiFile)
        {
          // Items of a menu from the file are inserted straight into that menu at the same index.
          var menu = ItemViewModel.Owner.File.GetMenu(ItemViewModel.Creation.IdMenu);

          if (menu == null || menu.Insert(item, i) == null)
            return;
        }
        else
        {
          // extend rhino item
          var extendRhinoMenuItemStr = BuildExtendRhinoMenuString(insertAt);
          if (string.IsNullOrWhiteSpace(extendRhinoMenuItemStr))
            return;
          // Items added to Rhino's own menus carry an anchor path that records where they attach;
          // a sub menu gets the same path.
          item.Creation.ExtendRhinoMenuString = extendRhinoMenuItemStr;
          if (item.Creation.SubMenu != null)
            item.Creation.SubMenu.ExtendRhinoMenuString = extendRhinoMenuItemStr;
          // Passing true here, unlike the lookups elsewhere, lets the top extend menu be obtained
          // for the insert; a null result still aborts.
          var rhinoMenu = ItemViewModel.Owner.File.ExtendMenus.ExtendRhinoMenusTopMenu(true);
          int insertIndex = GetExtendIndex(insertAt, i, extendRhinoMenuItemStr);

          if (rhinoMenu == null || rhinoMenu.Insert(item, insertIndex) == null)
            return;
        }
        ItemViewModel.IsModified = true;
        
        // Out-of-range indexes append at the end instead of throwing.
        if (i < 0 || i >= ItemViewModel.MenuItems.Count)
          ItemViewModel.MenuItems.Add(item);
        else
          ItemViewModel.MenuItems.Insert(i, item);
        ItemViewModel.IsModified = true;

        RecalcLayout();
      }

      /// <summary>
      /// Each new entry gets a fresh IdMenuItem and belongs to this level's file and menu.
      /// </summary>
      MenuCreation NewMenuCreationItem()
      {
        return new MenuCreation
        {
          CustomMenuType = 6,
          IdFile = ItemViewModel.FileId,
          IdMenu = ItemViewModel.Creation.IdMenu,
          Enabled = true,
          IsSeporator = false,
          Checked = false,
          IdMenuItem = Guid.NewGuid(),
        };
      }
      /// <summary>
      /// The new view model item has this level as its parent.
      /// </summary>
      EditMenuItem NewEditMenuItem(MenuCreation creation)
      {
        return new EditMenuItem(ItemViewModel, ItemViewModel.Owner, ItemViewModel.FileId, creation, true);
      }

      /// <summary>
      /// Falls back to the untranslated path when there is no dictionary, no entry, or an empty
      /// entry; TryGetValue sets the out value to null on a miss, which the empty check below
      /// catches.
      /// </summary>
      private string GetLocalizedString(Dictionary<string, string> dictionary, string path)
      {
        string translatedPath = path;
        dictionary?.TryGetValue(path, out translatedPath);
        if (!string.IsNullOrEmpty(translatedPath))
          return translatedPath;

        return path;
      }

      /// <summary>
      /// True only on Windows and only for items whose runtime id lies in the native first-to-last
      /// range; such items are skipped when anchor paths are built.
      /// </summary>
      private bool IgnoreSystemItem(EditMenuItem item)
      {
        if (item == null)
          return false;

        if (HostUtils.RunningOnWindows)
        {
          if (_ID_FILE_MRU_FIRST < 1)
          {
            // Fetched once; if the native call leaves the first id below 1, it is asked again on
            // every later call.
            global::UnsafeNativeMethods.RHC_Get_ID_FILE_MRU_FIRST_LAST(ref _ID_FILE_MRU_FIRST, ref _ID_FILE_MRU_LAST);
          }

          if (_ID_FILE_MRU_FIRST > 0 && item.Creation.RuntimeMenuItemID >= _ID_FILE_MRU_FIRST && item.Creation.RuntimeMenuItemID <= _ID_FILE_MRU_LAST)
          {
            return true;
          }
        }

        return false;
      }

      /// <summary>
      /// Constructs the "Extend Rhino Menu" string for the item that was entered via the custom menu editor for the custom menu.
      /// </summary>
      private string BuildExtendRhinoMenuString(ItemPanel insertAt)
      {
        if (insertAt == null || !ItemViewModel.IsExtendedRhinoItem)
          return null;

        // For language id 1033 no dictionary is used, so the path stays as written.
        System.Collections.Generic.Dictionary<string, string> dictionary = (AppearanceSettings.LanguageIdentifier == 1033)
          ? null
          : MenuCreation.LocaleToEnglistMenuDictionary;

        // Starts at the row just above the insert point, because the anchor path names the item
        // that the new entry follows.
        var parent = insertAt.ItemViewModel.Parent;
        int insIndex = parent.IndexOf(insertAt.ItemViewModel);
        insIndex--;
        var prevItem = parent.GetAt(insIndex);
        // skip to items not in the ui until we find something
        while (prevItem?.IsFromRuiFile == true || IgnoreSystemItem(prevItem))
        {
          insIndex--;
          prevItem = parent.GetAt(insIndex);
        }
        EditMenuItem prevNotSeporatorItem = null;
        // The path built below has the form path::item; for example "File" with a previous item
        // "Open" gives "File::Open".
        var path = insertAt?.ItemViewModel.PathString;
        bool isLocalized = false;
        string itemName;
        // When the previous visible item is a separator, the anchor becomes the last real item at
        // or above it.
        if (prevItem != null && prevItem.IsSeparator)
        {
          // set the previous item to the item prior to the separator
          if (prevItem?.Parent != null)
          {
            // Scans upward from the separator, skipping separators and both kinds of placeholder
            // rows.
            for (int sep = prevItem.Parent.IndexOf(prevItem); sep >= 0; sep--)
            {
              var item = prevItem.Parent.GetAt(sep);
              if (item != null && !item.IsSeparator && !item.IsFakeClickHereToAddItem && !item.IsClickHereToAddItem)
              {
                prevNotSeporatorItem = item;
                break;
              }
            }
          }
        }
        if (prevItem != null && prevItem.IsSeparator && prevNotSeporatorItem == null)
        {
          // skip separators at front of list
          prevItem = null;
        }
        if (prevItem == null)
        {
          // Insert at top of menu
          path = GetLocalizedString(dictionary, path);
          // With nothing above, the marker "$top_item$" anchors the entry to the start of the
          // menu.
          itemName = "$top_item$";
        }
        else
        {
          if (prevItem.Creation == null)
          {
            path = GetLocalizedString(dictionary, path);
            // A previous item without creation data yields an empty name, which makes the method
            // return null below and stops the insert.
            itemName = "";
          }
          else
          {
            isLocalized = true;
            // insert after prev item
            if (prevItem.IsSeparator && prevNotSeporatorItem != null && !string.IsNullOrEmpty(prevNotSeporatorItem.Creation.MenuString))
            {
              // For example "Open::$separator_item$" anchors the entry just after the separator
              // that follows "Open".
              itemName = prevNotSeporatorItem.Creation.MenuString + "::$separator_item$";
            }
            else
            {
              itemName = prevItem.Creation.MenuString;
            }
          }
        }
        if (string.IsNullOrEmpty(itemName))
          return null;
        if (string.IsNullOrEmpty(path))
        {
          path = itemName;
        }
        else
        {
          path += "::" + itemName;
        }
        if (isLocalized)
        {
          // When the anchor came from a previous item, the whole combined path is translated as
          // one key; in the other cases only the menu path was translated.
          path = GetLocalizedString(dictionary, path);
        }
        return path;
      }

      /// <summary>
      /// Lets the user pick a macro, creates an item for it at the insert row and selects it;
      /// exceptions are reported instead of passed to the menu command that called this.
      /// </summary>
      public void CreateNewItemAt(ItemPanel insertAt)
      {
        try
        {
          MacroController[] macros;
          if (MacroBrowser.Show(ParentWindow, ItemViewModel.Owner.File.FileId, Guid.Empty, true, false, out macros) != Rhino.Commands.Result.Success)
            return;

          // Only the first chosen macro is used.
          var macro = macros[0];

          var menuItemCreation = NewMenuCreationItem();
          menuItemCreation.MenuString = macro.MenuText;

          if (string.IsNullOrWhiteSpace(menuItemCreation.MenuString))
            menuItemCreation.MenuString = Localization.LocalizeString("Menu Item", this, 2673);

          var item = NewEditMenuItem(menuItemCreation);
          item.Text = menuItemCreation.MenuString;
          item.FileId = macro.FileId;
          item.MacroId = macro.Id;
          InsertPanelAt(insertAt, item);
          var panel = FromEditMenuitem(item);

          Decorations.SelectItem(panel);
        }
        catch (Exception ex)
        {
          HostUtils.ExceptionReport(ex);
        }
      }

      public void InsertNewSubMenuAt(ItemPanel insertAt)
      {
        try
        {
          // The sub menu's IdMenu and IdMenuItem are both set to the parent entry's IdMenuItem,
          // which ties the menu to the item that opens it.
          var menuItemCreation = NewMenuCreationItem();
          menuItemCreation.SubMenu = NewMenuCreationItem();
          menuItemCreation.SubMenu.IdMenu = menuItemCreation.SubMenu.IdMenuItem = menuItemCreation.IdMenuItem;
          menuItemCreation.SubMenu.MenuString = menuItemCreation.MenuString = Localization.LocalizeString("Sub Menu", this, 2674);

          var item = NewEditMenuItem(menuItemCreation);
          InsertPanelAt(insertAt, item);
          var panel = FromEditMenuitem(item);
          Decorations.SelectItem(panel);
          // Updating the layout first gives the new row a real size, because EditItemText shows
          // the rename box only for rows with positive bounds.
          panel.UpdateLayout();
          EditItemText(panel);
        }
        catch (Exception ex)
        {
          HostUtils.ExceptionReport(ex);
        }
      }

      public void InsertNewSeparatorAt(ItemPanel insertAt)
      {
        try
        {
          var menuItemCreation = NewMenuCreationItem();
          menuItemCreation.IsSeporator = true;

          var item = NewEditMenuItem(menuItemCreation);
          InsertPanelAt(insertAt, item);
          // Selection is cleared because separator rows have no arrow and no text to rename.
          Decorations.SelectItem(null);
        }
        catch (Exception ex)
        {
          HostUtils.ExceptionReport(ex);
        }
      }

      /// <summary>
      /// Removes the row's entry from the model that owns it: a file menu for file levels,
      /// otherwise the top extend menu. Nothing changes when the entry cannot be found.
      /// </summary>
      public void DeleteItem(ItemPanel item)
      {
        MenuController menu = null;
        if (ItemViewModel.IsFromRuiFile)
          menu = ItemViewModel.Owner.File.GetMenu(item.ItemViewModel.Creation.IdMenu);
        else
          menu = ItemViewModel.Owner.File.ExtendMenus.ExtendRhinoMenusTopMenu(false);

        if (menu != null)
        {
          // Sub menu entries can have an empty IdMenuItem, in which case they are found by their
          // IdMenu instead.
          var itemToRemove = item.ItemViewModel.Creation.IdMenuItem.IsEmpty()
            ? item.ItemViewModel.Creation.IdMenu
            : item.ItemViewModel.Creation.IdMenuItem;

          var menuitem = menu.MenuItems.GetItem(itemToRemove);
          // A sub menu that is not a direct child is found through its own menu and removed from
          // that menu's parent.
          if (menuitem == null && item.ItemViewModel.SubMenu != null)
          {
            var submenu = menu.GetMenu(item.ItemViewModel.Creation.IdMenu);
            if (submenu != null && submenu.ParentMenu != null)
            {
              menuitem = submenu.ParentMenu.MenuItems.GetItem(submenu.Id);
              if (menuitem != null)
                menu = submenu.ParentMenu;
            }
          }
          if (menuitem != null)
          {
            item.ItemViewModel.Creation.IsDeleted = true;
            
            // Closes any pop-ups opened from this level before the entry disappears.
            item.LayoutControl?.RemoveWithSameParent(ItemViewModel);
            menuitem.Controller.ParentCollection.Modified = true;
            menu.MenuItems.DeleteItem(itemToRemove, menuitem.SourceMenuObject != null);

            // The view model list is checked first because the item might not be in it.
            if (ItemViewModel.MenuItems.Contains(item.ItemViewModel))
              ItemViewModel.MenuItems.Remove(item.ItemViewModel);
            ItemViewModel.IsModified = true;
            menuitem?.RemoveFromRhinoMenu();

            RecalcLayout();
          }
        }
      }

      public void ItemProperties(ItemPanel item)
      {
        
      }

      /// <summary>
      /// Opens the properties dialog only for plain items from an editable file, not for sub menus
      /// or separators.
      /// </summary>
      public void PlugInProperties(ItemPanel item)
      {
        var menu = item?.ItemViewModel;
        if (menu?.IsFromEditRuiFile == true && menu.SubMenu == null && !menu.IsSeparator)
        {
          MenuItemPlugInProperties.Show(ParentWindow, ref menu);
        }
      }

      /// <summary>
      /// Keeps the overlay the full size of the client area so it catches mouse events over every
      /// row.
      /// </summary>
      protected override void OnSizeChanged(EventArgs e)
      {
        base.OnSizeChanged(e);
        if (Width > 0)
        {
          Decorations.Width = ClientSize.Width;
          Decorations.Height = ClientSize.Height;
        }
      }
    }

    /// <summary>
    /// Transparent overlay with two separate states, the clicked selection and the hovered row,
    /// each with its own row, drop-down arrow rectangle and flag for the pointer being over that
    /// arrow.
    /// </summary>
    class MouseDecorationsDrawable : Drawable
    {
      public MouseDecorationsDrawable(MenuContent controller)
      {
        Controller = controller;
      }

      MenuContent Controller { get; }


      /// <summary>
      /// Maps the row's bounds through screen coordinates into this overlay's coordinates and
      /// shifts them one pixel right; null gives an empty rectangle.
      /// </summary>
      public RectangleF GetItemRectangle(ItemPanel panel)
      {
        if (panel == null) return RectangleF.Empty;

        var rect = RectangleFromScreen(panel.RectangleToScreen(RectangleF.FromSides(0, 0, panel.Width, panel.Height)));
        rect.Offset(1,0);
        return rect;
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        // The selection is outlined in the hot-border colour and hover in the pressed colour; an
        // arrow square is filled with the pressed colour only while the pointer is over it.
        var backgroundColor = AppearanceSettings.GetPaintColor(PaintColor.PressedEnd).ToEto();
        if (_selectedItem != null)
        {
          var color = AppearanceSettings.GetPaintColor(PaintColor.HotBorder).ToEto();
          DrawDropDownArrow(e.Graphics, _menuRect, _menuHot ? backgroundColor : Parent.BackgroundColor, color);
          e.Graphics.DrawRectangle(color, GetItemRectangle(_selectedItem));
        }

        // Hover is painted after the selection, so when both are on the same row the hover colours
        // end up on top.
        if (_trackingItem != null)
        {
          DrawDropDownArrow(e.Graphics, _trackingMenuRect, _trackingMenuHot ? backgroundColor : Parent.BackgroundColor, backgroundColor);
          e.Graphics.DrawRectangle(backgroundColor, GetItemRectangle(_trackingItem));
        }
      }

      /// <summary>
      /// Turns the rectangle into a square at its right end, for example x 0 to 120 with height 20
      /// becomes 100 to 120, then draws the arrow and a dividing line on the left edge.
      /// </summary>
      void DrawDropDownArrow(Graphics g, RectangleF menuRect, Color fillColor, Color lineColor)
      {
        if (!menuRect.IsEmpty)
        {
          menuRect.Left = menuRect.Right - menuRect.Height;
          g.FillRectangle(fillColor, menuRect);
          using (var path = GetMenuArrow(menuRect))
          {
            var menuColor = TabPanelColors.TextColor(true);
            g.FillPath(menuColor, path);
            g.DrawPath(menuColor, path);
          }

          g.DrawLine(lineColor, menuRect.TopLeft, menuRect.BottomLeft);
        }
      }

      /// <summary>
      /// Builds a downward triangle a quarter of the square's height wide, offset (height - width)
      /// / 2 from the left and top; at height 20 the width is 5 and the corners are (7.5, 7.5),
      /// (12.5, 7.5) and (10, 12.5) from the top-left.
      /// </summary>
      GraphicsPath GetMenuArrow(RectangleF menuRect)
      {
        if (menuRect.IsEmpty)
          return null;

        var path = new GraphicsPath();

        float arrowWidth = menuRect.Height;

        float r = arrowWidth * 0.25f;

        float xarrowoffset = (arrowWidth - r) * 0.5f;
        float xarrow = menuRect.Left + xarrowoffset;
        float yarrow = menuRect.Top + xarrowoffset;

        path.AddLines(new[]
        {
          new PointF(xarrow, yarrow),
          new PointF(xarrow + r, yarrow),
          new PointF(xarrow + r * 0.5f, yarrow + r),
        });
        path.CloseFigure();
        return path;
      }

      /// <summary>
      /// Clears the selection and hover so a reloaded overlay does not draw outlines for rows that
      /// may no longer exist.
      /// </summary>
      protected override void OnUnLoad(EventArgs e)
      {
        base.OnUnLoad(e);
        _trackingItem = _selectedItem = null;
        _menuHot = false;
        _menuRect = RectangleF.Empty;
      }

      ItemPanel _trackingItem;
      ItemPanel _selectedItem;
      /// <summary>
      /// Row selected by the previous mouse press; clicking the same row again turns the click into
      /// a rename.
      /// </summary>
      ItemPanel _previousSelection;

      bool _menuHot;
      bool _trackingMenuHot;
      RectangleF _menuRect = RectangleF.Empty;
      RectangleF _trackingMenuRect = RectangleF.Empty;
      
      /// <summary>
      /// Repaints only when the hovered row or one of the arrow hot flags changes, not on every
      /// mouse move.
      /// </summary>
      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        var current = ItemFromPoint(e.Location);

        var old = _menuHot;
        _menuHot = !_menuRect.IsEmpty && _menuRect.Contains(e.Location);
        bool needsInvalidate = old != _menuHot;

        if (current != _trackingItem)
        {
          _trackingItem = current;
          _trackingMenuRect = GetItemRectangle(current);
          // Only rows that draw a drop-down arrow keep an arrow rectangle; all other rows get an
          // empty one, so their hot flag stays false.
          if (_trackingItem?.ShouldDrawDropDownArrow == true)
          {
            _trackingMenuRect.Left = _trackingMenuRect.Right - _trackingMenuRect.Height;
          }
          else
          {
            _trackingMenuRect = RectangleF.Empty;
          }
          needsInvalidate = true;
        }

        old = _trackingMenuHot;
        _trackingMenuHot = _trackingMenuRect.Contains(e.Location);
        if (needsInvalidate || old != _trackingMenuHot)
          Invalidate();
      }

      protected override void OnMouseLeave(MouseEventArgs e)
      {
        base.OnMouseLeave(e);
        bool changed = _trackingItem != null;
        _trackingItem = null;
        if (changed)
          Invalidate();
      }

      /// <summary>
      /// The hot test uses the given location, or the current mouse position when none is given.
      /// </summary>
      public void SelectItem(ItemPanel panel, PointF? location = null)
      {
        _selectedItem = panel;
        _menuRect = GetItemRectangle(_selectedItem);
        if (_menuRect.IsEmpty)
        {
          _menuHot = false;
        }
        else if (_selectedItem?.ShouldDrawDropDownArrow == true)
        {
          _menuRect.Left = _menuRect.Right - _menuRect.Height;
          _menuHot = _menuRect.Contains(location ?? PointFromScreen(Mouse.Position));
        }
        else
        {
          _menuRect = RectangleF.Empty;
          _menuHot = false;
        }

        Invalidate();
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        // Selection happens first so that _menuHot reflects the press point before the branches
        // below use it.
        SelectItem(ItemFromPoint(e.Location), e.Location);
        if (_previousSelection != _selectedItem)
        {
          // Moving to a different row commits any rename in progress.
          Controller.EditItemText(null);
        }

        // The row is told whether it was already selected, which is what starts a rename on a
        // second click.
        _selectedItem?.Clicked(_previousSelection == _selectedItem);
        _previousSelection = _selectedItem;
        if (_menuHot)
        {
          _selectedItem?.DropDownButtonClicked();
        }
        else
        {
          // A press on the arrow opens the row menu; elsewhere only the alternate (right) button
          // opens it.
          if (e.Buttons == MouseButtons.Alternate)
          {
            _selectedItem?.ContextMenu?.Show();
          }
        }
      }

      /// <summary>
      /// Compares in screen coordinates because the rows live in another control; fake placeholder
      /// rows give null, so they can never be selected.
      /// </summary>
      ItemPanel ItemFromPoint(PointF point)
      {
        var screenPoint = PointToScreen(point);
        foreach (var item in Controller.Items)
        {
          var itemrect = item.RectangleToScreen(RectangleF.FromSides(0, 0, item.Width, item.Height));
          if (itemrect.Contains(screenPoint))
            return item.ItemViewModel.IsFakeClickHereToAddItem ? null : item;
        }
        return null;
      }
    }

    /// <summary>
    /// One menu row: a 20-pixel image cell followed by either a separator line or the caption.
    /// </summary>
    class ItemPanel : Panel
    {
      ContextMenu _clickToAddMenu;
      MenuPopUpControl _submenuControl;

      public ItemPanel(EditMenuItem item, Eto.Drawing.Padding parentPadding)
      {
        MenuImageSize = new Size(16, 16);

        ItemViewModel = item;
        ParentPadding = parentPadding;
        Padding = 0;
        DataContext = item;
        Image = new ImageItem(item);

        var tableRow = new TableRow(Image);

        if (item.IsSeparator)
          tableRow.Cells.Add(new TableCell(new Separator(), true));
        else
          tableRow.Cells.Add(new TableCell(new ItemText(item), true));

        Content = new TableLayout { Padding = 0, Spacing = Size.Empty, Rows = { tableRow } };
        CreateContextMenu();
      }

      public ImageItem Image { get; }
      public EditMenuItem ItemViewModel { get; }
      Eto.Drawing.Padding ParentPadding { get; }
      /// <summary>
      /// Only plain items, not placeholders, separators or sub menus, get the drop-down arrow.
      /// </summary>
      public bool ShouldDrawDropDownArrow => !ItemViewModel.IsClickHereToAddItem && !ItemViewModel.IsSeparator && ItemViewModel.SubMenu == null;

      Size MenuImageSize { get; }

      /// <summary>
      /// Built at most once; fake placeholder rows never get a context menu.
      /// </summary>
      void CreateContextMenu()
      {
        if (ContextMenu == null && !ItemViewModel.IsFakeClickHereToAddItem)
        {
          var deleteButton = new ButtonMenuItem
          {
            Text = Localization.LocalizeString("Delete Item", this, 2678),
            Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, MenuImageSize),
          };
          deleteButton.Command = new Command(DeleteClicked);
          // Items that belong to Rhino itself cannot be deleted from here.
          deleteButton.Enabled = !ItemViewModel.IsRhinoItem;

          var plugInProps = new ButtonMenuItem
          {
            Text = Localization.LocalizeString("Plug-in Properties...", this, 2680),
            Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PlugInPng, MenuImageSize),
          };
          plugInProps.Command = new Command(PlugInPropertiesClicked);

          var propetiesButton = new ButtonMenuItem
          {
            Text = Localization.LocalizeString("Item Properties...", this, 2679),
            Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.MenuPropertiesPng, MenuImageSize),
          };
          propetiesButton.Command = new Command(ItemPropertiesClicked);

          ContextMenu = new ContextMenu
          {
            Items =
              {
                new ButtonMenuItem
                {
                  Text = Localization.LocalizeString("Insert Menu Item", this, 2675),
                  Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.AddSvg, MenuImageSize),
                  Command = new Command(CreateNewMenuItemClicked),
                },
                new ButtonMenuItem
                {
                  Text = Localization.LocalizeString("Insert Separator", this, 2676),
                  Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.MenuSeparatorPng, MenuImageSize),
                  Command = new Command(CreateNewSeporatorClicked),
                },
                new ButtonMenuItem
                {
                  Text = Localization.LocalizeString("Insert Sub Menu", this, 2677),
                  Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.MenuAddSubPng, MenuImageSize),
                  Command = new Command(CreateNewSubMenuClicked),
                },
                new SeparatorMenuItem(),
                deleteButton,
                new SeparatorMenuItem(),
                plugInProps,
              }
          };
          ContextMenu.DataContext = DataContext;
          // Enabled states are recomputed every time the menu opens, because the item can change
          // after the menu was built.
          ContextMenu.Opening += (s, e) =>
          {
            deleteButton.Enabled = !ItemViewModel.IsRhinoItem;
            propetiesButton.Enabled = deleteButton.Enabled = !ItemViewModel.IsRhinoItem;
            // Plug-in properties follow the delete rule and also need a plain item that is neither
            // a sub menu nor a separator.
            plugInProps.Enabled = deleteButton.Enabled && ItemViewModel.SubMenu == null && !ItemViewModel.IsSeparator;
          };
        }
      }
      
      public void DropDownButtonClicked()
      {
        CreateContextMenu();
        // Opens the row menu at the row's top-right corner, next to the arrow.
        ContextMenu?.Show(this, new PointF(Width, 0));
      }

      private void DeleteClicked(object s, EventArgs e)
      {
        // The owning MenuContent is found up the parent chain; if the row is detached, the command
        // does nothing.
        Owner?.DeleteItem(this);
      }

      private void PlugInPropertiesClicked(object s, EventArgs e)
      {
        Owner?.PlugInProperties(this);
      }

      private void ItemPropertiesClicked(object s, EventArgs e)
      {
        Owner?.ItemProperties(this);
      }

      private void CreateNewMenuItemClicked(object s, EventArgs e)
      {
        Owner?.CreateNewItemAt(this);
      }

      private void CreateNewSeporatorClicked(object s, EventArgs e)
      {
        Owner?.InsertNewSeparatorAt(this);
      }

      private void CreateNewSubMenuClicked(object s, EventArgs e)
      {
        Owner?.InsertNewSubMenuAt(this);
      }

      /// <summary>
      /// Placeholder rows open an add menu, built lazily and reused, but fake placeholders never
      /// show it. Other rows close or open sub menu pop-ups, and a second click on an editable row
      /// starts a rename.
      /// </summary>
      public void Clicked(bool wasAlreadySelected)
      {
        if (ItemViewModel.IsClickHereToAddItem)
        {
          if (_clickToAddMenu == null)
          {
            _clickToAddMenu = new ContextMenu
            {
              Items =
                {
                  new ButtonMenuItem
                  {
                    Text = Localization.LocalizeString("Menu item", this, 2681),
                    Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.AddMenuPng, MenuImageSize),
                    Command = new Command(CreateNewMenuItemClicked),
                  },
                  new ButtonMenuItem
                  {
                    Text = Localization.LocalizeString("Separator", this, 2682),
                    Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.MenuSeparatorPng, MenuImageSize),
                    Command = new Command(CreateNewSeporatorClicked),
                  },
                  new ButtonMenuItem
                  {
                    Text = Localization.LocalizeString("Sub menu", this, 2683),
                    Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.MenuAddSubPng, MenuImageSize),
                    Command = new Command(CreateNewSubMenuClicked),
                  },
                }
            };
          }
          if (!ItemViewModel.IsFakeClickHereToAddItem)
            _clickToAddMenu.Show(this);
        }
        else
        {
          if (ItemViewModel.SubMenu == null)
          {
            // A plain item closes the pop-ups that belong to this row's parent level.
            LayoutControl?.RemoveWithSameParent(ItemViewModel.Parent);
          }
          else
          {
            // The pop-up anchor is the row rectangle widened by the parent table's padding on both
            // sides, in screen coordinates.
            LayoutControl?.ShowSubMenu(SubMenuControl, RectangleToScreen(RectangleF.FromSides(-ParentPadding.Left, 0, Width + ParentPadding.Right, Height)));
          }

          if (wasAlreadySelected && ItemViewModel.IsTextEditable)
          {
            Owner.EditItemText(this);
          }
        }
      }

      /// <summary>
      /// The sub menu pop-up is created on first use and reused; it is non-root, so it has a top
      /// border.
      /// </summary>
      MenuPopUpControl SubMenuControl => _submenuControl ?? (_submenuControl = new MenuPopUpControl(false, ItemViewModel.SubMenu));

      /// <summary>
      /// Nearest ancestor of the layout type, or null when the row is not hosted in one.
      /// </summary>
      internal LayoutMenuControl LayoutControl
      {
        get
        {
          Container container = Parent;
          while (container != null)
          {
            if (container is LayoutMenuControl layout)
              return layout;
            container = container.Parent;
          }
          return null;
        }
          
      }
      /// <summary>
      /// Nearest MenuContent ancestor; the context menu commands depend on it.
      /// </summary>
      MenuPopUpControl.MenuContent Owner
      {
        get
        {
          Container container = Parent;
          while (container != null)
          {
            if (container is MenuPopUpControl.MenuContent localOwner)
              return localOwner;
            container = container.Parent;
          }
          return null;
        }
      }


    }
    /// <summary>
    /// Horizontal one-pixel line with one pixel of padding above and below; its colour is bound to
    /// SeparatorColor of the inherited data context.
    /// </summary>
    class Separator : Panel
    {
      public Separator()
      {
        Padding = new Eto.Drawing.Padding(0, 1);
        Content = new LineControl { Orientation = Orientation.Horizontal, Height = 1};
        Content.BindDataContext(c => c.BackgroundColor, (EditMenuItem m) => m.SeparatorColor);
      }
    }
    /// <summary>
    /// The fixed width of 20 matches the 20-pixel offset EditItemText uses to place the rename box
    /// past the image.
    /// </summary>
    class ImageItem : ImageView
    {
      public ImageItem(EditMenuItem item)
      {
        BackgroundColor = TabPanelColors.FrameBackgroundColor;
        Width = 20;
        this.BindDataContext(c => c.Image, (EditMenuItem m) => m.Image);
      }
    }

    /// <summary>
    /// The caption text and its colour are bound to the item; sub menu items add a right-aligned
    /// "&gt;" marker in a stretching cell.
    /// </summary>
    class ItemText : Panel
    {
      public ItemText(EditMenuItem item)
      {
        var text = new StaticAlignedLabel();
        text.BindDataContext(c => c.Text, (EditMenuItem m) => m.Text);
        text.BindDataContext(c => c.TextColor, (EditMenuItem m) => m.TextColor);
        StaticAlignedLabel dropDownMarker = null;
        if (item.SubMenu != null)
        {
          dropDownMarker = new StaticAlignedLabel
          {
            TextAlignment = TextAlignment.Right,
            VerticalAlignment = Eto.Forms.VerticalAlignment.Stretch,
            Text = ">",
          };
        }
        var tableRow = new TableRow(text, dropDownMarker == null ? null : new TableCell(dropDownMarker, true));

        Content = new TableLayout { Padding = new Eto.Drawing.Padding(4, 2), Spacing = Size.Empty, Rows = { tableRow } };
      }
    }
  }
}
