/*
 * Shows one top-level entry of the menu editor's bar and lets the user rename, insert or delete it
 * in place, with state kept on an EditMenuItem bound as DataContext. A label shows the text; a
 * hidden borderless text box takes its place while renaming, which starts on a double click or a
 * second primary click on the selected item and ends through CommitEditText on Enter, Escape or
 * loss of focus. On the "click here to add" entry, committed text becomes a new menu inserted
 * before it, while editable real entries get an Insert/Delete context menu. While the model's
 * IsEditing is true, the control frames itself, reports its horizontal span to the owner as a gap
 * and shows the submenu pop-up at its left edge.
 */
using System;
using System.Linq;
using Eto.Forms;
using Rhino.Resources;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
  class MenuBarItemControl : Eto.Forms.Panel
  {
    public MenuBarItemControl(LayoutMenuControl layoutMenuControl, EditMenuItem item)
    {
      RhinoLayout.DisablePanelColorStyling(this);
      LayoutControl = layoutMenuControl;
      Text = new StaticAlignedLabel { VerticalAlignment = Eto.Forms.VerticalAlignment.Center, TextAlignment = Eto.Forms.TextAlignment.Left };
      Text.BindDataContext(c => c.Text, (EditMenuItem m) => m.Text);
      Text.BindDataContext(c => c.TextColor, (EditMenuItem m) => m.TextColor);
      // One-way binding lets the model drive the private IsEditing setter below, so padding, gap
      // and pop-up follow the model; the control never writes the value back.
      this.BindDataContext(c => c.IsEditing, (EditMenuItem m) => m.IsEditing, Eto.Forms.DualBindingMode.OneWay);
      RhinoLayout.DisablePanelColorStyling(Text, RhinoLayout.DisablePanelColorStylingProperty.All);
      // Called while EditTextBox is still null, so the reuse guard in CreateEditTextBox does not
      // return early; the flag is read from the item because ItemViewModel is not assigned yet.
      EditTextBox = CreateEditTextBox(item.IsClickHereToAddItem);
      ContentPanel = new Eto.Forms.Panel { Padding = new Eto.Drawing.Padding(5, 2) };
      // Label and text box share one row and only one of them is visible at a time.
      ContentPanel.Content = new Eto.Forms.TableLayout { Padding = 0, Spacing = Eto.Drawing.Size.Empty, Rows = { new Eto.Forms.TableRow(Text, EditTextBox) } };
      ContentPanel.BindDataContext(c => c.BackgroundColor, (EditMenuItem m) => m.BackgroundColor);
      ItemViewModel = item;
      // The outer panel's edge color shows only where its padding exposes it, which the IsEditing
      // setter uses to draw a 1-pixel frame on left, top and right.
      this.BackgroundColor = TabPanelColors.EdgeColor;
      Padding = Eto.Drawing.Padding.Empty;
      Content = ContentPanel;
      this.DataContext = item;

      // Only real, editable entries get Insert and Delete; the add placeholder has no context
      // menu.
      if (!item.IsClickHereToAddItem && item.IsEditable)
      {
        CreateContextMenu();
      }
    }

    /// <summary>
    /// Restores the label and applies the trimmed text unless aborted or empty; on the add
    /// placeholder the text creates a new menu, otherwise it replaces the item's text only when it
    /// differs by ordinal comparison.
    /// </summary>
    private void CommitEditText(bool abortEdit)
    {
      EditTextBox.Visible = false;
      string editText = EditTextBox.Text?.Trim();

      if (!abortEdit && !string.IsNullOrEmpty(editText))
      {
        if (IsClickHereToAdd)
        {
          InsertWithText(editText, false);
        }
        else if (!editText.Equals(ItemViewModel.Text, StringComparison.Ordinal))
        {
          ItemViewModel.Text = editText;
          ItemViewModel.IsModified = true;
        }
      }

      // EditText opens the box only when its text is empty, so clearing it here is what allows the
      // next edit; a repeated call finds null text and changes nothing but visibility.
      EditTextBox.Text = null;
      Text.Visible = true;
    }

    /// <summary>
    /// Builds an XML menu entry with one new Guid as both menu and item id, registers its
    /// controller in the owner's file next to this item's menu, and inserts it at this item's index
    /// so it lands just before it. The new item becomes selected and editText is forwarded to the
    /// relayout: true from the Insert command, false from committing placeholder text.
    /// </summary>
    private void InsertWithText(string menuText, bool editText)
    {
      var ownerModel = ItemViewModel.Owner;
      var newMenuId = Guid.NewGuid();
      MenuCreation menuCreation = new MenuCreation
      {
        CustomMenuType = (int)MenuCreation.CustomMenuTypeId.XmlMenu,
        IdFile = ownerModel.File.FileId,
        IdMenu = newMenuId,
        IdMenuItem = newMenuId,
        MenuString = menuText,
      };
      var newItem = new EditMenuItem(ItemViewModel.Parent, ownerModel, menuCreation.IdFile, menuCreation, true);
      ownerModel.File.Menus.NewMenuBarController(newItem, ItemViewModel.GetMenu());
      var index = ownerModel.EditMenuItems.IndexOf(ItemViewModel);
      ownerModel.EditMenuItems.Insert(index, newItem);
      ownerModel.SelectedItem = newItem;
      ItemViewModel.IsModified = true;

      LayoutControl.RecalculateLayout(ownerModel, editText);
    }

    private Eto.Forms.Panel ContentPanel { get; }

    public EditMenuItem ItemViewModel { get; }

    public LayoutMenuControl LayoutControl { get; }

    public bool IsClickHereToAdd => ItemViewModel?.IsClickHereToAddItem ?? false;

    StaticAlignedLabel Text { get; }
    Eto.Forms.TextBox EditTextBox { get; }

    /// <summary>
    /// Removes the menu from Rhino's menu bar and its collection, redraws the bar, then drops the
    /// item and moves selection to the entry that took its place.
    /// </summary>
    private void DeleteMenu()
    {
      var itemModel = ItemViewModel;

      var ownerModel = itemModel.Owner;
      MenuController menu = itemModel.GetMenu();

      menu?.RemoveFromRhinoMenu();
      menu?.ParentCollection.DeleteItem(menu.Id, menu.SourceMenu != null);

      global::UnsafeNativeMethods.RHC_DrawRhinoMenuBar();

      // Index is read before removal so it points at the following entry afterwards.
      var index = ownerModel.EditMenuItems.IndexOf(itemModel);

      itemModel.Creation.IsDeleted = true;
      if (ownerModel.EditMenuItems.Remove(itemModel))
      {
        // Deleting the last entry clamps to the new last one: with 5 entries, deleting index 4
        // leaves 4 and selects index 3; an emptied list gives -1 and FirstOrDefault yields null.
        if (index >= ownerModel.EditMenuItems.Count)
          index = ownerModel.EditMenuItems.Count - 1;

        if (index >= 0 && index < ownerModel.EditMenuItems.Count)
          ownerModel.SelectedItem = ownerModel.EditMenuItems[index];
        else
          ownerModel.SelectedItem = ownerModel.EditMenuItems.FirstOrDefault();

        itemModel.IsModified = true;
        LayoutControl.RecalculateLayout(ownerModel, false);
      }

    }

    /// <summary>
    /// Opens the text box only for editable items or the add placeholder, and only when no edit is
    /// in progress (empty box text).
    /// </summary>
    public void EditText()
    {
      if (ItemViewModel.IsEditable || IsClickHereToAdd)
      {
        if (string.IsNullOrEmpty(EditTextBox?.Text))
        {
          if (!IsClickHereToAdd)
          {
            // The placeholder starts empty so its "Type here" hint shows; real items start with
            // their current text.
            EditTextBox.Text = ItemViewModel.Text;
          }
          // Sizes the box to the laid-out content: width 50 gives 56, while an unmeasured width
          // below 10 falls back to 80 and gives 86.
          var width = ContentPanel.Content.Width;
          if (width < 10)
            width = 80;
          EditTextBox.Width = width + 6;

          Text.Visible = false;
          EditTextBox.Visible = true;
          EditTextBox.Focus();
        }
      }
    }

    private Eto.Forms.TextBox CreateEditTextBox(bool isClickHerToCreate)
    {
      if (EditTextBox != null)
        return EditTextBox;

      var editControl = new Eto.Forms.TextBox { ShowBorder = false, Visible = false, PlaceholderText = isClickHerToCreate ? Localization.LocalizeString("Type here", this) : null };

      // Losing focus keeps the typed text; Enter keeps it too, while Escape discards it.
      editControl.LostFocus += (s, e) => CommitEditText(false);
      editControl.KeyDown += (s, e) =>
      {
        switch (e.Key)
        {
        case Eto.Forms.Keys.Enter:
          CommitEditText(false);
          break;
        case Eto.Forms.Keys.Escape:
          CommitEditText(true);
          break;
        }
      };

      return editControl;
    }

    private void CreateContextMenu()
    {
      if (ContextMenu == null)
      {
        var contextMenu = new Eto.Forms.ContextMenu();
        contextMenu.Items.Add(new Eto.Forms.ButtonMenuItem
        {
          Text = Localization.LocalizeString("Insert", true),
          Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.AddTopMenuPng, new Eto.Drawing.Size(16, 16)),
          Command = new Eto.Forms.Command((s, e) => InsertWithText(Localization.LocalizeString("Inserted Menu", this), true))
        });

        contextMenu.Items.Add(new Eto.Forms.SeparatorMenuItem());

        contextMenu.Items.Add(new Eto.Forms.ButtonMenuItem
        {
          Text = Localization.LocalizeString("Delete", true),
          Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, new Eto.Drawing.Size(16, 16)),
          Command = new Eto.Forms.Command((s, e) => DeleteMenu())
        });

        ContextMenu = contextMenu;
      }
    }

    /// <summary>
    /// Turning editing on adds a 1-pixel frame and publishes the gap; turning it off removes the
    /// frame and commits any rename still open. The padding checks avoid reassigning an unchanged
    /// value.
    /// </summary>
    private bool IsEditing
    {
      get => ItemViewModel.IsEditing;
      set
      {
        if (value)
        {
          if (Padding.Left < 1)
            Padding = new Eto.Drawing.Padding(1, 1, 1, 0);
          SetGap();
        }
        else
        {
          if (Padding.Left > 0)
            Padding = Eto.Drawing.Padding.Empty;

          if (EditTextBox?.Visible ?? false)
            CommitEditText(false);
        }
      }
    }

    /// <summary>
    /// Created on first show and reused afterwards, always for the ItemViewModel it was built with.
    /// </summary>
    MenuPopUpControl _menuPopUpControl;

    void ShowPopUpMenu(bool show, float x)
    {
      if (show)
      {
        if (_menuPopUpControl == null)
        {
          _menuPopUpControl = new MenuPopUpControl(true, ItemViewModel);
        }

        LayoutControl.ShowMenuBarPopUp(_menuPopUpControl, x);
        _menuPopUpControl.Visible = true;
      }
      else
      {
        if (_menuPopUpControl != null)
        {
          _menuPopUpControl.Visible = false;
        }
      }
    }

    /// <summary>
    /// Reports this entry's span minus one pixel each side as the owner's gap, e.g. bounds 100..160
    /// give 101..159, and shows the pop-up at the left edge. It runs on load, on resize and when
    /// editing turns on, so the gap follows layout changes.
    /// </summary>
    private void SetGap()
    {
      if (ItemViewModel.IsEditing)
      {
        var bounds = Bounds;
        ItemViewModel?.Owner?.SetGap(bounds.Left + 1, bounds.Right - 1);
        ShowPopUpMenu(true, bounds.Left);
      }
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      SetGap();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      SetGap();
    }
    /// <summary>
    /// The add placeholder is excluded here; it starts editing through the second-click path in
    /// OnMouseDown.
    /// </summary>
    protected override void OnMouseDoubleClick(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      if (e.Buttons == Eto.Forms.MouseButtons.Primary && ItemViewModel.IsEditable && !IsClickHereToAdd)
      {
        EditText();
      }
    }

    /// <summary>
    /// Primary and alternate clicks both select the entry; only a primary click on the entry that
    /// was already selected starts renaming, so the first click selects and the second edits.
    /// </summary>
    protected override void OnMouseDown(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Buttons == Eto.Forms.MouseButtons.Primary || e.Buttons == Eto.Forms.MouseButtons.Alternate)
      {
        if (ItemViewModel?.Owner != null)
        {
          var oldSelection = ItemViewModel.Owner.SelectedItem;
          ItemViewModel.Owner.SelectedItem = ItemViewModel;

          if (ReferenceEquals(oldSelection, ItemViewModel) && e.Buttons == Eto.Forms.MouseButtons.Primary)
          {
            EditText();
          }
        }
      }
    }

  }
}
