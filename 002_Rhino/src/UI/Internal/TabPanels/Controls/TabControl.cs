/*
 * A tab strip that mirrors a TabPanelCollection (the Controller) and its per-document
 * TabPanelCollectionState. Each tab is a TabControlItem that wraps one collection item. Selection
 * flows both ways: selecting a tab writes ControllerState.SelectedItem, and state events reselect
 * the tab with the matching runtime id. Mouse handling is driven by the base class's _mouseDownOn.
 * Dragging the move rectangle floats the dock bar and moves its floating form, dragging a tab
 * shows a preview over drop targets, and double-clicking a toolbar tab opens a popup text box that
 * renames it. Controller events are hooked in the constructor and unhooked in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;

using Newtonsoft.Json;

using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal sealed class TabControl : BaseTabControl
  {
    #region private types

    /// <summary>
    /// Borderless popup that puts a TextBox over a tab to rename a toolbar. Enter closes it and
    /// Escape cancels. The write-back happens in OnClosing, so a close through AutoClose also
    /// commits the text.
    /// </summary>
    class EditTabControlItemControl : BorderlessPopUpForm
    {
      /// <summary>
      /// Set by Escape so that OnClosing leaves the toolbar name unchanged.
      /// </summary>
      bool _cancel;

      public EditTabControlItemControl(TabControl tabControl, TabControlItem item) : base(false)
      {
        TabControl = tabControl;
        Item = item;

        var newBounds = Item.Bounds;

        // A side-docked strip has vertical tabs, so the editor is widened and centred on the tab.
        // Its width is the larger of three strip widths and the tab height, and its height is the
        // strip width. For example, a 30-wide strip with a 120-high tab gives a 120×30 box. When
        // docked right, the box is shifted left so that its right edge lines up with the strip.
        if (TabControl.ControllerState.IsDockedOnSide)
        {
          var center = newBounds.Center;
          newBounds.Width = Math.Max(TabControl.Width * 3, newBounds.Height);
          newBounds.Height = TabControl.Width;
          var loc = TabControl.ControllerState.DockLocation;
          if (TabControl.ForceVerticalToTop) loc = ControlBarDockLocation.Top;
          if (loc == ControlBarDockLocation.Right) newBounds.Location = new PointF( - (newBounds.Width - TabControl.Width), center.Y - newBounds.Height * 0.5f);
          else newBounds.Location = new PointF(0f, center.Y - newBounds.Height * 0.5f);
        }
        else
        {
          newBounds.Height = TabControl.Height;
        }
        // Adds 2 pixels above and below the box, then converts it to screen coordinates because
        // the popup is a top-level form.
        newBounds.Inflate(0, 2);
        var screenBounds = TabControl.RectangleToScreen(newBounds);
        Location = screenBounds.Location.ToEtoPoint();
        ClientSize = InitialClientSize = newBounds.Size.ToEtoSize();
        AutoClose = true;
        Owner = TabControl.ParentWindow ?? RhinoEtoApp.MainWindow;
        var textBox = new TextBox { Font = LabelFont, Text = Item.Text };
        TextBox = textBox;
        Content = textBox;
      }

      TextBox TextBox { get; }

      TabControl TabControl { get; }

      TabControlItem Item { get; }

      Size InitialClientSize { get; }

      /// <summary>
      /// Puts back the size computed in the constructor if the client size changed before the popup
      /// was shown.
      /// </summary>
      protected override void OnShown(EventArgs e)
      {
        if (ClientSize != InitialClientSize)
          ClientSize = InitialClientSize;
        base.OnShown(e);
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
        base.OnKeyDown(e);

        switch (e.Key)
        {
          case Keys.Enter :
            ForceClose();
            break;
          case Keys.Escape :
            _cancel = true;
            ForceClose();
            break;
        }
      }

      /// <summary>
      /// Writes back only when the edit was not cancelled, the text is not empty and it differs
      /// ordinally from the toolbar's current text. For any other controller type, originalText is
      /// the text box text itself, so the comparison matches and nothing is written.
      /// </summary>
      protected override void OnClosing(CancelEventArgs e)
      {
        base.OnClosing(e);

        if (_cancel) return;
        if (string.IsNullOrEmpty(TextBox.Text)) return;

        string originalText;
        var item = Item.Controller;
        switch (item)
        {
          case ToolBarTabPanelCollectionItem toolBarTabPanelCollectionItem :
            originalText = toolBarTabPanelCollectionItem.ToolBar.Text.Text;
            break;
          case NewToolBarTabPanelCollectionItem newToolBarTabPanelCollectionItem :
            originalText = newToolBarTabPanelCollectionItem.ToolBar.Name.Text;
            break;
          default :
            originalText = TextBox.Text;
            break;
        }
        if (string.Equals(originalText, TextBox.Text, StringComparison.Ordinal)) return;

        if (Item.Controller is ToolBarTabPanelCollectionItem toolBarTabPanelCollectionItem1)
        {
          toolBarTabPanelCollectionItem1.ToolBar.TextString = TextBox.Text;
        }
        else if (Item.Controller is NewToolBarTabPanelCollectionItem newToolBarTabPanelCollectionItem)
        {
          // Updates the new toolbar's name for the current locale. If its parent RuiFile and an
          // old toolbar with the same id and file path are found, the old toolbar's string at that
          // locale index is set as well.
          NewToolBarTabPanelCollectionItem.InformRalsavexOldToolbar();
          newToolBarTabPanelCollectionItem.ToolBar.Name.UpdateText(LocaleText.CurrentLocale, TextBox.Text);
          if (newToolBarTabPanelCollectionItem.ToolBar.TryGetParent<IO.RuiFile>(out var ruiFile) && OldCodeExtensions.TryGetOld(newToolBarTabPanelCollectionItem.ToolBarId, ruiFile.FilePath, out var toolBar))
          {
            toolBar.Text.Strings[(int) LocaleText.CurrentLocale] = TextBox.Text;
          }
        }

        // Lays out again and repaints so that the tab size follows the new label.
        TabControl.RecalcLayout();
        TabControl.Invalidate();
      }

      /// <summary>
      /// Close is deferred through InvokeAsync rather than run inside the key handler, and nothing
      /// happens unless the form is loaded and visible.
      /// </summary>
      void ForceClose()
      {
        if (Loaded && Visible) Application.Instance.InvokeAsync(() => Close());
      }
    }

    #endregion
    #region private fields

    /// <summary>
    /// Screen-space offset from the floating form's top-left corner to the mouse-down point, so the
    /// form keeps its position relative to the cursor while moving.
    /// </summary>
    SizeF _dragOffset = SizeF.Empty;
    /// <summary>
    /// Floating form being moved by a move-rectangle drag. While it is non-null, OnMouseUp must
    /// finish the drop.
    /// </summary>
    TabPanelDockBarFloatingForm _floatingForm;
    /// <summary>
    /// Tracks dock-site hits during a floating drag; it is created lazily in Drag and disposed in
    /// ClearDragFlags.
    /// </summary>
    DockBarDragInfo _dragInfo;
    /// <summary>
    /// Selection at the time of mouse-down. OnMouseUp compares it with the pressed tab to detect a
    /// click on the tab that was already selected.
    /// </summary>
    TabPanelCollectionItem _tabMouseDownPreviousSelection;
    /// <summary>
    /// Preview form for a single-tab drag; it is non-null only between StartDrag and EndDrag.
    /// </summary>
    TabControlDragItemForm _dragControl;

    #endregion
    #region private properties

    TabDropTargets DropTargets { get; } = new TabDropTargets();

    #endregion
    #region constructors

    /// <summary>
    /// Copies the dock location and, unless the style comes from the parent, the per-document
    /// display style before sizing. Hosted sidebar views load their tabs from the collection at
    /// once.
    /// </summary>
    public TabControl(TabPanelCollection controller, TabPanelCollectionState state, bool isHostedControl = false) : base(true, true, true, isHostedControl)
    {
      Controller = controller;
      ControllerState = state;
      _dockLocation = ControllerState.DockLocation;
      if (!Controller.DisplayStyleFromParent)
      {
        _displayStyle = Controller.GetDisplayStyle(state.DocumentRuntimeSerialNumber);
      }
      if (Controller.IsHostedSidebarView) SynchWithCollection();
      CalculateWidthAndHeight();
      SetHooks(true);
      ShowGearButton = !Controller.IsSideBar;
    }

    protected override void Dispose(bool disposing)
    {
      SetHooks(false);
      base.Dispose(disposing);
    }

    #endregion

    protected override void OnSelectedItemChanged()
    {
      base.OnSelectedItemChanged();
      // Pushes the selection into the shared state; this is null when nothing is selected or the
      // selection is not a TabControlItem.
      ControllerState.SelectedItem = (SelectedItem as TabControlItem)?.Controller;
    }

    /// <summary>
    /// Always unsubscribes first, so two calls with true never double-subscribe and a call with
    /// false only detaches.
    /// </summary>
    void SetHooks(bool set)
    {
      ControllerState.SelectionChanged -= OnControllerStateChanged;
      Controller.DisplayStyleChanged -= OnControllerDisplayStyleChanged;
      ControllerState.DockLocationChanged -= OnControllerStateDockLocationChanged;

      if (set)
      {
        DockLocation = ControllerState.DockLocation;
        ControllerState.SelectionChanged += OnControllerStateChanged;
        Controller.DisplayStyleChanged += OnControllerDisplayStyleChanged;
        ControllerState.DockLocationChanged += OnControllerStateDockLocationChanged;
      }
    }

    /// <summary>
    /// Finds the tab for the state's selected runtime id. An empty or unknown id clears the
    /// selection with index -1.
    /// </summary>
    void OnControllerStateChanged(object sender, TabPanelCollectionState.SelectionChangedEventArgs e)
    {

      TabControlItem item = ControlItemFromRuntimeId(ControllerState?.SelectedItem?.RuntimeId ?? Guid.Empty);
      if (item == null)
      {
        SelectedItemIndex = -1;
        return;
      }

      SelectedItem = ControlItemFromRuntimeId(item.Controller.RuntimeId);
    }

    void OnControllerStateDockLocationChanged(object sender, EventArgs e)
    {
      DockLocation = ControllerState.DockLocation;
    }

    void OnControllerDisplayStyleChanged(object sender, EventArgs e)
    {
      // Uses the dock bar state's document serial number, else the controller state's, else 0.
      DisplayStyle = Controller.GetDisplayStyle(DockBarState?.DocumentRuntimeSerialNumber ?? ControllerState?.DocumentRuntimeSerialNumber ?? 0);
    }

    protected override void OnStyleChanged(EventArgs e)
    {
      base.OnStyleChanged(e);
      TabPanelCollectionItem selectedItem = (SelectedItem as TabControlItem)?.Controller;
      ControllerState.SelectedItem = selectedItem;
    }

    #region interface

    protected override void DisplayAddPanelMenu()
    {
      if (Controller.IsSideBar) return;
      TabPanelCollectionNavigationOptionsForm.Display(this, ControllerState, true, new PointF());
    }

    protected override void DisplayGearMenu()
    {
      TabPanelCollectionNavigationOptionsForm.Display(this, ControllerState, false, new PointF());
    }

    protected override void DisplayCloseMenu()
    {
      Controller.Show(ControllerState.DocumentRuntimeSerialNumber, false);
    }

    public TabPanelCollection Controller { get; }
    public TabPanelCollectionState ControllerState { get; }

    #endregion
    #region public methods

    /// <summary>
    /// Inserts at the item's index in the controller collection so that the tab order matches it.
    /// </summary>
    public void Add(TabPanelCollectionItem item)
    {
      Insert( new TabControlItem(item), Controller.IndexOf(item));
    }

    /// <summary>
    /// Null or unknown items are ignored; a removed wrapper is also disposed.
    /// </summary>
    public void RemoveItem(TabPanelCollectionItem item)
    {
      TabControlItem tabControlItem = ControlItemFromRuntimeId(item?.RuntimeId ?? Guid.Empty);
      if (tabControlItem != null)
      {
        Remove(tabControlItem);
        tabControlItem.Dispose();
      }
    }

    /// <summary>
    /// Rebuilds the tabs in controller order. A wrapper whose Controller is the same reference is
    /// reused, and every other item gets a new one. The selection is then restored from the state
    /// and the control is marked for repaint.
    /// </summary>
    void SynchWithCollection()
    {
      List<BaseTabControlItem> currentItems = GetItems();

      Clear();

      foreach (TabPanelCollectionItem controllerItem in Controller.Items)
      {
        BaseTabControlItem controlItem = currentItems.FirstOrDefault(c => c is TabControlItem item && ReferenceEquals(item.Controller, controllerItem));
        if (controlItem == null)
          controlItem = new TabControlItem(controllerItem);
        Add(controlItem);
      }

      SelectedItem = ControlItemFromRuntimeId(ControllerState.SelectedItem?.RuntimeId ?? Guid.Empty);

      MakeDirty();
    }

    /// <summary>
    /// Resyncs only when the moved item already has a tab; the new order comes from the controller
    /// collection.
    /// </summary>
    public void MoveItem(TabPanelCollectionItem item)
    {
      if (ControlItemFromRuntimeId(item?.RuntimeId ?? Guid.Empty) != null) SynchWithCollection();
    }

    /// <summary>
    /// Only toolbar items get the rename popup. It is shown against the controller's document, else
    /// the active document, else with no document.
    /// </summary>
    internal void EditTabLabel(Guid itemId)
    {
      var item = ControlItemFromId(itemId);
      if (item.Controller is IToolBarTabPanelCollectionItem)
      {
        var ctrl = new EditTabControlItemControl(this, item);
        var doc = Controller.Document ?? RhinoDoc.ActiveDoc;
        if (doc == null) ctrl.Show(); else ctrl.Show(doc);
      }
    }
    #endregion
    #region event handling

    /// <summary>
    /// On a floating bar, a right double-click or Ctrl+primary double-click inside the move
    /// rectangle auto-sizes the floating form and stops. Otherwise a primary double-click on a tab
    /// opens the label editor and sets _mouseDoubleClick, which EndDrag checks before moving focus.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      if (IsFloating)
      {
        if (MoveRect.Contains(e.Location))
        {
          if (e.Buttons == MouseButtons.Alternate || e.Buttons == MouseButtons.Primary && e.Modifiers == Keys.Control)
          {
            if (SupportsMoveRect)
            {
              var floatingForm = DockBarState?.HasFloatingForm;
              if (floatingForm != null)
              {
                floatingForm.SetAutoSize();
                e.Handled = true;
                return;
              }
            }
          }
        }
      }

      if (e.Buttons == MouseButtons.Primary)
      {
        TabControlItem item = ControlItemFromPoint(e);
        if (item is not null)
        {
          e.Handled = true;
          _mouseDoubleClick = true;
          EditTabLabel(item.Controller.Id);
        }
      }
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      SetCursor(e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      ClearIsMouseOver();
      Cursor = Cursors.Default;
    }

    /// <summary>
    /// Shows the move cursor only when tabs can be dragged and the mouse is inside a non-empty move
    /// rectangle. The cursor is reassigned only when it changes.
    /// </summary>
    void SetCursor(MouseEventArgs e)
    {
      var cursor = Cursors.Default;

      if (CanDragTab)
      {
        if (!MoveRect.IsEmpty)
        {
          if (MoveRect.Contains(e.Location))
            cursor = Cursors.Move;
        }
      }

      if (!ReferenceEquals(Cursor, cursor)) Cursor = cursor;
    }

    /// <summary>
    /// Tab dragging is allowed when the bar is floating or docked windows are not locked, and never
    /// on a side bar.
    /// </summary>
    public bool CanDragTab => (!IsDocked || !TabPanelSettings.LockDockedWindows) && !Controller.IsSideBar;

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      SetCursor(e);

      if (_mouseDownOn != MouseDownOn.Nothing && _mouseDownCount != 1)
      {
        EndDrag(e);       // workaround for Eto Mac assymetric behavior when e.Buttons is both left and right buttons versus only right button
        _mouseDownCount = 0;
      }

      switch (_mouseDownOn)
      {
        // When docked, the drag must travel a quarter of the bar's thickness before the bar
        // floats. For example, a side bar 40 wide needs 10 pixels. The bar is floated at the
        // cursor's screen position, then the offset from the new form's corner to the original
        // press is stored for Drag.
        case MouseDownOn.MoveRect :
          bool doDrag = true;
          if (IsDocked)
          {
            float minDistance = ((IsDockedOnSide ? Width : Height) * 0.25f);
            doDrag = _captionMouseDownPoint.Distance(e.Location) >= minDistance;
          }

          var state = DockBarState;
          if (doDrag && state != null)
          {
            if (IsDocked)
            {
              DockBarInstance.Float(
                ControllerState.DocumentRuntimeSerialNumber, PointToScreen(e.Location));
            }

            _floatingForm = state.HasFloatingForm;
            if (_floatingForm != null)
            {
              var screenMouseDownPoint = PointToScreen(_captionMouseDownPoint);
              _dragOffset.Width = screenMouseDownPoint.X - _floatingForm.Location.X;
              _dragOffset.Height = screenMouseDownPoint.Y - _floatingForm.Location.Y;

              Drag(e);
            }
          }
          break;

        case MouseDownOn.Tab :
          e.Handled = true;       // do NOT allow mouse moves to scroll the page in the designer
          // A press on a tab becomes a tab drag after 2 pixels of movement, if dragging is
          // allowed.
          if (_captionMouseDownPoint.Distance(e.Location) >= 2 && CanDragTab)
          {
            StartDrag(e);
          }
          break;

        case MouseDownOn.DragTab :
          DragTab(e);
          break;

        default :
          OnMouseMoveOverTab(e);
          break;
      }
    }

    #endregion

    /// <summary>
    /// Dock bar for this collection and its state for the Mac window serial number; either can be
    /// null.
    /// </summary>
    TabPanelDockBar DockBarInstance => TabPanelDockBars.GetInstance(Controller);

    TabPanelDockBarState DockBarState => DockBarInstance?.StateFromSerialNumber(ControllerState.MacWindowRuntimeSerialNumber);

    /// <summary>
    /// Places the floating form at the mouse position minus the stored offset, truncated to
    /// integers. For example, the mouse at (500,300) with offset (20,10) puts the form at
    /// (480,290). The drag info also tracks dock targets at the unshifted point.
    /// </summary>
    void Drag(MouseEventArgs e)
    {
      if (_floatingForm != null)
      {
        if (_dragInfo == null) _dragInfo = new DockBarDragInfo(TabPanelDockSites.FromDocument(RhinoDoc.ActiveDoc));

        PointF point = Mouse.Position;
        _dragInfo.Track(point);
        point.X -= _dragOffset.Width;
        point.Y -= _dragOffset.Height;
        _floatingForm.Location = new Point((int) point.X, (int) point.Y);
      }
    }

    /// <summary>
    /// Resets the move-drag state and disposes the tracker; a floating bar hands focus back to the
    /// main window.
    /// </summary>
    void ClearDragFlags()
    {
      _dragOffset.Width = _dragOffset.Height = 0;
      _floatingForm = null;
      _dragOffset.Width = _dragOffset.Height = 0;
      _dragInfo?.Dispose();
      _dragInfo = null;
      if (IsFloating)
        RhinoApp.SetFocusToMainWindow();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      _tabMouseDownPreviousSelection = (SelectedItem as TabControlItem)?.Controller;
      base.OnMouseDown(e);
    }

    /// <summary>
    /// A tab drag or an unmatched press count ends the drag and returns. On a floating bar, a
    /// primary click on the tab that was already selected toggles collapse, while a click on any
    /// other tab only expands a collapsed form. Next, a pending floating move gets a last Drag,
    /// drops on the selected dock node and is reset. Finally, a plain right-button release inside
    /// the bounds opens the navigation menu, except on side bars.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      _mouseDownCount--;
      e.Handled = true;

      if (_mouseDownOn == MouseDownOn.DragTab || _mouseDownCount != 0)
      {
        EndDrag(e);       // workaround for Eto Mac assymetric behavior when e.Buttons is both left and right buttons versus only right button
        _mouseDownCount = 0;
        return;
      }
      else if (_mouseDownOn == MouseDownOn.Tab && IsFloating && e.Buttons == MouseButtons.Primary)
      {
        var floatingForm = DockBarState?.HasFloatingForm;

        var mouseDownItem = (_mouseDownOnItem as TabControlItem)?.Controller;
        if (floatingForm != null)
        {
          if (mouseDownItem is not null && ReferenceEquals(mouseDownItem, _tabMouseDownPreviousSelection))
            floatingForm.ToggleCollapse();
          // unwire from windows (expands but not interactive otherwise)
          else if (floatingForm.IsCollapsed)
            floatingForm.ToggleCollapse();
        }
      }

      // detach was double click on title or drag caption (wired on Mac)
      if (_floatingForm != null)
      {
        Drag(e);
        _dragInfo?.DropOnSelectedNode(DockBarInstance);
        ClearDragFlags();
      }

      _mouseDownOnItem = null;
      _mouseDownOn = MouseDownOn.Nothing;

      // respond to context menu with mouse up
      if (e.Buttons == MouseButtons.Alternate && e.Modifiers == 0)
      {
        e.Handled = true;
        if (new RectangleF(0, 0, Width, Height).Contains(e.Location))
        {
          if (!Controller.IsSideBar)
          {
            TabPanelCollectionNavigationOptionsForm.Display(this, ControllerState, true, e.Location);
          }
        }
      }
    }

    /// <summary>
    /// When no button is held, the wheel moves the selection. The start index is the selected tab,
    /// or 0 if none is found, and the negated step is added and clamped to 0..Count-1. For example,
    /// with 5 tabs, 3 selected and a wheel height of 1, the step is -1 and the result is index 2.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      TabPanelCollectionState state = ControllerState;
      Guid originalSelection = state.SelectedItemId;
      if (_mouseDownOn == MouseDownOn.Nothing)
      {
        lock (_itemsLock)
        {
          if (Items.Count > 0)
          {
            int delta = -EnsureIndexableDelta(e.Delta.Height);

            int index = 0;
            for (int i = 0; i < Items.Count; i++)
            {
              if (state.SelectedItem == null) break;
              if (Items[i] is TabControlItem item && ReferenceEquals(item.Controller, state.SelectedItem))
              {
                index = i;
                break;
              }
            }
            index += delta;

            if (index >= Items.Count) index = Items.Count - 1;
            if (index < 0) index = 0;

            if (Items.ElementAtOrDefault(index) is TabControlItem selectedItem)
            {
              state.SelectedItemId = selectedItem.Controller.Id;
            }

          }
        }
      }

      if (state.SelectedItemId != originalSelection && !_chevronRect.IsEmpty)
      {
        // only need to make dirty of we will paint. There is another check in PaintItemsTo as well to prevent repaints if we are showing all items
        MakeDirty();
      }
    }

    /// <summary>
    /// Turns a wheel height into a whole step. A magnitude under 0.01 gives 0, fractions up to ±1
    /// become ±1, and larger values truncate toward zero: 0.4 gives 1 and -2.7 gives -2.
    /// </summary>
    static int EnsureIndexableDelta(float height)
    {
      if (Math.Abs(height) < 0.01) return 0;

      if (height < 0.0f && height > -1.0f) return -1;
      if (height > 0.0f && height < 1.0f) return 1;

      return (int) height;
    }

    public void HandleMouseWheel(MouseEventArgs e)
    {
      OnMouseWheel(e);
    }

    /// <summary>
    /// Allows only one tab drag at a time. A collapsed floating form is expanded first. Then the
    /// preview is created at the cursor's screen point, drop targets are built for the dock bar and
    /// document, and the first DragTab runs.
    /// </summary>
    void StartDrag(MouseEventArgs e)
    {
      if (CanDragTab && _dragControl == null)
      {
        if (_mouseDownOnItem is not null && _mouseDownOn == MouseDownOn.Tab)
        {
          if (IsFloating)
          {
            var floatingForm = DockBarState?.HasFloatingForm;
            if (floatingForm != null)
            {
              if (floatingForm.IsCollapsed)
                floatingForm.ToggleCollapse();
            }
          }

          _mouseDownOn = MouseDownOn.DragTab;
          _dragControl = new TabControlDragItemForm(_mouseDownOnItem as TabControlItem, PointToScreen(e.Location))
          {
            Owner = ParentWindow
          };
          DropTargets.Build(Controller.DockBar, Controller.DocumentRuntimeSerialNumber);
          DragTab(e);
        }
      }
    }

    /// <summary>
    /// Hit-tests the screen point against the drop targets and passes the first element of the hit,
    /// or null, to the preview.
    /// </summary>
    void DragTab(MouseEventArgs e)
    {
      if (_dragControl != null)
      {
        e.Handled = true;

        // ReSharper disable once PossibleLossOfFraction
        PointF location = PointToScreen(e.Location);
        _dragControl.OnDrag(DropTargets.HitTest(location)?.Item1, location);
      }
    }

    /// <summary>
    /// Runs a final DragTab at the release point, then resets the press state, ends the preview and
    /// clears the targets. Focus goes to the main window always on Windows, and elsewhere only when
    /// no double-click was recorded.
    /// </summary>
    void EndDrag(MouseEventArgs e)
    {
      DragTab(e);
      _mouseDownOn = MouseDownOn.Nothing;
      _mouseDownOnItem = null;
      _dragControl?.EndDrag();
      _dragControl = null;
      DropTargets.Clear();

      if (HostUtils.RunningOnWindows || !_mouseDoubleClick) RhinoApp.SetFocusToMainWindow();
    }

    #region helpers

    internal TabControlItem ControlItemFromPoint(PointF clientPoint)
    {
      return FromClientPoint(clientPoint) as TabControlItem;
    }
    TabControlItem ControlItemFromPoint(MouseEventArgs e)
    {
      return ControlItemFromPoint(e.Location);
    }

    /// <summary>
    /// An empty id returns null. This looks up by runtime id, while ControlItemFromId matches the
    /// persistent Id.
    /// </summary>
    TabControlItem ControlItemFromRuntimeId(Guid id)
    {
      if (id.IsEmpty()) return null;
      return Find(item => item is TabControlItem i && i.Controller.RuntimeId == id) as TabControlItem;
    }

    TabControlItem ControlItemFromId(Guid id)
    {
      if (id.IsEmpty()) return null;
      return Find(item => item is TabControlItem i && i.Controller.Id == id) as TabControlItem;
    }

    #endregion
  }
}
