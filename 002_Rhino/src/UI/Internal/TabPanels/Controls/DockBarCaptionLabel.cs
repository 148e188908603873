/*
 * Turns a dock bar's caption into a drag handle and a double-click target for floating, docking
 * and auto-sizing the bar. A primary press inside the drag area arms a drag. OnMouseMove then
 * floats a docked bar once the mouse has gone far enough, and moves the floating form while a
 * DockBarDragInfo tracks drop targets. OnMouseUp drops the bar on the selected node.
 * ClearDragFlags resets the drag state that these handlers share.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.TabPanels;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class DockBarCaptionLabel : Rhino.UI.Controls.StaticAlignedLabel
  {
    /// <summary>
    /// Given directly by one constructor; otherwise resolved on first use of DockBarInstance from
    /// Collection.
    /// </summary>
    private TabPanelDockBar _dockBarInstance;
    /// <summary>
    /// Set after a primary double-click on Windows so that the next mouse-down does not arm a drag;
    /// OnMouseDown clears it again.
    /// </summary>
    private bool _mouseDoubleClick;
    private TabPanelDockBarFloatingForm _floatingForm;
    /// <summary>
    /// Lives only for one drag; created lazily in Drag and disposed in ClearDragFlags.
    /// </summary>
    private DockBarDragInfo _dragInfo;
    private bool _captionMouseDown;
    /// <summary>
    /// Press position in label coordinates; OnMouseMove measures the drag threshold from it and
    /// turns it into the drag offset.
    /// </summary>
    private PointF _captionMouseDownPoint = PointF.Empty;
    /// <summary>
    /// Distance from the floating form's top-left corner to the press point, in screen units, so
    /// the form keeps the same spot under the cursor.
    /// </summary>
    private SizeF _dragOffset = SizeF.Empty;

    public DockBarCaptionLabel(TabPanelCollection collection)
    {
      this.Collection = collection;
      this.Construct();
    }

    public DockBarCaptionLabel(TabPanelDockBar dockBarInstance)
    {
      this._dockBarInstance = dockBarInstance;
      this.Construct();
    }

    private void Construct()
    {
      this.TextAlignment = TextAlignment.Center;
      this.VerticalAlignment = VerticalAlignment.Top;
      this.TextColor = TabPanelColors.TextColor(true);
      this.TextBinding.BindDataContext<TabPanelDockBar>((System.Linq.Expressions.Expression<Func<TabPanelDockBar, string>>) (m => m.Text));
    }

    public TabPanelDockBar DockBarInstance
    {
      get
      {
        if (this._dockBarInstance == null)
          this._dockBarInstance = TabPanelDockBars.GetInstance(this.Collection);
        return this._dockBarInstance;
      }
    }

    private TabPanelCollection Collection { get; }

    private uint DocumentRuntimeSerialNumber
    {
      get
      {
        // Uses the collection's document when there is one, else the active document, and 0 when
        // there is no active document.
        return this.Collection != null ? this.Collection.DocumentRuntimeSerialNumber : RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0U;
      }
    }

    protected override void OnMouseEnter(MouseEventArgs e) => base.OnMouseEnter(e);

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      // Resets the cursor only when OnMouseMove left it as something other than the default.
      if (!(this.Cursor != Cursors.Default))
        return;
      this.Cursor = Cursors.Default;
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      // A right double-click, or a Ctrl double-click with the primary button, on a floating bar
      // auto-sizes its form and stops there.
      if (e.Buttons == MouseButtons.Alternate || e.Buttons == MouseButtons.Primary && e.Modifiers == Keys.Control)
      {
        if (this.IsFloating)
        {
          TabPanelDockBarFloatingForm floatingForm = this.DockBarInstance?.HasFloatingForm(this.DocumentRuntimeSerialNumber);
          if (floatingForm != null)
          {
            floatingForm.SetAutoSize();
            e.Handled = true;
            return;
          }
        }
      }
      // A plain primary double-click toggles floating unless docked windows are locked.
      if (e.Buttons != MouseButtons.Primary || TabPanelSettings.LockDockedWindows)
        return;
      this.DockBarInstance?.ToggleFloating(this.DocumentRuntimeSerialNumber);
      this.ClearDragFlags();
      this._mouseDoubleClick = Rhino.Runtime.HostUtils.RunningOnWindows;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // A press only arms a drag inside the drag area. Docked bars are floated in OnMouseMove once
      // the mouse has moved far enough.
      if (!this._mouseDoubleClick && e.Buttons == MouseButtons.Primary && this.InDragArea(e.Location))
      {
        e.Handled = true;
        this._captionMouseDown = true;
        this._captionMouseDownPoint = e.Location;
      }
      this._mouseDoubleClick = false;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      // The press state is cleared only when the primary button is among those reported.
      if ((e.Buttons & MouseButtons.Primary) != MouseButtons.Primary)
        return;
      this._captionMouseDown = false;
      // With no floating form, no drag started, so there is nothing to drop.
      if (this._floatingForm == null)
        return;
      this.Drag(e);
      this._dragInfo?.DropOnSelectedNode(this.DockBarInstance);
      this.ClearDragFlags();
    }

    private Padding DragPadding
    {
      // On macOS the leftmost 20 pixels of the caption are excluded from the drag area.
      get => Rhino.Runtime.HostUtils.RunningOnOSX ? new Padding(20, 0, 0, 0) : new Padding(0);
    }

    private bool InDragArea(PointF point)
    {
      return RectangleF.Inset((RectangleF) this.Bounds, (PaddingF) this.DragPadding).Contains(point);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      Cursor cursor = this.InDragArea(e.Location) ? Cursors.Move : Cursors.Default;
      if (this.Cursor != cursor)
        this.Cursor = cursor;
      if (this._floatingForm != null)
      {
        this.Drag(e);
      }
      else
      {
        if (!this._captionMouseDown)
          return;
        bool flag = true;
        if (this.IsDocked)
        {
          // A docked bar floats only after the mouse moves a quarter of the bar's thickness: 50
          // pixels for a side-docked caption 200 wide, or a quarter of the height when docked top
          // or bottom.
          float num = (this.IsDockedOnSide ? this.Width : this.Height) * 0.25f;
          flag = this._captionMouseDownPoint.Distance(e.Location) >= (double) num;
        }
        if (!flag)
          return;
        if (this.IsDocked)
          this.DockBarInstance?.Float(this.DocumentRuntimeSerialNumber, this.PointToScreen(e.Location));
        // For a bar that is already floating, this picks up the existing form without calling
        // Float.
        this._floatingForm = this.DockBarInstance?.HasFloatingForm(this.DocumentRuntimeSerialNumber);
        if (this._floatingForm == null)
          return;
        PointF screenImagePoint = this.PointToScreen(this._captionMouseDownPoint);
        // The press point is converted to screen coordinates so it can be compared with the form's
        // screen location.
        this._dragOffset.Width = screenImagePoint.X - this._floatingForm.Location.X;
        this._dragOffset.Height = screenImagePoint.Y - this._floatingForm.Location.Y;
        this.Drag(e);
      }
    }

    private bool IsFloating
    {
      get
      {
        TabPanelDockBar dockBarInstance = this.DockBarInstance;
        return dockBarInstance != null && dockBarInstance.DockLocation(this.DocumentRuntimeSerialNumber) == ControlBarDockLocation.Floating;
      }
    }

    private bool IsDocked
    {
      get
      {
        TabPanelDockBar dockBarInstance = this.DockBarInstance;
        // Counts as docked when there is no dock bar, so the distance threshold still applies.
        return dockBarInstance == null || !(dockBarInstance.DockLocation(this.DocumentRuntimeSerialNumber) == ControlBarDockLocation.Floating);
      }
    }

    private bool IsDockedOnSide
    {
      get
      {
        // With no dock bar, Floating is passed, which is then checked for being docked on a side.
        return TabPanelDockBars.IsDockedOnSide(this.DockBarInstance?.DockLocation(this.DocumentRuntimeSerialNumber) ?? ControlBarDockLocation.Floating);
      }
    }

    private void Drag(MouseEventArgs e)
    {
      if (this._floatingForm == null)
        return;
      if (this._dragInfo == null)
        this._dragInfo = new DockBarDragInfo(TabPanelDockSites.FromDocument(RhinoDoc.ActiveDoc));
      // Uses the global mouse position rather than e.Location, because the form moves under the
      // label while dragging.
      PointF screenPoint = Mouse.Position;
      this._dragInfo.Track(screenPoint);
      screenPoint.X -= this._dragOffset.Width;
      screenPoint.Y -= this._dragOffset.Height;
      this._floatingForm.Location = new Point((int) screenPoint.X, (int) screenPoint.Y);
    }

    private void ClearDragFlags()
    {
      this._captionMouseDown = false;
      this._dragOffset = SizeF.Empty;
      this._floatingForm = (TabPanelDockBarFloatingForm) null;
      this._dragOffset = SizeF.Empty;
      this._dragInfo?.Dispose();
      this._dragInfo = (DockBarDragInfo) null;
      // After a drag or toggle that leaves the bar floating, focus returns to the main window.
      if (!this.IsFloating)
        return;
      RhinoApp.SetFocusToMainWindow();
    }
  }
}
