/*
 * A grid that lists toolbar items with their icon, name, left and right scripts, linked toolbar
 * and an add button, plus the record that supplies each row's values. Rows come from the view
 * model's item binding. Clicking a header stores that column's ID as the model's sort key and
 * refreshes the items. The "+" button raises Add with a trimmed copy of the row's item. Dragging a
 * row with the primary button starts a copy drag toward the toolbar editor's FlexiContainer. It
 * puts a copy of the item into the shared UI state under a new undo record, and that record is
 * undone at drag end if the data is still set. ToolBarMacroCellItem reads display values from its
 * ToolbarItem and looks up the linked toolbar's name and icon in the global RUI cache, keeping
 * what it finds.
 */
using System;
using System.Linq;

using Eto.Drawing;

using Eto.Forms;

using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal
{
  internal class MacroListLayout : GridView
  {
    /// <summary>
    /// This is null whenever DataContext holds something other than a ToolBarExplorerViewModel.
    /// </summary>
    public ToolBarExplorerViewModel Model => DataContext as ToolBarExplorerViewModel;

    public MacroListLayout(ToolBarExplorerViewModel model)
    {
      DataContext = model;

      ShowHeader = true;
      AllowColumnReordering = false;
      AllowEmptySelection = true;
      AllowMultipleSelection = false;

      AllowDrop = false;
      Border = BorderType.Line;
      GridLines = GridLines.None;
      RowHeight = 20;
      // Always false, so no row can be deleted through the grid.
      CanDeleteItem = _ => false;

      Columns.Add(new GridColumn()
      {
        HeaderText = string.Empty,
        DataCell = new ImageViewCell(nameof(ToolBarMacroCellItem.Image)),
        Resizable = false,
        Editable = false,
        Expand = false,
      });

      Columns.Add(new GridColumn()
      {
        HeaderText = "Name",
        ID = nameof(ToolBarExplorerViewModel.ColumnHeader.Name).ToLower(),
        DataCell = new TextBoxCell(nameof(ToolBarMacroCellItem.Name)),
        Resizable = true,
        Editable = false,
        AutoSize = false,
        Expand = true,
        Sortable = true,
      });

      Columns.Add(new GridColumn()
      {
        HeaderText = Localization.LocalizeString("Left Script", 4516),
        ID = nameof(ToolBarExplorerViewModel.ColumnHeader.LeftScript).ToLower(),
        DataCell = new TextBoxCell(nameof(ToolBarMacroCellItem.Left))
        {
          TextAlignment = TextAlignment.Left,
          VerticalAlignment = VerticalAlignment.Top,
        },
        Resizable = true,
        Editable = false,
        AutoSize = false,
        Expand = true,
        Sortable = true,
      });

      Columns.Add(new GridColumn()
      {
        HeaderText = Localization.LocalizeString("Right Script", 4517),
        ID = nameof(ToolBarExplorerViewModel.ColumnHeader.RightScript).ToLower(),
        DataCell = new TextBoxCell(nameof(ToolBarMacroCellItem.Right))
        {
          TextAlignment = TextAlignment.Left,
          VerticalAlignment = VerticalAlignment.Top,
        },
        Resizable = true,
        Editable = false,
        AutoSize = false,
        Expand = true,
        Sortable = true,
      });

      Columns.Add(new GridColumn()
      {
        HeaderText = Localization.LocalizeString("Linked Toolbar", 4518),
        ID = nameof(ToolBarExplorerViewModel.ColumnHeader.LinkedToolbar).ToLower(),
        DataCell = new ImageTextCell(nameof(ToolBarMacroCellItem.LinkedImage), nameof(ToolBarMacroCellItem.Linked)),
        Resizable = false,
        Editable = false,
        AutoSize = true,
        Expand = false,
        Sortable = true,
      });

      // Each button carries its row item in DataContext through ConfigureCell, which is how
      // AddSelected learns which row was clicked. The button's Enabled follows the grid's Enabled.
      CustomCell cccell = new()
      {
        CreateCell = (CellEventArgs a) =>
        {
          var b = new Button();
          b.Width = 30;
          b.Text = "+";
          b.Click += AddSelected;
          return b;
        },
        ConfigureCell = (CellEventArgs a, Control c) =>
        {
          c.Enabled = Enabled;
          c.DataContext = a.Item;
        }
      };

      Columns.Add(new GridColumn()
      {
        HeaderText = Localization.LocalizeString("Add", 4519),
        DataCell = cccell,
        Resizable = false,
        Editable = false,
        AutoSize = true,
      });

      // This relies on DataContext having been set above; Model is read from it.
      this.BindDataContext(g => g.DataStore, Model.ItemsBinding);

      model.Parent.CurrentLanguageChanged += (_, __) =>
      {
        this.ReloadData(Enumerable.Range(0, DataStore.Count()));
      };
    }

    PointF? Down { get; set; }
    FlexiContainer DragTarget { get; set; }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Buttons != MouseButtons.Primary)
        return;
      if (e.Modifiers != Keys.None)
        return;

      Down = e.Location;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      Down = null;
      base.OnMouseUp(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (Down is not PointF dnpoint)
        return;

      if (dnpoint.Distance(e.Location) < 1.4f)
        return;
      // Without an open ToolBarEditor that contains a FlexiContainer, the press stays pending and
      // no drag starts.
      if (ParentWindow.FindChild<ToolBarEditor>() is not ToolBarEditor editor)
        return;
      if (editor.FindChild<FlexiContainer>() is not FlexiContainer flexi)
        return;
      if (SelectedItem is not ToolBarMacroCellItem src)
        return;

      // Cleared before the drag starts so further moves during this press do not start it again.
      Down = null;

      var state = Model.Parent.Instance.UIState;
      state.UndoSerialNumber = UIInstance.State.BeginUndoRecord();
      // The drag carries a copy made by ReturnCopy(true, false) rather than the listed item. The
      // copy takes the original's parent, and DraggingId is the copy's Id, not the source row's.
      state.DragData = src.Item.ReturnCopy(true, false);
      state.DragData.Parent = src.Item.Parent;
      state.DragDataParent = src.Item.Parent;
      state.DraggingId = state.DragData.Id;

      // The preview is rendered once, kept in the UI state and handed to DoDragDrop.
      var cachedimage = DragHandler.GetPreviewImage(flexi, state.DragData, false);
      state.DragPreview = cachedimage;

      DragTarget = flexi;

      var data = new DataObject
      {
        Text = state.DraggingId.ToString()
      };
      DoDragDrop(data, DragEffects.Copy, cachedimage, PointF.Empty);
    }

    protected override void OnDragEnd(DragEventArgs e)
    {
      base.OnDragEnd(e);

      // Unlike GroupToolbarGrid, the undo and clear run on the model's UI state whether or not a
      // target was recorded.
      var state = Model.Parent.Instance.UIState;
      if (state.DragData is not null)
      {
        UIInstance.State.PerformUndo();
        state.DragHandler.ClearDrag();
      }

      var flexi = DragTarget;
      // The target is copied to a local because DragTarget is nulled right after, before the
      // queued redraw runs.
      if (flexi is not null)
        Eto.Forms.Application.Instance.AsyncInvoke(() => flexi.Invalidate(true, true));

      DragTarget = null;
    }

    protected override void OnColumnHeaderClick(GridColumnEventArgs e)
    {
      var column = e.Column.ID;
      // The model is given the clicked column's ID before the items are refreshed, so the refresh
      // sees the new sort key.
      Model.SortByHeader = column;
      Model.Items.Refresh();
      base.OnColumnHeaderClick(e);
    }

    /// <summary>
    /// Raised by the "+" button with a copy of the row's item; subscribers never receive the listed
    /// item itself.
    /// </summary>
    public event EventHandler<ToolbarItem> Add;
    void AddSelected(object sender, EventArgs __)
    {
      var button = sender as Button;
      if (button is null)
        return;
      if (button.DataContext is not ToolBarMacroCellItem item)
        return;

      // Copied with the same ReturnCopy(true, false) arguments as a drag, then stripped by
      // ToolbarItemComparer.RemoveUncomparableProperties before it is raised.
      var copy = (ToolbarItem)item.Item.ReturnCopy(true, false);
      ToolbarItemComparer.RemoveUncomparableProperties(copy);
      Add?.Invoke(this, copy);
    }
  }

  internal record ToolBarMacroCellItem
  {
    readonly ToolbarItem _Item;
    public ToolbarItem Item { get => _Item; }

    private LocaleText _PrivateLinked;

    private Image _PrivateImage;

    /// <summary>
    /// Not cached: every read fetches a 16 px icon matching the current dark-mode setting.
    /// </summary>
    public Image Image => Item.Icon.GetIcon(16, Rhino.Runtime.HostUtils.RunningInDarkMode);

    public string Name { get => Item?.Name.GetText() ?? string.Empty; }

    public string Left { get => Item?.Left?.Script ?? string.Empty; }

    public string Right { get => Item?.Right?.Script ?? string.Empty; }

    public ToolBarMacroCellItem(ToolbarItem item)
    {
      _Item = item;
    }

    LocaleText PrivateLinked
    {
      get => _PrivateLinked;
      set => _PrivateLinked = value;
    }

    internal string Linked
    {
      get
      {
        if (Item is null) return string.Empty;
        // An empty link Id means the item links to no toolbar, so the column shows an empty
        // string.
        if (Item.Link.Id == Guid.Empty)
          return string.Empty;

        var sfid = Item.Link.SourceFileId;
        // An empty source file Id is resolved to RuiFile.DefaultRuiId, so links without a file
        // point into the default RUI file.
        if (sfid == Guid.Empty)
          sfid = RuiFile.DefaultRuiId;

        // The cache only looks up while the name is null or empty. A failed lookup leaves it
        // unset, so the next read tries again.
        if (PrivateLinked is null || PrivateLinked.IsEmpty())
        {
          if (RuiCache.GlobalInstance.TryGetRuiFile(sfid, out var file)
            && file.TryGet(Item.Link.Id, out NewToolBar node))
            PrivateLinked = node.Name;
        }

        return PrivateLinked is null ? string.Empty : PrivateLinked.GetText();
      }
    }

    internal Image LinkedImage
    {
      get
      {
        if (Item is null) return null;
        if (Item.Link.Id == Guid.Empty)
          return null;

        var sfid = Item.Link.SourceFileId;
        if (sfid == Guid.Empty)
          sfid = RuiFile.DefaultRuiId;

        // The icon is cached after the first success. A miss leaves it null, so each later read
        // repeats the cache lookup.
        if (PrivateImage is null && RuiCache.GlobalInstance.TryGetRuiFile(sfid, out var file))
        {
          // GetIconOrChildIcon is asked for 16 px in the current dark-mode setting, the same size
          // as the row's own icon.
          if (file.TryGet(Item.Link.Id, out NewToolBar node))
            PrivateImage = node.GetIconOrChildIcon(16, Rhino.Runtime.HostUtils.RunningInDarkMode);
        }

        return PrivateImage;
      }
    }

    Image PrivateImage
    {
      get => _PrivateImage;
      set => _PrivateImage = value;
    }
  }
}
