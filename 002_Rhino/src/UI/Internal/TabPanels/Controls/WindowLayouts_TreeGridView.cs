/*
 * A tree grid that lists window layouts and lets the user restore, rename, delete, update and
 * export them. It builds its rows once in the constructor: the default layout first, then the
 * other defaults, then a separator row, then user layouts sorted by name. Each layout row can have
 * child rows for its visible dock bars. The grid's selection is bound two-way to a
 * WindowLayoutsViewModel. The public actions, the context menu and the Delete key all act on that
 * selection. Rows are added and removed through WindowLayouts events, which are subscribed on load
 * and unsubscribed on unload. Renaming works through in-place editing, and
 * WindowLayoutTreeGridItem.Text checks each new name before it is accepted.
 */
using System;

using Eto.Drawing;
using Eto.Forms;
using System.Collections.Generic;
using System.Linq;

using Rhino.Resources;
using Rhino.UI.Internal;

using static Rhino.UI.Localization;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class WindowLayoutsTreeGridView : TreeGridView
  {
    static Rhino.Resources.ResourceCache<Eto.Drawing.Icon, Eto.Drawing.Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;
    public WindowLayoutsTreeGridView(RhinoDoc doc)
      : base()
    {
      Document = doc;

      // There is one column whose Editable flag is reset on every selection change, so only some
      // rows can be renamed in place.
      var col = new GridColumn
      {
        Editable = true,
        DataCell = new ImageTextCell
        {
          TextBinding = Binding.Property<WindowLayoutTreeGridItem, string>(m => m.Text),
          ImageBinding = Binding.Property<WindowLayoutTreeGridItem, Image>(m => m.Image)
        }
      };
      Columns.Add(col);
      ShowHeader = false;
      Border = BorderType.Line;
      AllowDrop = true;

      // Rows that have no layout (the separator, dock-bar children) and read-only layouts cannot
      // be edited. Rows without a layout also get no context menu.
      SelectedItemChanged += (s, e) =>
      {
        var item = SelectedItem as WindowLayoutTreeGridItem;
        var layout = item?.WindowLayout;
        col.Editable = layout != null && layout.IsReadOnly == false;
        ContextMenu = layout == null ? null : ItemContextMenu;
      };

      GridLines = GridLines.None;

      // The menu is rebuilt every time it opens, so its items and their enabled states match the
      // current selection.
      ItemContextMenu.Opening += (s, e) =>
      {
        SetContextMenuContent();
      };
    
      if (WindowLayouts.Default != null) 
      {
        ItemCollection.Add(new WindowLayoutTreeGridItem(this, WindowLayouts.Default));
      }

      foreach (var item in WindowLayouts.Defaults) 
      {
        if (item.Value != WindowLayouts.Default)
        {
          ItemCollection.Add(new WindowLayoutTreeGridItem(this, item.Value));
        }
      }

      // The separator placeholder row has Id Guid.Empty and is read-only, so it can be neither
      // renamed nor deleted.
      ItemCollection.Add(new WindowLayoutTreeGridItem());
      // Only this initial fill is sorted by name; layouts added later through OnWindowLayoutAdded
      // are appended at the end.
      foreach (var item in WindowLayouts.Items.OrderBy(i => i.Value.Name))
      {
        ItemCollection.Add(new WindowLayoutTreeGridItem(this, item.Value));
      }

      DataStore = ItemCollection;

      // The binding is set up before DataContext is assigned. Because it is two-way, picking a row
      // updates the view model, and setting the view model's SelectedItem selects the row.
      this.BindDataContext(
        c => c.SelectedItem,
        (WindowLayoutsViewModel m) => m.SelectedItem,
        DualBindingMode.TwoWay);

      DataContext = new WindowLayoutsViewModel();
    }

    public WindowLayoutsViewModel ViewModel => DataContext as WindowLayoutsViewModel;

    public TreeGridItemCollection ItemCollection { get; } = new TreeGridItemCollection();

    RhinoDoc Document { get; }

    ContextMenu ItemContextMenu { get; } = new ContextMenu();

    protected override void OnCellDoubleClick(GridCellMouseEventArgs e)
    {
      // Double-clicking a layout row restores that layout instead of running the default handling.
      // Other rows fall through to the base class.
      if (e.Item is WindowLayoutTreeGridItem item)
      {
        if (item.WindowLayout != null) 
        {
          Restore(item.WindowLayout);
          return;
        }
      }
      base.OnCellDoubleClick(e);
    }

    void SetContextMenuContent() 
    {
      ItemContextMenu.Items.Clear();

      var item = (SelectedItem as WindowLayoutTreeGridItem);
      // With no layout behind the selection, the menu is left empty after the Clear above.
      if (item?.WindowLayout != null)
      {
        var restore_item = new ButtonMenuItem()
        {
          Text = LocalizeString("Restore window layout", 3247),
          Image = Icons.TryGet(ResourceIds.Svg_namedItemRestoreHotSvg, TreeIconSize),
        };
        // The click handlers capture item and resolve item.WindowLayout when clicked, not when the
        // menu was built.
        restore_item.Click += (s, e) => { Restore(item.WindowLayout); };

        // One flag, from the layout's IsReadOnly, enables delete, update and export together;
        // restore is always enabled.
        var can_delete = !item.WindowLayout.IsReadOnly;
        var delete_item = new ButtonMenuItem()
        {
          Text = LocalizeString("Delete window layout", 3248),
          Image = Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, TreeIconSize),
          Enabled = can_delete,
        };
        // Delete goes through the view model's selected layout rather than the captured item, so
        // it shows the same confirmation as the Delete key.
        delete_item.Click += (s, e) => { DeleteSelectedWindowLayout(); };

        var update_item = new ButtonMenuItem()
        {
          Text = LocalizeString("Update window layout", 3249),
          Image = Icons.TryGet(ResourceIds.Svg_namedPositionsUpdateHotSvg, TreeIconSize),
          Enabled = can_delete,
        };
        update_item.Click += (s, e) => { UpdateWindowLayoutDefinition(item.WindowLayout); };

        var export_item = new ButtonMenuItem()
        {
          Text = LocalizeString("Export window layout", 3250),
          Image = Icons.TryGet(ResourceIds.FileExportSvg, TreeIconSize),
          Enabled = can_delete,
        };
        export_item.Click += (s, e) => { item.WindowLayout?.Export(); };

        ItemContextMenu.Items.Add(restore_item);
        ItemContextMenu.Items.Add(delete_item);
        ItemContextMenu.Items.Add(new SeparatorMenuItem());
        ItemContextMenu.Items.Add(update_item);
        ItemContextMenu.Items.Add(export_item);
      }
    }

    internal static Size TreeIconSize => new Size(20, 20);

    /// <summary>
    /// Create a new window layout.
    /// </summary>
    public void CreateWindowLayout()
    {
      var window_layout = WindowLayouts.Create(Document);
      // The new row is found in ItemCollection by Id. If Create returned null or no row matches,
      // nothing is selected or edited.
      var item = window_layout == null ? null : ItemCollection.FirstOrDefault(i => (i as WindowLayoutTreeGridItem)?.Id == window_layout.Id);
      if (item != null)
      {
        SelectedItem = item;
        var row = SelectedRow;
        // SelectedRow is negative when no row is selected. BeginEdit on column 0 starts an
        // in-place rename that commits through WindowLayoutTreeGridItem.Text.
        if (row >= 0)
        {
          BeginEdit(row, 0);
        }
      }
    }

    public void UpdateSelectedWindowLayoutDefinition()
    {
      UpdateWindowLayoutDefinition(this.ViewModel.SelectedWindowLayout);
    }

    public void UpdateWindowLayoutDefinition(WindowLayout windowLayout) 
    {
      if (windowLayout != null)
      {
        // No is the default button; the layout is overwritten with the current layout only on an
        // explicit Yes.
        if (MessageBox.Show(
          ParentWindow,
          LocalizeString("Update the selected window layout using the current layout?", this, 2056),
          LocalizeString("Update Window Layout", this, 2057),
          MessageBoxButtons.YesNo,
          MessageBoxType.Question,
          MessageBoxDefaultButton.No) == DialogResult.Yes)
        {
          windowLayout.WriteCurrentLayout(Document);
        }
      }
    }

    public void DeleteSelectedWindowLayout()
    {
      var windowLayout = this.ViewModel.SelectedWindowLayout;
      if (windowLayout != null) 
      {
        if (YesNoMessageBox.Show(
          ParentWindow,
          LocalizeString("Delete Window Layout", this, 2058),
          string.Format(LocalizeString("Delete window layout \"{0}\"?", this, 3251), windowLayout.Name),
          LocalizeString("Note: this action cannot be undone.", this, 3252),
          "DeleteWindowLayoutWarning") == DialogResult.Yes)
        {
          // Only the WindowLayouts collection is changed here. The row is removed by
          // OnWindowLayoutDeleted if ItemDeleted is raised.
          WindowLayouts.Delete(windowLayout.Id);
        }
      }
    }

    public void RestoreSelectedWindowLayout()
    {
      Restore(this.ViewModel.SelectedWindowLayout);
    }

    public void Restore(WindowLayout windowLayout)
    {
      if (windowLayout != null)
      {
        // When the control has no parent window, the control itself is used as the owner for the
        // restore.
        windowLayout.Restore(Document, ParentWindow ?? (Control)this, false);
      }
    }

    void OnWindowLayoutAdded(object sender, EventArgs e)
    {
      if (sender is WindowLayout layout)
      {
        // New rows are appended after the existing ones, not inserted in name order. ReloadData
        // refreshes the grid after the collection changes.
        var item = new WindowLayoutTreeGridItem(this, layout);
        ItemCollection.Add(item);

        ReloadData();
      }
    }

    void OnWindowLayoutDeleted(object sender, EventArgs e)
    {
      if (sender is WindowLayout layout)
      {
        // Rows are matched by layout Id. A layout with no row here is ignored.
        var item = ItemCollection.FirstOrDefault(item => (item as WindowLayoutTreeGridItem)?.Id == layout.Id);
        if (item != null)
        { 
          ItemCollection.Remove(item);

          ReloadData();
        }
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);

      // While a cell is being edited, Escape cancels the edit and is marked handled, and every
      // other key is left to the editor, so Delete never removes a layout mid-edit.
      if (IsEditing) 
      {
        if (e.Key == Keys.Escape)
        {
          CancelEdit();

          e.Handled = true;
        }

        // All other keys handled by the editor.
        return;
      }

      if (e.Key != Keys.Delete) { return; }     // Delete for Mac and Windows

      var item = SelectedItem as WindowLayoutTreeGridItem;
      if (item == null) { return; }

      // The check "!= false" returns both when there is no layout and when the layout is
      // read-only, so only editable layouts can be deleted by key.
      if (item.WindowLayout?.IsReadOnly != false) { return; }

      DeleteSelectedWindowLayout();
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);

      // The events are reached through the WindowLayouts type name. Unsubscribing in OnUnLoad is
      // what stops the event from keeping this control reachable after it is unloaded.
      WindowLayouts.ItemAdded += OnWindowLayoutAdded;
      WindowLayouts.ItemDeleted += OnWindowLayoutDeleted;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      WindowLayouts.ItemAdded -= OnWindowLayoutAdded;
      WindowLayouts.ItemDeleted -= OnWindowLayoutDeleted;
    }
  }

  /// <summary>
  /// View model for the WindowLayouts TreeGridView control.
  /// </summary>
  class WindowLayoutsViewModel : ViewModel
  {
    WindowLayoutTreeGridItem _selectedItem;
    public WindowLayoutTreeGridItem SelectedItem 
    {
      get { return _selectedItem; }
      set
      {
        // Setting the same item raises nothing. A change also notifies the three derived
        // properties, so bindings to them refresh.
        if (value != _selectedItem)
        {
          _selectedItem = value;
          base.RaisePropertyChanged(nameof(SelectedItem));
          base.RaisePropertyChanged(nameof(EnableRemoveButton));
          base.RaisePropertyChanged(nameof(SelectedWindowLayout));
          base.RaisePropertyChanged(nameof(IsSomethingSelected));
        }
      }
    }

    public WindowLayout SelectedWindowLayout => _selectedItem?.WindowLayout;
    /// <summary>
    /// This is false both when nothing is selected and when the selected layout is read-only.
    /// </summary>
    public bool EnableRemoveButton => SelectedWindowLayout?.IsReadOnly == false;
    public bool IsSomethingSelected => SelectedWindowLayout != null;
  }

  /// <summary>
  /// Tree item for the WindowLayout TreeGridView control.
  /// </summary>
  class WindowLayoutTreeGridItem : TreeGridItem, System.ComponentModel.INotifyPropertyChanged 
  {
    static Rhino.Resources.ResourceCache<Eto.Drawing.Icon, Eto.Drawing.Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;
    /// <summary>
    /// Child row for a dock bar that exists now. The text is the bar's collection name when there
    /// is one, otherwise the bar's text. The panel icon is set only when a collection is present.
    /// </summary>
    WindowLayoutTreeGridItem(WindowLayoutsTreeGridView owner, TabPanelDockBar dockBar) 
    {
      Owner = owner;
      DockBar = dockBar;
      _text = dockBar.Collection?.Name ?? dockBar.Text;
      Id = dockBar.Id;

      if (DockBar.Collection != null)
      {
        Image = Icons.TryGet(ResourceIds.WorkspacesPanelSvg, WindowLayoutsTreeGridView.TreeIconSize);
      }
    }

    /// <summary>
    /// Child row for a saved dock bar that has no live counterpart. It is built from the stored tab
    /// collection, and its text is prefixed with "* ", for example "* Properties".
    /// </summary>
    WindowLayoutTreeGridItem(WindowLayoutsTreeGridView owner, Guid id, WindowLayoutFileTabCollection collection)
    {
      Owner = owner;
      Id = id;
      Collection = collection;
      _text = string.Format("* {0}", collection.Name);
      Image = Icons.TryGet(ResourceIds.WorkspacesPanelSvg, WindowLayoutsTreeGridView.TreeIconSize);
    }

    WindowLayoutsTreeGridView Owner { get; }

    public WindowLayoutTreeGridItem(WindowLayoutsTreeGridView owner, WindowLayout layout) 
    {
      Owner = owner;
      Id = layout.Id;
      // Read-only layouts get the Rhino logo icon. Editable ones get the workspace icon with a
      // star overlay.
      IsReadOnly = layout.IsReadOnly;
      _text = layout.Name;

      if (IsReadOnly)
      {
        Image = Icons.TryGet(ResourceIds.RhinoLogoV0Svg, WindowLayoutsTreeGridView.TreeIconSize);
      }
      else 
      {
        var workspace_icon = Icons.TryGet(ResourceIds.WorkspacesPanelSvg, WindowLayoutsTreeGridView.TreeIconSize);

        Image = BitmapHelpers.DrawStarOverlay(workspace_icon, 5);
      }

      var file = layout.File;
      if (file != null)
      {
        var tab_bars = new List<WindowLayoutTreeGridItem>();

        foreach (var entry in file.DockBars)
        {
          // Only visible dock bars become children. A saved bar with neither a live dock bar nor a
          // tab collection is skipped.
          if (entry.Item2.Placement.Visible)
          {
            var dock_bar = TabPanelDockBars.FromDockBarId(entry.Item1);
            if (dock_bar == null)
            {
              if (entry.Item2.TabCollection != null)
              {
                tab_bars.Add(new WindowLayoutTreeGridItem(owner, entry.Item1, entry.Item2.TabCollection));
              }
            }
            else
            { 
              tab_bars.Add(new WindowLayoutTreeGridItem(owner, dock_bar));
            }
          }
        }

        // Children are sorted by their display text and start collapsed. A layout with no
        // qualifying bars stays a leaf.
        if (tab_bars.Count > 0)
        {
          foreach (var tab_entry in tab_bars.OrderBy(c => c.Text))
          {
            Children.Add(tab_entry);
          }

          Expanded = false;
        }
      }
    }

    public WindowLayoutTreeGridItem()   // Only called once as new item place holder.
    {
      // Draw a line.
      _text = string.Empty;
      // The separator text is 15 "―" characters, for example "―――――――――――――――".
      for (int i = 0; i < 15; i++)
      {
        _text += "―";
      }

      IsReadOnly = true;
      Id = Guid.Empty;
    }

    public bool IsReadOnly { get; }
    public Guid Id { get; }
    /// <summary>
    /// The layout is looked up on every access, first among user layouts and then among defaults,
    /// so the row reflects the current collections.
    /// </summary>
    public WindowLayout WindowLayout => WindowLayouts.FromId(Id) ?? WindowLayouts.Defaults.FirstOrDefault(ws => ws.Key == Id).Value;
    public TabPanelDockBar DockBar { get; }
    public WindowLayoutFileTabCollection Collection { get; }

    string _text;
    public string Text
    {
      get => _text;
      set
      {
        // A rejected rename leaves _text as it was. Raising PropertyChanged through AsyncInvoke
        // lets it run after the current edit commit returns, so the cell then redraws with the old
        // name. Read-only rows, blank or whitespace names, and names already in use are all
        // rejected.
        if (string.Equals(value, _text, StringComparison.Ordinal)) { return; }

        if (IsReadOnly)
        {
          Application.Instance.AsyncInvoke(() => 
          {
            this.RaisePropertyChanged(nameof(Text));
          });
          return;
        }

        if (string.IsNullOrWhiteSpace(value))
        {
          Application.Instance.AsyncInvoke(() => 
          {
            this.RaisePropertyChanged(nameof(Text));
          });
          return;
        }

        if (WindowLayouts.NameInUse(WindowLayout, value))
        {
          MessageBox.Show(
            Owner,
            string.Format(LocalizeString("Window layout name \"{0}\" already exists.\nPlease specify a different window layout name.", this, 3253), value),
            LocalizeString("Window Layout Exists", this, 3254),
            MessageBoxType.Information);

          Application.Instance.AsyncInvoke(() => 
          {
            this.RaisePropertyChanged(nameof(Text));
          });
          return;
        }

        // An accepted name is stored in the row first and then pushed to the layout, if one still
        // resolves.
        _text = value;
        if (WindowLayout != null) 
        {
          WindowLayout.Name = _text;
        }

        this.RaisePropertyChanged(nameof(Text));
      }
    }

    /// <summary>
    /// CallerMemberName fills in the calling property's name when no name is passed.
    /// </summary>
    void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    public Image Image { get; }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
  }
}
