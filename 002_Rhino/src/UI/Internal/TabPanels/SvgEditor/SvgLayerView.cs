/*
 * Shows the current document's element tree as a grid of rows, with columns for the name, a
 * visibility toggle, an image and fill and stroke swatches, and keeps the grid's row selection and
 * the model's selection in step both ways. A model element change runs UpdateElement, which
 * selects or clears rows to match the model. A user selection change runs OnSelectionChanged,
 * which writes the Selected flag back onto the store's items. The shared UpdateSource property
 * marks which side started a change, so the change that results on the other side is not sent
 * straight back. A context menu and the delete key run the registered SVG commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal class SvgLayerView: TreeGridView
  {
    /// <summary>
    /// Marks which side is pushing a selection change, so each handler can ignore the echo it
    /// causes on the other side.
    /// </summary>
    private enum SelectionUpdateSource
    {
      Neither,
      LayerView,
      Workspace
    }

    /// <summary>
    /// Throws if the DataContext is anything other than an SvgViewModel.
    /// </summary>
    private SvgViewModel Model => (SvgViewModel)DataContext;

    private SvgView View { get; }
    /// <summary>
    /// Holds the columns in display order: name, visibility, image, fill, stroke.
    /// </summary>
    private List<GridColumn> CachedColumns { get; } = new();
    internal SvgLayerView(SvgView view)
    {
      View = view;

      GridLines = GridLines.Horizontal;
      ShowHeader = true;
      Border = BorderType.None;
      AllowDrop = true;
      AllowMultipleSelection = true;
      AllowColumnReordering = true;
      AllowEmptySelection = true;
      RowHeight = 30;
      Cursor = Cursors.Pointer;
      ID = "layers";
      // The grid's DataStore is bound from the DataContext in InitBindings, so columns and menu
      // are in place before any rows arrive.
      InitLayout(view);
      InitMenu(view);
      InitBindings(view);
    }

    /// <summary>
    /// Copies the command with EnabledSwitch.Always and Enabled set to true. The menu bar binds
    /// Enabled to a predicate for each command, so this copy keeps the context menu items from
    /// being greyed out by that binding. Execute forwards to the shared command.
    /// </summary>
    private static SvgCommands.SvgCommand GetAlwaysEnabled(SvgCommands.SvgCommand command)
    {
      return new SvgCommands.SvgCommand(
        command.MenuText,
        () => command.Execute(),
        command.Shortcut,
        command.ResourcePath,
        command.DarkModeResourcePath,
        SvgCommands.SvgCommand.EnabledSwitch.Always
      )
      {
        DataContext = command.DataContext,
        Enabled     = true,
        ID          = command.ID,
        Image       = command.Image,
        MacCommandName = command.MacCommandName,
        Tag            = command.Tag,
        ToolBarText    = command.ToolBarText,
        ToolTip        = command.ToolTip
      };
    }
    private void InitMenu(SvgView view)
    {
      var menu = new ContextMenu();

      menu.Items.Add(GetAlwaysEnabled(SvgCommands.RegisteredCommands.BringForward));
      menu.Items.Add(GetAlwaysEnabled(SvgCommands.RegisteredCommands.SendBackward));

      menu.Items.Add(new SeparatorMenuItem());

      // The group and ungroup entries and their separator are added only when native
      // deserialization is forced.
      if (view.Model.Options.ForceNativeDeserialization())
      {
        menu.Items.Add(GetAlwaysEnabled(SvgCommands.RegisteredCommands.GroupSelected));
        menu.Items.Add(GetAlwaysEnabled(SvgCommands.RegisteredCommands.UnGroupSelected));
        menu.Items.Add(new SeparatorMenuItem());
      }

      menu.Items.Add(GetAlwaysEnabled(SvgCommands.RegisteredCommands.Duplicate));

      menu.Items.Add(new SeparatorMenuItem());

      menu.Items.Add(GetAlwaysEnabled(SvgCommands.RegisteredCommands.DeleteSelected));

      ContextMenu = menu;
    }
    private void InitLayout(SvgView view)
    {
      var item = new GridColumn
      {
        DataCell          = new TextBoxCell(nameof(InteractiveItem.Name)),
        Visible = true,
        HeaderText        = "Item",
        Resizable         = true,
        AutoSize          = true,
        Expand            = true,
        Editable          = false,
        Sortable          = false,
        Width             = 60,
        ID                = "InteractiveItem",
      };

      var visState = new GridColumn
      {
        DataCell      = new ImageToggleCell(nameof(InteractiveItem.VisibleState)),
        Visible = true,
        Resizable     = false,
        AutoSize      = false,
        Editable      = false,
        Sortable      = false,
        Expand        = false,
        Width         = 18,
        ID            = nameof(InteractiveItem.VisibleState),
      };

      var itemImage = new GridColumn
      {
        DataCell      = new ImageViewCell(nameof(InteractiveItem.Image)),
        Visible = true,
        Resizable     = false,
        AutoSize      = false,
        Editable      = false,
        Sortable      = false,
        Expand        = false,
        Width         = 30,
        ID            = nameof(InteractiveItem.Image),
      };

      // Each swatch cell gets the model and both a light and a dark property name, so the cell can
      // pick a colour for the current mode.
      var fill = new GridColumn
      {
        DataCell   = new ColorCell(view.Model, nameof(InteractiveItem.Fill), nameof(InteractiveItem.FillDark)),
        HeaderText = "F",
        ID         = nameof(InteractiveItem.Fill),
      };

      var stroke = new GridColumn
      {
        DataCell   = new ColorCell(view.Model, nameof(InteractiveItem.Stroke), nameof(InteractiveItem.StrokeDark)),
        HeaderText = "S",
        ID         = nameof(InteractiveItem.Stroke),
      };

      // Applies the fixed 30-wide, non-resizable, non-editable layout to both swatch columns.
      SetSwatchProperties(fill);
      SetSwatchProperties(stroke);

      // The cache is cleared before filling, so calling this again does not duplicate entries in
      // the cache.
      CachedColumns.Clear();
      CachedColumns.Add(item);
      CachedColumns.Add(visState);
      CachedColumns.Add(itemImage);
      CachedColumns.Add(fill);
      CachedColumns.Add(stroke);

      foreach (var c in CachedColumns)
      {
        Columns.Add(c);
      }
    }
    private void SetSwatchProperties(GridColumn column)
    {
      column.HeaderTextAlignment = TextAlignment.Center;
      column.Resizable = false;
      column.AutoSize = false;
      column.Editable = false;
      column.Expand = false;
      column.Sortable = false;
      column.Width = 30;
    }
    private void InitBindings(SvgView view)
    {
      // Each time the model's CurrentDocument changes, a new InteractiveTreeStore is built over
      // that document's tree and becomes the grid's DataStore.
      this.BindDataContext(
        v => v.DataStore,
        Binding.Property<SvgViewModel, InteractiveSvgDocumentElement>(vm => vm.CurrentDocument)
          .Convert( cd => new InteractiveTreeStore(cd.Tree, view), null)
          .Cast<ITreeGridStore<ITreeGridItem>>()
      );

      // Model-side selection changes reach the grid through this handler.
      view.Model.OnElementChange += UpdateElement;

      // Raising MenuBindingUpdate makes the menu bar re-run its enabled predicates, some of which
      // check whether this view has focus.
      GotFocus += (s, e) => Model.RaisePropertyChanged("MenuBindingUpdate");
      LostFocus += (s, e) => Model.RaisePropertyChanged("MenuBindingUpdate");
    }
    private SelectionUpdateSource UpdateSource { get; set; }
    /// <summary>
    /// Runs when the model reports an element change and mirrors the model's selection onto the
    /// grid's rows.
    /// </summary>
    private void UpdateElement(object sender, EventArgs e)
    {
      // Ignores changes caused by this view's own OnSelectionChanged, which would otherwise
      // reselect rows in the middle of a user selection.
      if (UpdateSource == SelectionUpdateSource.LayerView) { return; }

      UpdateSource = SelectionUpdateSource.Workspace;

      if (DataStore is not InteractiveTreeStore treeStore) { return; }

      HandleSelection(treeStore);

      UpdateSource = SelectionUpdateSource.Neither;
    }
    /// <summary>
    /// Row indexes are counted in the store's recursive visiting order, so this only lines up if
    /// that order matches the displayed row order. Rows not selected in the model are deselected
    /// here.
    /// </summary>
    private void HandleSelection(InteractiveTreeStore treeStore)
    {
      // A hash set of ids keeps each row's membership test cheap.
      var selectedIds = Model.GetAllSelected().Select(a => a.UniqueId).ToHashSet();
      var i = 0;

      treeStore.PerformRecursively(item =>
      {
        // Items without an element are skipped and do not advance the row index.
        if (item?.Item == null) { return; }

        if (selectedIds.Contains(item.Item.UniqueId))
        {
          SelectRow(i);
        }
        else
        {
          UnselectRow(i);
        }

        i += 1;
      });
    }
    /// <summary>
    /// Runs after the user changes rows and writes that selection back to the store's items.
    /// </summary>
    protected override void OnSelectionChanged(EventArgs e)
    {
      base.OnSelectionChanged(e);

      // When the change was caused by UpdateElement selecting rows, the model already holds this
      // selection.
      if (UpdateSource == SelectionUpdateSource.Workspace) { return; }

      UpdateSource = SelectionUpdateSource.LayerView;
      // ToDictionary throws if two selected rows share a UniqueId.
      var selected = SelectedItems
        .OfType<InteractiveItem>()
        .Select(i=>i.Item)
        .OfType<InteractiveSvgObject>()
        .ToDictionary(item => item.UniqueId);

      if (DataStore is InteractiveTreeStore treeStore)
      {
        treeStore.PerformRecursively(item =>
        {
          if (item?.Item == null) { return; }

          if (selected.ContainsKey(item.Item.UniqueId))
          {
            // The flag is written only when it changes. Items that are not selected are always
            // cleared.
            if (!item.Selected) { item.Selected = true; }
          }
          else
          {
            item.Selected = false;
          }
        });
      }

      UpdateSource = SelectionUpdateSource.Neither;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Marks delete keys as handled before the base handler sees them. The command then runs on
      // key up.
      e.Handled = IsDelete(e.KeyData);

      base.OnKeyDown(e);
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp(e);

      // Deletion runs once, on release of the key.
      if (IsDelete(e.KeyData))
      {
        SvgCommands.RegisteredCommands.DeleteSelected.Execute();
      }
    }

    /// <summary>
    /// True for the DeleteSelected shortcut and, on macOS only, also for Backspace.
    /// </summary>
    private bool IsDelete(Keys keys)
    {
      if (keys == SvgCommands.RegisteredCommands.DeleteSelected.Shortcut)
      {
        return true;
      }

      if (keys == Keys.Backspace && HostUtils.RunningOnOSX)
      {
        return true;
      }

      return false;
    }
  }
}
