/*
 * Single-column grids that list toolbar nodes through a custom cell and can start a drag from a
 * primary-button press. The generic grid records where the press happened only when AllowDragDrop
 * is set. Once the pointer moves 2 units or more with a row selected, it starts a move drag with
 * an empty data object and an optional preview. GroupToolbarGrid tracks its own press point and
 * uses a 1.4 unit threshold. It needs the group editor's FlexiContainer and a writable RUI file.
 * It then opens an undo record, loads the shared UI state with the dragged toolbar and starts a
 * copy drag. At drag end, leftover drag data is undone and cleared, and the container is redrawn
 * later on the UI thread.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Eto;
using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Navigation = Rhino.UI.Internal.TabPanelDialogs.RuiExplorer.Navigation;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal
{
  internal class FlexiGridView<TNode> : GridView where TNode : IToolbarNode
  {
    public bool AllowDragDrop { get; set; }

    /// <summary>
    /// Press point of a pending drag; null means no drag is pending. It is cleared on mouse up,
    /// when a drag starts and when the context menu closes.
    /// </summary>
    private PointF? MouseDownLocation { get; set; }

    UIInstance Instance { get; }

    public FlexiGridView(IExplorerModel model, Func<IEnumerable<ToolbarCommand>> menuCreation, InteractivityOptions options = null)
    {
      ShowHeader = false;
      AllowColumnReordering = false;
      AllowEmptySelection = true;
      AllowMultipleSelection = false;

      AllowDrop = false;
      Border = BorderType.None;
      GridLines = GridLines.None;
      // The later assignment wins, so the grid shows a line border.
      Border = BorderType.Line;
      Instance = model.Parent.Instance;
      // A null argument is replaced here, so the cell is never handed null options.
      options ??= InteractivityOptions.Nothing;

      Columns.Add(new GridColumn()
      {
        DataCell = new FlexiCell<TNode>(this, model, options),
        Resizable = false,
        Editable = false,
        Expand = true,
      });

      ContextMenu = menuCreation().CreateContextMenu();
      ContextMenu.Closed += (_, __) => {
        MouseDownLocation = null; // important to reset
      };
    }

    /// <summary>
    /// Guards the language hook so a repeated OnLoad does not add a second handler to
    /// CurrentLanguageChanged.
    /// </summary>
    bool LanguageHooked { get; set; }
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (LanguageHooked)
        return;

      // Outside a RuiExplorerDialog nothing is hooked and the flag stays false, so a later load
      // tries again.
      if (ParentWindow is not RuiExplorerDialog win)
        return;

      win.Model.CurrentLanguageChanged += (_, __) =>
      {
        if (DataStore is null)
          return;
        // Reloads every row index from 0 to Count-1 so each cell redraws its text in the new
        // language.
        this.ReloadData(Enumerable.Range(0, DataStore.Count()));
      };
      LanguageHooked = true;
    }

    protected override void OnSelectionChanged(EventArgs e)
    {
      base.OnSelectionChanged(e);
      // A cleared selection (null) or a non-node item leaves the shared UI state and the
      // breadcrumbs unchanged.
      if (SelectedItem is not IToolbarNode node)
        return;

      Instance.UIState.SetSelected(node);
      Navigation.UpdateBreadCrumbs(this);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Buttons != MouseButtons.Primary)
        return;

      if (!AllowDragDrop)
        return;

      MouseDownLocation = e.Location;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (!AllowDragDrop)
        return;

      MouseDownLocation = null;
    }

    public Func<Bitmap> DragPreview { get; set; }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      if (!AllowDragDrop)
        return;

      if (MouseDownLocation is not PointF down)
        return;

      // Small jitter is ignored: a press at (10,10) and a move to (11,11) gives about 1.41, below
      // 2, so no drag starts.
      if (down.Distance(e.Location) < 2f)
        return;

      if (SelectedItem is null)
        return;

      // Cleared before DoDragDrop so later move events during the same press cannot start a second
      // drag.
      MouseDownLocation = null;
      var dragData = new DataObject();
      DoDragDrop(dragData, DragEffects.Move, DragPreview?.Invoke(), PointF.Empty);
    }
  }

  internal sealed class GroupToolbarGrid : FlexiGridView<NewToolBar>
  {
    /// <summary>
    /// Separate from the base press point. It is set only by an unmodified primary press and does
    /// not depend on AllowDragDrop.
    /// </summary>
    PointF? Down { get; set; }

    FlexiContainer DragTarget { get; set; }

    public GroupToolbarGrid(IExplorerModel model, Func<IEnumerable<ToolbarCommand>> menuCreation, InteractivityOptions options = null)
      : base(model, menuCreation, options) { }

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
      if (Down is not PointF down)
        return;

      if (down.Distance(e.Location) < 1.4f)
        return;
      if (ParentWindow.FindChild<ToolbarGroupEditor>() is not ToolbarGroupEditor editor)
        return;
      if (editor.FindChild<FlexiContainer>() is not FlexiContainer flexi)
        return;
      if (flexi.Data is not IToolbarNode props)
        return;
      if (SelectedItem is not NewToolBar src)
        return;
      // Nodes with no RuiFile parent skip this check. A read-only file, or one the user may not
      // modify, blocks the drag.
      if (props.TryGetParent<RuiFile>(out var rui))
      {
        if (rui.IsReadOnly || !rui.HasUserPermissionToModify)
          return;
      }

      Down = null;

      var state = flexi.Instance.UIState;
      // The undo serial is opened before the drag data is stored. If the data is still set when
      // the drag ends, OnDragEnd rolls back through PerformUndo.
      state.UndoSerialNumber = UIInstance.State.BeginUndoRecord();
      state.DragData = src;
      state.DragDataParent = props;
      state.DraggingId = src.Id;

      // Remembered so OnDragEnd can reach the same container's UI state and redraw it.
      DragTarget = flexi;

      var data = new DataObject
      {
        Text = src.Id.ToString()
      };
      DoDragDrop(data, DragEffects.Copy, DragPreview?.Invoke(), PointF.Empty);
    }

    protected override void OnDragEnd(DragEventArgs e)
    {
      base.OnDragEnd(e);

      if (DragTarget is not FlexiContainer flexi)
        return;
      var state = flexi.Instance.UIState;
      if (state.DragData is not null)
      {
        UIInstance.State.PerformUndo();
        state.DragHandler.ClearDrag();
      }
      UpdateBindings(BindingUpdateMode.Destination);
      // The redraw is queued with AsyncInvoke, so it runs after this drag-end handler has
      // returned.
      Eto.Forms.Application.Instance.AsyncInvoke(() => flexi.Invalidate(true, true));

      DragTarget = null;
    }
  }
}
