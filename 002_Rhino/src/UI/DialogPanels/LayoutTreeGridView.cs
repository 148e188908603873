/*
 * Shows the layout items of a LayoutsPanelViewModel as a tree grid with four columns: name with
 * icon, number, size and description. It passes cell edits, context-menu commands,
 * expand/collapse, keyboard shortcuts and drag-and-drop on to the view model. The data store and
 * the selection are bound one way from the view model, so user selection is pushed back explicitly
 * with SetSelectedItem/SetSelectedItems before actions that depend on it. The mouse handlers share
 * MouseDownCell, MouseDownPoint and IsDragging: mouse-down records them, mouse-move may start a
 * drag, and mouse-up or drag end clears them. Column widths are stored in the application
 * settings, and the owner calls SaveSettings and SetHooks.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.Resources;

using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.DialogPanels
{
  class LayoutTreeGridView : TreeGridView
  {
    /// <summary>
    /// Used as both key and value of the drag payload. The drag handlers refuse any drag whose data
    /// lacks this key, so only drags started by this grid can be dropped on it.
    /// </summary>
    static readonly string DragObjectType = typeof(LayoutTreeGridView).FullName;
    /// <summary>
    /// Minimum distance between the mouse-down point and the current pointer before OnMouseMove
    /// starts a drag.
    /// </summary>
    const int DragThreshold = 3;

    /// <summary>
    /// Only Width is read or written in this class.
    /// </summary>
    enum SettingsKeys
    {
      Order, Width, Visible
    }

    /// <summary>
    /// The order matches the order in which AddColumns adds the columns. The saved width list is
    /// applied by index, so it depends on this order.
    /// </summary>
    public enum ColumnType
    {
      Name, 
      PageNumber,
      PageSize,
      Description
    }

    LayoutsPanelViewModel ViewModel {  get; }

    /// <summary>
    /// True while the context menu is open. OnCellEditing cancels any edit that starts in that
    /// time.
    /// </summary>
    bool IsMenuing { get; set; }
    /// <summary>
    /// Set only for the length of SetActiveView. OnSetActiveView uses it to tell a view activation
    /// started from this grid from one started elsewhere.
    /// </summary>
    bool InSetActiveView { get; set; }
    bool IsDragging { get; set; }

    /// <summary>
    /// Cell under the last mouse-down, or null when the press missed every cell. OnMouseMove uses
    /// null to mean hover rather than press. OnMouseUp uses the cell to check that press and
    /// release hit the same cell.
    /// </summary>
    TreeGridCell MouseDownCell { get; set; }
    /// <summary>
    /// Start point for the drag-distance test. It is set at the end of OnMouseDown, so a press that
    /// returns early there cannot start a drag.
    /// </summary>
    PointF? MouseDownPoint { get; set; }


    public LayoutTreeGridView(LayoutsPanelViewModel viewModel)
    {
      this.ViewModel = viewModel;
      // Columns must exist before LoadSettings runs, because saved widths are applied only when
      // their count equals the column count.
      Create();
      LoadSettings();
    }

    void Create()
    {
      AllowColumnReordering = false;
      AllowDrop = true;
      AllowEmptySelection = true;
      AllowMultipleSelection = true;
      Border = BorderType.None;
      GridLines = GridLines.Horizontal;
      ShowHeader = true;
      Style = "forward-keypress-events";

      this.BindDataContext(
        c => c.DataStore, 
        (LayoutsPanelViewModel m) => m.LayoutItemCollection,
        mode: DualBindingMode.OneWay);

      this.BindDataContext(
        c => c.SelectedRows,
        (LayoutsPanelViewModel m) => m.SelectedPageView,
        mode: DualBindingMode.OneWay,
        defaultControlValue: Enumerable.Empty<int>());

      this.BindDataContext(
        c => c.SelectedItems, 
        (LayoutsPanelViewModel m) => m.SelectedItems,
        mode: DualBindingMode.OneWay);

      ContextMenu = CreateContextMenu();

      AddColumns();
    }

    /// <summary>
    /// Every handler is removed first, so calling this repeatedly with true never attaches a
    /// handler twice, and calling it with false detaches all of them.
    /// </summary>
    public void SetHooks(bool subscribe)
    {
      RhinoView.SetActive -= OnSetActiveView;
      ViewModel.ReloadDataRequired -= OnReloadDataRequired;
      ViewModel.ReloadItemRequired -= OnReloadItemRequired;

      if (subscribe)
      {
        RhinoView.SetActive += OnSetActiveView;
        ViewModel.ReloadDataRequired += OnReloadDataRequired;
        ViewModel.ReloadItemRequired += OnReloadItemRequired;
      }
    }

    /// <summary>
    /// The "D" format gives the enum's numeric value, so Name becomes "0" and Description becomes
    /// "3". IsColumn compares against these IDs.
    /// </summary>
    string ColumnId(ColumnType column)
    {
      return column.ToString("D");
    }

    bool IsColumn(GridColumn gridColumn, ColumnType column)
    {
      return gridColumn != null && gridColumn.ID.Equals(ColumnId(column));
    }

    void AddColumns()
    {
      var vm = ViewModel;
      if (vm == null)
        return;

      // The Name column is column 0, which the BeginEdit(row, 0) calls rely on. Its text is bound
      // to DisplayName and its icon to Icon.
      Columns.Add(new GridColumn
      {
        AutoSize = false,
        DataCell = new ImageTextCell
        {
          ImageBinding = Binding.Property<LayoutTreeGridItem, Image>(s => s.Icon),
          TextBinding = Binding.Property<LayoutTreeGridItem, string>(s => s.DisplayName)
        },
        Editable = true,
        HeaderText = LayoutsPanelViewModel.NameColumnHeaderText,
        ID = ColumnId(ColumnType.Name),
        Sortable = false,
        Width = 80,
      });

      Columns.Add(new GridColumn
      {
        AutoSize = false,
        DataCell = new TextBoxCell
        {
          Binding = Binding.Property<LayoutTreeGridItem, string>(s => s.DisplayNumber)
        },
        Editable = false,
        HeaderText = Localization.LocalizeString("No.", 2384),
        ID = ColumnId(ColumnType.PageNumber),
        Resizable = true,
        Sortable = false,
        Width = 30,
      });

      Columns.Add(new GridColumn
      {
        AutoSize = false,
        DataCell = new TextBoxCell
        {
          Binding = Binding.Property<LayoutTreeGridItem, string>(s => s.DisplaySize)
        },
        Editable = false,
        HeaderText = LayoutsPanelViewModel.SizeColumnHeaderText,
        ID = ColumnId(ColumnType.PageSize),
        Resizable = true,
        Sortable = false,
        Width = 100,
      });

      Columns.Add(new GridColumn
      {
        AutoSize = false,
        DataCell = new TextBoxCell
        {
          Binding = Binding.Property<LayoutTreeGridItem, string>(s => s.DisplayDescription)
        },
        Editable = true,
        HeaderText = LayoutsPanelViewModel.DescriptionColumnHeaderText,
        ID = ColumnId(ColumnType.Description),
        Resizable = true,
        Sortable = false,
        Width = 80,
      });
    }

    /// <summary>
    /// Restores the saved column widths. A missing list, a list whose length differs from the four
    /// columns, or any entry that int.Parse rejects leaves the default widths, because every
    /// exception is caught.
    /// </summary>
    void LoadSettings()
    {
      try
      {
        var settings = PersistentSettings.RhinoAppSettings.AddChild("LayoutsPanel");
        if (settings == null)
          return;

        settings.HiddenFromUserInterface = true;

        if (settings.TryGetStringList(SettingsKeys.Width.ToString(), out var widths))
        {
          // For example, a saved list of "120","30","100","80" sets the Name column to 120 and
          // leaves the other widths as they were.
          var items = widths.Select(int.Parse).ToArray();
          if (items != null && items.Length == Columns.Count)
          {
            for (var i = 0; i < items.Length; i++)
            {
              Columns[i].Width = items[i];
            }
          }
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Writes each column's current width, in column order, as a string list under the same key
    /// that LoadSettings reads. Any exception is swallowed.
    /// </summary>
    public void SaveSettings()
    {
      try
      {
        var settings = PersistentSettings.RhinoAppSettings.AddChild("LayoutsPanel");
        if (settings == null)
          return;

        settings.HiddenFromUserInterface = true;

        var widths = Columns.Select(x => x.Width).Select(x => x.ToString()).ToArray();
        settings.SetStringList(SettingsKeys.Width.ToString(), widths);
      }
      catch
      {
      }
    }

    /// <summary>
    /// The flag is raised only around the view-model call, so an activation raised during that call
    /// is recognised by OnSetActiveView.
    /// </summary>
    void SetActiveView()
    {
      InSetActiveView = true;
      ViewModel?.SetActivePageView();
      InSetActiveView = false;
    }

    void OnSetActiveView(object sender, ViewEventArgs args)
    {
      // Focus goes back to the grid only when the activation came from this grid. Activations
      // started in other places leave focus where it is.
      if (this.InSetActiveView)
      {
        Focus();
      }
    }

    void OnReloadDataRequired(LayoutsPanelViewModel.ReloadDataEventArgs args)
    {
      this.ReloadData();
    }

    void OnReloadItemRequired(LayoutsPanelViewModel.ReloadItemEventArgs args)
    {
      // A null item is ignored. Otherwise the grid refreshes that row, and also its children when
      // the arguments ask for it.
      if (args.Item != null)
        this.ReloadItem(args.Item, args.ReloadChildren);
    }

    /// <summary>
    /// Builds the menu once. Each click handler captures the view model that existed at
    /// construction.
    /// </summary>
    ContextMenu CreateContextMenu()
    {
      CommitEdit();

      var vm = ViewModel;
      if (vm == null)
        return null;

      var menu = new ContextMenu();
      var setActiveLayoutButton = new ButtonMenuItem { Text = LayoutsPanelViewModel.SetCurrentMenu };
      // An open edit is committed first, so a pending rename is not lost when the view changes.
      setActiveLayoutButton.Click += (sender, e) =>
      {
        if (IsEditing)
          CommitEdit();

        SetActiveView();
      };

      var createButton = new ButtonMenuItem { Text = LayoutsPanelViewModel.CreateMenu };
      createButton.Click += (sender, e) =>
      {
        // Queued with AsyncInvoke so the view-model work runs after the menu's click handling
        // returns. The other commands below do the same.
        Application.Instance.AsyncInvoke(() =>
        {
          vm.CreateNewPageView();
        });
      };

      var copyLayoutButton = new ButtonMenuItem { Text = LayoutsPanelViewModel.CopyMenu };
      copyLayoutButton.Click += (sender, e) =>
      {
        Application.Instance.AsyncInvoke(() =>
        {
          vm.CopyPageLayout();
        });
      };

      var deleteButton = new ButtonMenuItem { Text = LayoutsPanelViewModel.DeleteMenu };
      deleteButton.Click += (sender, e) =>
      {
        Application.Instance.AsyncInvoke(() =>
        {
          vm.DeleteLayoutItems();
        });
      };

      var renameButton = new ButtonMenuItem { Text = LayoutsPanelViewModel.RenameMenu };
      renameButton.Click += (sender, e) =>
      {
        Focus();
        // Starts an edit in the Name column of the first selected row.
        BeginEdit(SelectedRows.FirstOrDefault(), 0);
      };

      var newDetailButton = new ButtonMenuItem { Text = LayoutsPanelViewModel.NewDetailMenu };
      newDetailButton.Click += (sender, e) =>
      {
        Application.Instance.AsyncInvoke(() =>
        {
          vm.CreateNewDetail();
        });
      };

      var printButton = new ButtonMenuItem { Text = LayoutsPanelViewModel.PrintMenu };
      printButton.Click += (sender, args) =>
      {
        Application.Instance.AsyncInvoke(() =>
        {
          vm.PrintPageViews();
        });
      };

      var propertiesButton = new ButtonMenuItem { Text = LayoutsPanelViewModel.PropertiesMenu };
      propertiesButton.Click += (sender, e) =>
      {
        Application.Instance.AsyncInvoke(() =>
        {
          vm.ChangePageViewProperties();
        });
      };

      menu.Items.Add(setActiveLayoutButton);
      menu.Items.AddSeparator();
      menu.Items.Add(createButton);
      menu.Items.Add(copyLayoutButton);
      menu.Items.Add(deleteButton);
      menu.Items.Add(renameButton);
      menu.Items.AddSeparator();
      menu.Items.Add(newDetailButton);
      menu.Items.AddSeparator();
      menu.Items.Add(printButton);
      menu.Items.Add(propertiesButton);

      // Item states are worked out each time the menu opens, from the view model's current
      // selection. The create and print items are never changed here, so they stay enabled.
      // IsMenuing stays true until Closing.
      menu.Opening += (sender, e) =>
      {
        setActiveLayoutButton.Enabled = vm.OnePageItemSelected || vm.OneDetailItemSelected;
        copyLayoutButton.Enabled = vm.OnePageItemSelected;
        deleteButton.Enabled = vm.DeletedEnabled;
        renameButton.Enabled = vm.RenameEnabled;
        newDetailButton.Enabled = vm.PageViewIsActiveView;
        propertiesButton.Enabled = vm.OnePageItemSelected;
        IsMenuing = true;
      };
      menu.Closing += (sender, e) =>
      {
        IsMenuing = false;
      };

      return menu;
    }

    protected override void OnCellFormatting(GridCellFormatEventArgs args)
    {
      base.OnCellFormatting(args);
      // Only page items get a font, bold when the page is the active layout. macOS uses the small
      // font pair and other platforms the normal pair.
      if (args.Item is PageItem pageItem)
      {
        if (HostUtils.RunningOnOSX)
          args.Font = pageItem.IsActiveLayout ? EtoFonts.SmallBoldFont : EtoFonts.SmallFont;
        else
          args.Font = pageItem.IsActiveLayout ? EtoFonts.NormalBoldFont : EtoFonts.NormalFont;
      }
    }

    protected override void OnExpanded(TreeGridViewItemEventArgs args)
    {
      // An open edit is committed before the tree changes, so the edited value stays attached to
      // its row.
      if (IsEditing)
        CommitEdit();

      base.OnExpanded(args);
      // With Shift held, the call uses the two-boolean overload with its second argument true
      // instead of the per-group call. The work is queued so it runs after the expand has
      // finished.
      if (Keyboard.Modifiers.HasFlag(Keys.Shift))
      {
        Application.Instance.AsyncInvoke(() =>
        {
          ViewModel?.ChangePageGroupExpanded(true, true);
        });
      }
      else if (args.Item is GroupItem groupItem)
      {
        Application.Instance.AsyncInvoke(() =>
        {
          ViewModel?.ChangePageGroupExpanded(groupItem, true);
        });
      }
    }

    protected override void OnCollapsed(TreeGridViewItemEventArgs args)
    {
      if (IsEditing)
        CommitEdit();

      base.OnCollapsed(args);
      // Same as OnExpanded, but passes false to collapse.
      if (Keyboard.Modifiers.HasFlag(Keys.Shift))
      {
        Application.Instance.AsyncInvoke(() =>
        {
          ViewModel?.ChangePageGroupExpanded(false, true);
        });
      }
      else if (args.Item is GroupItem groupItem)
      {
        Application.Instance.AsyncInvoke(() =>
        {
          ViewModel?.ChangePageGroupExpanded(groupItem, false);
        });
      }
    }

    protected override void OnCellEditing(GridViewCellEventArgs args)
    {
      base.OnCellEditing(args);

      // Any edit that starts while the context menu is open is cancelled. Otherwise the edit is
      // cancelled when the item does not allow editing of the Name or Description column.
      var cancelEdit = IsMenuing;
      if (!cancelEdit && args.Item is LayoutTreeGridItem item)
      {
        cancelEdit =
          (IsColumn(args.GridColumn, ColumnType.Name) && !item.SupportsNameEdit) ||
          (IsColumn(args.GridColumn, ColumnType.Description) && !item.SupportsDescriptionEdit);
      }

      if (cancelEdit)
      {
        CancelEdit();
      }
    }

    /// <summary>
    /// Sends the committed edit to the matching view-model call, chosen by item type and column.
    /// Detail items accept only a name change, and any other item type is ignored.
    /// </summary>
    protected override void OnCellEdited(GridViewCellEventArgs args)
    {
      base.OnCellEdited(args);

      var vm = ViewModel;
      if (ViewModel != null)
      {
        if (args.Item is PageItem pageItem)
        {
          if (IsColumn(args.GridColumn, ColumnType.Name))
            vm.ChangePageViewName(pageItem);
          else if (IsColumn(args.GridColumn, ColumnType.Description))
            vm.ChangePageViewDescription(pageItem);
        }
        else if (args.Item is GroupItem groupItem)
        {
          if (IsColumn(args.GridColumn, ColumnType.Name))
            vm.ChangePageGroupName(groupItem);
          else if (IsColumn(args.GridColumn, ColumnType.Description))
            vm.ChangePageGroupDescription(groupItem);
        }
        else if (args.Item is DetailItem detailItem)
        {
          if (IsColumn(args.GridColumn, ColumnType.Name))
            vm.ChangeDetailName(detailItem);
        }
      }
    }

    /// <summary>
    /// Treats a cell as the open editor when an edit is in progress, the cell is a data cell in the
    /// Name or Description column, and its item is the selected item. Mouse handlers use this so
    /// clicks inside the editor do not commit it.
    /// </summary>
    bool IsMouseOnEditingCell(TreeGridCell cell)
    {
      bool cellIsTheEditor = false;
      if (IsEditing && cell != null)
      {
        var column = cell.Column;
        if (column != null && cell.Type == GridCellType.Data)
        {
          if (IsColumn(column, ColumnType.Name) || IsColumn(column, ColumnType.Description))
          {
            if (cell.Item == SelectedItem)
              cellIsTheEditor = true;
          }
        }
      }
      return cellIsTheEditor;
    }

    /// <summary>
    /// True only when the pointer is over a data cell of the Name column. A drag can start only
    /// from that column.
    /// </summary>
    bool IsMouseOverNameColumn(MouseEventArgs args)
    {
      bool found = false;
      if (args != null)
      {
        var cell =  GetCellAt(args.Location);
        if (cell != null)
        {
          var column = cell.Column;
          if (column != null && cell.Type == GridCellType.Data && IsColumn(column, ColumnType.Name))
          {     
            found = true;
          }
        }
      }
      return found;
    }

    protected override void OnMouseDoubleClick(MouseEventArgs args)
    {
      base.OnMouseDoubleClick(args);

      var cell = GetCellAt(args.Location);
      // Headers, empty space, items without double-click support and non-primary buttons leave the
      // event to the base class.
      if (cell == null || cell.Type != GridCellType.Data)
        return;

      if (!(cell.Item is LayoutTreeGridItem item) || !item.SupportsDoubleClick || args.Buttons != MouseButtons.Primary)
        return;

      // Double-clicking another row during an edit commits the edit and selects the clicked item
      // before it is activated. Double-clicking inside the editor does nothing.
      if (IsEditing)
      {
        if (IsMouseOnEditingCell(cell))
          return;

        CommitEdit();
        SelectedItem = item;
      }

      args.Handled = true;
      ViewModel?.SetActivePageView(item);
    }

    protected override void OnMouseLeave(MouseEventArgs args)
    {
      base.OnMouseLeave(args);
      // Clears any detail highlight left by hovering in OnMouseMove.
      ViewModel?.SetHightlightDetail(null);
    }

    protected override void OnMouseDown(MouseEventArgs args)
    {
      // Cleared before anything else, so a press outside all cells leaves it null and OnMouseMove
      // treats later movement as hover.
      MouseDownCell = null;
      base.OnMouseDown(args);

      var cell = GetCellAt(args.Location);
      if (cell == null)
        return;

      MouseDownCell = cell;

      var column = cell.Column;
      if (column == null)
        return;

      if (IsEditing)
      {
        if (IsMouseOnEditingCell(cell))
          return;

        CommitEdit();

        if (cell.Item is LayoutTreeGridItem item)
          SelectedItem = item;
      }

      // A right-click on a page that is already selected keeps the current selection, so menu
      // commands apply to the whole selection. On a page that is not selected, the selection is
      // reset or extended according to the modifier keys.
      if (args.Buttons == MouseButtons.Alternate)
      {
        var nowCell = GetCellAt(args.Location);
        if (nowCell.Type == GridCellType.Data)
        {
          if (nowCell.Item is PageItem pageItem)
          {
            bool foundIt = false;
            foreach (var item in SelectedItems)
            {
              if (item == pageItem)
              {
                foundIt = true;
                break;
              }
            }

            if (!foundIt)
            {
              var vm = ViewModel;
              if (vm != null)
              {
                if (args.Modifiers.HasFlag(Keys.Control))
                {
                  SelectedItems.ToList().Add(pageItem);
                  // With Control held, the rows are taken from the view model's SelectedPageView.
                  SelectedRows = vm.SelectedPageView;
                }
                else if (args.Modifiers.HasFlag(Keys.Shift))
                {
                  SelectedItems.ToList().Add(pageItem);
                  var selectedPageViewRows = vm.SelectedPageView;
                  var rows = new List<int>();
                  if (!selectedPageViewRows.Any())
                  {
                    SelectedItem = pageItem;
                  }
                  else
                  {
                    // Shift fills every row between the lowest and highest selected row. For
                    // example, rows {2, 5} become 2, 3, 4 and 5. When nothing is selected, the
                    // clicked page becomes the only selection.
                    for (var i = selectedPageViewRows.Min(); i <= selectedPageViewRows.Max(); i++)
                    {
                      rows.Add(i);
                    }

                    SelectedRows = rows;
                  }
                }
                else
                {
                  SelectedItem = pageItem;
                }
              }
            }
          }
        }
      }


      // Clears any earlier drag state and records this press as the starting point for a possible
      // drag.
      ResetDragHelpers();
      MouseDownPoint = args.Location;
    }

    protected override void OnMouseMove(MouseEventArgs args)
    {
      // No hover highlighting or drag start happens while editing or while a drag is already
      // running.
      if (IsEditing || IsDragging)
        return;

      base.OnMouseMove(args);

      // MouseDown does not happen
      if (MouseDownCell == null)
      {
        // With no recorded press, movement is hover: a detail item under the pointer is
        // highlighted, and anything else clears the highlight.
        var cell = GetCellAt(args.Location);
        if (cell != null)
        {
          if (cell.Item is DetailItem detailItem)
          {
            ViewModel?.SetHightlightDetail(detailItem);
            return;
          }
        }

        ViewModel?.SetHightlightDetail(null);
        return;
      }

      if (MouseDownCell.Type != GridCellType.Data)
        return;

      // grid.MouseMove handler will trigger DoDragDrop.  
      // Stop the mouse event from bubbling to the form where
      // we do other mouse processing that we do not want to 
      // use for drag/drop related actions
      args.Handled = true;

      if (IsDragging == false
          && args.Buttons == MouseButtons.Primary
          && IsMouseOverNameColumn(args))
      {
        if (MouseDownPoint != null)
        {
          // For example, a press at (10,10) with the pointer at (12,12) gives about 2.83, so no
          // drag starts. A pointer at (13,10) gives 3 and starts one.
          if (MouseDownPoint.Value.Distance(args.Location) >= DragThreshold)
          {
            var dragItem = GetCellAt(args.Location).Item;

            if (dragItem != null)
            {
              var vm = ViewModel;
              if (vm != null)
              {
                // The grid's selection is pushed to the view model first, because
                // CanDragSelectedItems works from the view model's copy.
                vm.SetSelectedItem(SelectedItem);
                vm.SetSelectedItems(SelectedItems);
                if (vm.CanDragSelectedItems())
                {
                  // IsDragging is set before DoDragDrop, so the early return at the top of this
                  // method blocks nested drag starts until ResetDragHelpers clears the flag.
                  IsDragging = true;
                  DoDragDrop(CreateDragDropData(), DragEffects.Copy | DragEffects.Move);
                }
              }
            }
          }
        }
      }
    }

    protected override void OnMouseUp(MouseEventArgs args)
    {
      base.OnMouseUp(args);

      // If the flag is still set at mouse-up, it is cleared and the activation runs again through
      // SetActiveView.
      if (InSetActiveView)
      {
        InSetActiveView = false;
        SetActiveView();
        args.Handled = true;  // prevents selection of new item caused by double click
      }

      if (IsEditing)
        return;

      var cell = GetCellAt(args.Location);
      if (cell == null)
        return;

      ResetDragHelpers();

      // Make sure we only respond to a valid mouse up event
      bool isMouseUpCell =
        MouseDownCell != null &&
        MouseDownCell.Item == cell.Item &&
        MouseDownCell.Type == cell.Type &&
        MouseDownCell.ColumnIndex == cell.ColumnIndex;
      MouseDownCell = null;

      if (!isMouseUpCell)
        return;

      // A click on a column header only commits any open edit.
      if (cell.Type == GridCellType.ColumnHeader)
      {
        CommitEdit();
        return;
      }

      var vm = ViewModel;
      if (vm == null)
        return;

      // Sends the clicked item and the grid's current multi-selection to the view model, because
      // the one-way bindings do not carry them back.
      vm.SetSelectedItem(cell.Item);
      vm.SetSelectedItems(SelectedItems);
    }

    protected override void OnCellClick(GridCellMouseEventArgs args)
    {
      base.OnCellClick(args);
    }

    /// <summary>
    /// The payload carries no item data. The drop handlers get what they need from GetDragInfo and
    /// the view model's stored selection.
    /// </summary>
    DataObject CreateDragDropData()
    {
      var data = new DataObject();

      data.SetString(DragObjectType, DragObjectType);
      return data;
    }

    void ResetDragHelpers()
    {
      IsDragging = false;
      MouseDownPoint = null;
    }

    protected override void OnDragEnter(DragEventArgs args)
    {
      base.OnDragEnter(args);
      // Foreign data is refused straight away, and any drop description is cleared.
      if (!args.Data.Contains(DragObjectType))
      {
        args.Effects = DragEffects.None;
        if (args.SupportsDropDescription)
        {
          args.SetDropDescription(null, null);
        }
      }
    }

    protected override void OnDragOver(DragEventArgs args)
    {
      base.OnDragOver(args);
      if (!args.Data.Contains(DragObjectType))
      {
        args.Effects = DragEffects.None;
        if (args.SupportsDropDescription)
        {
          args.SetDropDescription(null, null);
        }
        return;
      }

      var dragInfo = GetDragInfo(args);
      if (dragInfo != null)
      {
        var vm = ViewModel;

        // Control is passed to the view model, which uses it with the drag info to choose the
        // effect. The drop is accepted only if the returned effect includes Copy or Move, and then
        // its description is shown.
        var modifiers = Keyboard.Modifiers.HasFlag(Keys.Control);

        var dropEffect = vm.CanDropSelectedItems(dragInfo, modifiers, out var dropDescription);
        if (dropEffect.HasFlag(DragEffects.Copy) || dropEffect.HasFlag(DragEffects.Move))
        {
          args.Effects = dropEffect;
          if (args.SupportsDropDescription)
          {
            args.SetDropDescription(dropDescription, null);
          }

          return;
        }
      }

      args.Effects = DragEffects.None;
      if (args.SupportsDropDescription)
      {
        args.SetDropDescription(null, null);
      }
    }

    protected override void OnDragLeave(DragEventArgs args)
    {
      base.OnDragLeave(args);
      MouseDownCell = null;
    }

    protected override void OnDragDrop(DragEventArgs args)
    {
      base.OnDragDrop(args);

      // The drop is done by the view model. Any exception is swallowed, and focus always comes
      // back to the grid.
      try
      {
        var dragInfo = GetDragInfo(args);
        if (dragInfo != null)
        {
          if (args.Data.Contains(DragObjectType))
          {
            var modifiers = Keyboard.Modifiers.HasFlag(Keys.Control);
            ViewModel?.DropSelectedItems(dragInfo, modifiers);
          }
        }

        MouseDownCell = null;
      }  catch {}

      Focus();
    }

    protected override void OnDragEnd(DragEventArgs args)
    {
      base.OnDragEnd(args);
      // Runs however the drag ended, so the next press starts from a clean state.
      ResetDragHelpers();
      MouseDownCell = null;
    }

    protected override void OnKeyDown(KeyEventArgs args)
    {
      if (IsEditing)
      {
        // Tab or Insert while editing a group row commits the edit, asks the view model to create
        // a group for that item's page group, and starts editing the new row's name. A negative
        // row means nothing was created.
        if ((args.IsKeyDown(Keys.Tab) || args.IsKeyDown(Keys.Insert)) && SelectedItem is GroupItem item)
        {
          args.Handled = true;

          CommitEdit();

          var vm = ViewModel;
          if (vm == null)
            return;

          var row = vm.CreateNewPageViewGroup(item.PageGroup);
          if (row < 0)
            return;

          Focus();
          BeginEdit(row, 0);
        }
        else if ((args.IsKeyDown(Keys.Escape) || args.IsKeyDown(Keys.Up) || args.IsKeyDown(Keys.Down)))
        {
          // Prevent keyboard navigation while editing
          args.Handled = false;
          CancelEdit();
        }
        else
        {
          base.OnKeyDown(args);
        }

        return;
      }

      // Outside editing, the keys below act on the selection. Collapse, expand and help return
      // early. Rename, refresh, Home and End fall through to the base handler with Handled already
      // set.
      var vm2 = ViewModel;
      if (vm2 != null)
      {
        // COLLAPSE
        if (args.IsKeyDown(Keys.Minus) || args.IsKeyDown(Keys.Subtract))
        {
          args.Handled = true;

          // The selection is pushed first, because ChangePageGroupExpanded works on the view
          // model's selection. Holding Shift is passed as the second argument.
          vm2.SetSelectedItem(SelectedItem);
          vm2.SetSelectedItems(SelectedItems);

          vm2.ChangePageGroupExpanded(false, args.IsKeyDown(Keys.Shift));
          Focus();

          return;
        }

        // EXPAND
        if ((args.IsKeyDown(Keys.Equal, Keys.Shift) || args.IsKeyDown(Keys.Add)))
        {
          args.Handled = true;

          vm2.SetSelectedItem(SelectedItem);
          vm2.SetSelectedItems(SelectedItems);

          vm2.ChangePageGroupExpanded(true, args.IsKeyDown(Keys.Shift));
          Focus();
          return;
        }

        // HELP
        if (args.IsKeyDown(Keys.F1))
        {
          args.Handled = true;
          RhinoHelp.Show("commands/layouts.htm");
          return;
        }

        // RENAME
        if ((args.IsKeyDown(Keys.F2) || args.IsKeyDown(Keys.Enter)))
        {
          args.Handled = true;
          // SelectedRow is negative when nothing is selected, so the key then does nothing.
          var row = SelectedRow;
          if (row >= 0)
          {
            Focus();
            BeginEdit(row, 0);  // edit is name
          }
        }

        // REFRESH
        else if (args.IsKeyDown(Keys.F5))
        {
          args.Handled = true;
          vm2.FillCollection();
        }

        // SELECT FIRST
        else if (args.IsKeyDown(Keys.Home))
        {
          args.Handled = true;
          Focus();
          UnselectAll();
          SelectRow(0);
          ScrollToRow(0);
        }

        // SELECT LAST
        else if (args.IsKeyDown(Keys.End))
        {
          args.Handled = true;
          // RowCount is a count, so the last index is one less. For example, 7 rows select row 6.
          // Any exception from selecting or scrolling is ignored.
          var lastRow = vm2.LayoutItemCollection.RowCount;
          if (lastRow > 0)
          {
            Focus();
            UnselectAll();
            try
            {
              SelectRow(lastRow - 1);
              ScrollToRow(lastRow - 1);
            }
            catch {}
          }
          
        }
      }

      // Let base class handle keyheys
      base.OnKeyDown(args);
    }

    protected override void OnColumnHeaderClick(GridColumnEventArgs args)
    {
      base.OnColumnHeaderClick(args);
    }
  }

}

#pragma warning restore 1591
