/*
 * Hosts one dock site's bands as an Eto panel that either lays them out in a table with one
 * resizer per band or, when the controller is set to auto-hide, shows a collapsed strip that can
 * pop one bar out into a separate expanded host form. Band add/remove and hidden-state events from
 * the controller rebuild the content. OnCalcFixedLayout reports the site's size to the host layout
 * from DockSiteSize, which CreateContent recomputes on every rebuild. Each instance registers
 * itself in a static table by serial number so MessageFromCore can route core messages to it.
 * Mouse handlers turn a drag on a band gripper into floating the bar and tracking it over dock
 * targets.
 */
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.InteropServices;
using Color = Eto.Drawing.Color;
using Size = Eto.Drawing.Size;


namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class TabPanelDockSiteControl : BasePanel, IControlBarNotifictions
  {

    #region Properties 

    /// <summary>
    /// Serial numbers come from a shared static counter that starts at 100 and is pre-incremented,
    /// so the first control gets 101; the number keys ControlList and the messages core sends.
    /// </summary>
    public uint RuntimeSerialNumber { get; } = ++_nextRuntimeSerialNumber;

    #endregion

    #region Constructor

    internal TabPanelDockSiteControl(TabPanelDockSite controller)
    : base(true)
    {
      // Reserve a resizer-width gap on the left edge for a left site, on the right edge for a
      // right site, and on both horizontal edges for top and bottom sites; OnCalcFixedLayout adds
      // Padding.Horizontal back into side-docked widths.
      int s = DockSiteResizer.ResizerWidth;
      switch (controller.DockLocation)
      {
        case ControlBarDockLocation.Left:
          this.Padding = new Eto.Drawing.Padding(s, 0, 0, 0);
          break;
        case ControlBarDockLocation.Right:
          this.Padding = new Eto.Drawing.Padding(0, 0, s, 0);
          break;
        case ControlBarDockLocation.Top:
        case ControlBarDockLocation.Bottom:
          this.Padding = new Eto.Drawing.Padding(s, 0, s, 0);
          break;
      }
      this.Controller = controller;
      // Registration lets MessageFromCore find this control by serial number; Dispose and the
      // Dealloc message remove it again.
      ControlList[this.RuntimeSerialNumber] = this;
      // Seeds DockSiteSize from the current band sizes, clamping negatives to zero, so a size
      // exists before the first CreateContent, which resets it and also counts resizer widths.
      this.Controller.Iterate((int index, DockSiteBand band) =>
      {
        DockSiteSize += Math.Max(band.Size, 0);
        return true;
      });
      // Band changes before load need no rebuild here because OnLoad calls RecalcLayout itself.
      controller.BandAdded += (s, e) =>
      {
        if (this.Loaded)
          this.RecalcLayout();
      };
      controller.BandRemoved += (s, e) =>
      {
        if (this.Loaded)
          this.RecalcLayout();
      };
      // Hiding or showing rebuilds even when not loaded: every band control is reset first so
      // CreateContent makes fresh ones, then Rhino's overall layout is recomputed for the new
      // size.
      controller.HiddenChanged += (s, e) =>
      {
        this.Controller.Iterate((index, band) =>
        {
          band.ResetBandControl();
        });
        this.SetContent();
        TabPanelDockBars.RecalculateRhinoLayout(this.Document);
      };

    }
    private Eto.Forms.Control _menuBar;
    private ExpandedDockSiteHost _autoForm;
    /// <summary>
    /// Only records visibility; the layout is rebuilt only once a menu bar control exists.
    /// </summary>
    internal void ShowMenuBar(bool show)
    {
      _showMenuBar = show;
      if (_menuBar != null)
        this.RecalcLayout();
    }
    /// <summary>
    /// A zero handle is ignored and leaves any earlier menu bar in place.
    /// </summary>
    internal void CreateMenuBar(IntPtr hwnd)
    {
      if (hwnd != IntPtr.Zero)
      {
        _menuBar = Rhino.UI.Runtime.PlatformServiceProvider.Service.ToEtoControl(hwnd);
        this.RecalcLayout();
      }
    }

    private bool _showMenuBar = true;
    /// <summary>
    /// The menu bar is laid out, and counted in height, only for a top-docked site (see
    /// CreateContent and OnCalcFixedLayout).
    /// </summary>
    internal bool IncludeMenuBar => _menuBar != null && _showMenuBar;
    protected override void OnLoad(EventArgs e)
    {
      this.RecalcLayout();
      base.OnLoad(e);
    }

    internal void RecalcLayout()
    {
      this.SetContent();
    }

    /// <summary>
    /// Returns the docked extent with the other axis at short.MaxValue. Auto-hide reports only the
    /// collapsed strip. Example: a left site with DockSiteSize 208 and a resizer width of 4 reports
    /// width 212; a top site with DockSiteSize 120 and a 20-unit menu bar reports height 140.
    /// </summary>
    internal Eto.Drawing.Size OnCalcFixedLayout(Eto.Drawing.Size size)
    {
      if (this.Controller.AutoHide)
      {
        if (TabPanelDockBars.IsDockedOnSide(Controller.DockLocation))
          return new Size(AutoExpandDockSiteControl.ControlWidth + Padding.Horizontal, short.MaxValue);
        return new Size(short.MaxValue, AutoExpandDockSiteControl.ControlWidth);
      }
      if (TabPanelDockBars.IsDockedOnSide(Controller.DockLocation))
      {
        size.Width = (int)this.DockSiteSize + Padding.Horizontal;
        size.Height = short.MaxValue;
      }
      else
      {
        size.Width = short.MaxValue;
        size.Height = (int)DockSiteSize;
      }
      if (Controller.DockLocation == ControlBarDockLocation.Top && IncludeMenuBar && _menuBar.Height > 0)
      {
        size.Height += _menuBar.Height;
      }
      return size;
    }

    /// <summary>
    /// Only one expanded form exists at a time, since any previous one is closed first; the new
    /// form is placed from this control's screen rectangle and owned by the parent window.
    /// </summary>
    internal void Expand(TabPanelDockBar dockBarToShow, float dockSiteBandSize, Guid activateTabWithId)
    {
      this.CloseExpanded();
      var clientRect = this.RectangleToScreen(new Eto.Drawing.RectangleF(0, 0, this.Width, this.Height));
      var form = new ExpandedDockSiteHost(this, dockBarToShow, dockSiteBandSize, clientRect)
      {
        Owner = ParentWindow,
      };
      this._autoForm = form;
      form.SetContent(CreateContent(dockBarToShow, activateTabWithId));
      // The identity check keeps a late Closed event from an older form from clearing the
      // reference to a newer one.
      form.Closed += (s, e) =>
      {
        if (this._autoForm == form)
          this._autoForm = null;
      };
      form.Show();
    }

    internal void CloseExpanded()
    {
      // The field is cleared before closing so the Closed handler and any re-entrant call already
      // see no current form.
      var f = this._autoForm;
      this._autoForm = null;
      if (f is null)
        return;

      f.CloseNow();
    }

    /// <summary>
    /// Every rebuild closes the expanded form first, so an auto-hide pop-out does not stay open
    /// across a content change.
    /// </summary>
    internal void SetContent()
    {
      CloseExpanded();
      if (this.Controller.AutoHide)
      {
        this.Content = new AutoExpandDockSiteControl(this)
        {
          Size = ClientSize
        };
      }
      else
      {
        this.Content = CreateContent();
      }
    }
    public float DockSiteSize { get; internal set; }
    #endregion

    #region Control Collection




    #region Combined dock site / control content

    /// <summary>
    /// Returns null when no dock bar is given; an empty Guid leaves the collection's per-document
    /// selection unchanged.
    /// </summary>
    Eto.Forms.Control CreateContent(TabPanelDockBar dockBarToShow, Guid activateTabWithId)
    {
      var content = dockBarToShow?.Content(DocumentRuntimeSerialNumber);
      if (dockBarToShow?.Collection != null && !activateTabWithId.IsEmpty())
      {
        dockBarToShow.Collection.State(DocumentRuntimeSerialNumber).SelectedItemId = activateTabWithId;
      }
      return content;
    }

    Eto.Forms.Control CreateContent()
    {
      // DockSiteSize is rebuilt from zero here; with no bands it stays 0 and the content becomes
      // null.
      this.DockSiteSize = 0;
      if (this.Controller.BandCount < 1)
        return null;

      var table = new Eto.Forms.TableLayout()
      {
        Padding = 0,
        Spacing = new Size(0, 0),
      };

      bool onSide = TabPanelDockBars.IsDockedOnSide(Controller.DockLocation);
      // Side sites put every band and resizer in one row that fills the height; top and bottom
      // sites give each band and each resizer its own row.
      var row = onSide ? new Eto.Forms.TableRow() { ScaleHeight = true } : null;

      if (Controller.DockLocation == ControlBarDockLocation.Top && IncludeMenuBar)
      {
        table.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(_menuBar, true)));
      }

      // Resizers go before the band on right sites and after it on left sites, in a row above on
      // bottom sites and a row below on top sites, one per band.
      Controller.Iterate((bandIndex, band) =>
      {
        switch (Controller.DockLocation)
        {
          case ControlBarDockLocation.Right:
            row.Cells.Add(new DockSiteResizer(band));
            break;
          case ControlBarDockLocation.Bottom:
            table.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(new DockSiteResizer(band), true)));
            break;
        }

        // An existing band control is given its new index before CreateBandControl is called.
        band.Control?.SetBandIndex(bandIndex);
        var c = band.CreateBandControl(bandIndex);
        // A band without a size takes its control's preferred width (side) or height (top/bottom),
        // falling back to 80 when that is also under 1.
        if (band.Size < 1)
        {
          var pz = c.GetPreferredSize();
          band.Size = (onSide ? pz.Width : pz.Height);
          if (band.Size < 1)
            band.Size = 80;
        }
        if (band.Size > 0.999)
        {
          if (onSide)
            c.Width = (int)band.Size;
          else
            c.Height = (int)band.Size;
        }
        // Example: bands of 200 and 150 with a resizer width of 4 give DockSiteSize 358.
        this.DockSiteSize += band.Size + DockSiteResizer.ResizerWidth;
        if (row is null)
        {
          table.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell { Control = c, ScaleWidth = true }) { ScaleHeight = false });
        }
        else
        {
          row.Cells.Add(new Eto.Forms.TableCell { Control = c, ScaleWidth = false });
        }

        switch (Controller.DockLocation)
        {
          case ControlBarDockLocation.Left:
            row.Cells.Add(new DockSiteResizer(band));
            break;
          case ControlBarDockLocation.Top:
            table.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(new DockSiteResizer(band), false)));
            break;
        }

        return true;
      });

      // The side row is added only after every band and resizer has been placed in it.
      if (row is not null)
        table.Rows.Add(row);

      return table;
    }

    #endregion

    #endregion

    #region DataMembers



    internal TabPanelDockSite Controller { get; }

    #endregion

    #region Delegates

    protected static uint _nextRuntimeSerialNumber = 100;

    private static ConcurrentDictionary<uint, TabPanelDockSiteControl> ControlList { get; } = new ConcurrentDictionary<uint, TabPanelDockSiteControl>();

    /// <summary>
    /// Removal from ControlList happens even when disposing is false; the expanded form is closed
    /// only on explicit disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        CloseExpanded();
      }
      base.Dispose(disposing);
      ControlList.TryRemove(RuntimeSerialNumber, out _);
    }
    /// <summary>
    /// Needs a serial number of a registered control and a message that is a defined
    /// EtoPanelMessage, otherwise it returns; only Dealloc acts, clearing loaded content, disposing
    /// the controller and unregistering the control.
    /// </summary>
    internal static void MessageFromCore(Rhino.Runtime.NamedParametersEventArgs args)
    {
      if (!args.TryGetUnsignedInt("runtimeSerialNumber", out uint sn))
        return;

      if (!ControlList.TryGetValue(sn, out TabPanelDockSiteControl control) || control is null)
        return;

      if (!args.TryGetInt("message", out int msg) || !Enum.IsDefined(typeof(TabPanelCollections.EtoPanelMessage), msg))
        return;

      args.WindowRuntimeSerialNumber();
      switch (msg)
      {
        case (int)TabPanelCollections.EtoPanelMessage.Dealloc:
          if (control.Loaded)
            control.Content = null;
          control.Controller.Dispose();
          if (ControlList.ContainsKey(control.RuntimeSerialNumber))
            ControlList.TryRemove(control.RuntimeSerialNumber, out _);
          break;
      }
    }
    #endregion



    #region IControlBarExtensions

    /// <summary>
    /// The control-bar notifications do nothing here; minimum sizes are all zero and docking drags
    /// are always allowed.
    /// </summary>
    public void LocationChanged(ControlBarDockLocation location)
    {

    }

    public void FloatingStateChanged(bool isFloating)
    {

    }

    public void CalcControlBarMinSizes(out System.Drawing.Size floatingSize, out System.Drawing.Size dockedVertSize, out System.Drawing.Size dockedHorizontalSize, out int tabHeight)
    {
      floatingSize = dockedVertSize = dockedHorizontalSize = new System.Drawing.Size(0, 0);
      tabHeight = 0;
    }
    public bool OnDockContextStartDrag(bool start)
    {
      return true;
    }

    public void OnToggleDocking(bool start)
    {

    }

    public void OnStartTracking(bool doneTracking)
    {

    }

    public void OnShowDockBar(uint showArgs)
    {

    }


    #endregion

    #region gripper drag information 

    TabPanelDockBar _mouseOverGripper;
    /// <summary>
    /// The gripper recorded here is what OnMouseDown picks up as the drag source.
    /// </summary>
    internal void MouseEnteredGripper(TabPanelDockBar dockBarInstance)
    {
      _mouseOverGripper = dockBarInstance;
      this.DebugMessage("MouseEnteredGripper");
    }
    /// <summary>
    /// Clears only when leaving the recorded gripper, so an enter on another gripper that arrives
    /// before this leave is kept.
    /// </summary>
    internal void MouseLeftGripper(TabPanelDockBar dockBarInstance, bool clearTrackingFlags)
    {
      this.DebugMessage("MouseLeftGripper");
      if (_mouseOverGripper == dockBarInstance)
      {
        _mouseOverGripper = null;
        if (clearTrackingFlags)
          this.ClearTrackingFlags();
      }
    }

    protected override void OnMouseLeave(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseLeave(e);
    }

    private void DebugMessage(string message)
    {
    }
    TabPanelDockBar _mouseDownGripper;
    Eto.Drawing.PointF _mouseDownPoint = Eto.Drawing.PointF.Empty;
    bool _mouseWentDown;
    TabPanelDockBarFloatingForm _floatingPanelToDrag;
    DockBarDragInfo _gripperDragInfo;


    /// <summary>
    /// Arms a drag only for the primary button over a gripper while docked windows are unlocked;
    /// the drag itself starts in OnMouseMove.
    /// </summary>
    protected override void OnMouseDown(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseDown(e);
      DebugMessage("OnMouseDown");
      if (_mouseOverGripper != null && !TabPanelSettings.LockDockedWindows && e.Buttons == Eto.Forms.MouseButtons.Primary)
      {
        e.Handled = true;
        _mouseDownGripper = _mouseOverGripper;
        _mouseDownPoint = e.Location;
        _mouseWentDown = true;
        this.Cursor = Eto.Forms.Cursors.Move;
      }
    }

    /// <summary>
    /// Ends an active drag once the primary button is no longer down, so a release not seen by
    /// OnMouseUp does not leave the panel following the mouse.
    /// </summary>
    void ValidateGripperDragInfo()
    {
      if (_gripperDragInfo != null)
      {
        var buttons = Eto.Forms.Mouse.Buttons;
        if (!buttons.HasFlag(Eto.Forms.MouseButtons.Primary))
          this.ClearTrackingFlags();
      }
    }
    /// <summary>
    /// An active drag follows the mouse; an armed one starts only after the pointer moves at least
    /// 2 units from the press point, so a plain click does not float the bar.
    /// </summary>
    protected override void OnMouseMove(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseMove(e);
      ValidateGripperDragInfo();
      if (_floatingPanelToDrag != null)
      {
        DragGripper(e);
      }
      else if (_mouseDownGripper != null && _mouseWentDown)
      {
        e.Handled = true;
        var buttons = e.Buttons;
        if (buttons.HasFlag(Eto.Forms.MouseButtons.Primary) && _mouseDownPoint.Distance(e.Location) >= 2)
          this.StartDrag(e);
      }
    }
    /// <summary>
    /// Moves the panel to the release point, drops it on the target the tracker selected, then
    /// resets all drag state.
    /// </summary>
    protected override void OnMouseUp(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseUp(e);
      DebugMessage("OnMouseUp");
      var buttons = e.Buttons;

      if (buttons.HasFlag(Eto.Forms.MouseButtons.Primary))
      {
        e.Handled = true;
        this.DragGripper(e);
        _gripperDragInfo?.DropOnSelectedNode(_mouseDownGripper);
        this.ClearTrackingFlags();
      }

    }
    public uint DocumentRuntimeSerialNumber => Controller.DockSites.DocumentRuntimeSerialNumber;

    public Rhino.RhinoDoc Document => Controller.DockSites.Document;

    /// <summary>
    /// Floats and shows the bar at the screen point and relayouts Rhino before fetching its
    /// floating form; without one the drag is abandoned.
    /// </summary>
    void StartDrag(Eto.Forms.MouseEventArgs e)
    {
      if (TabPanelSettings.LockDockedWindows || _mouseDownGripper is null)
        return;

      var p = this.PointToScreen(e.Location);

      _mouseDownGripper?.Float(DocumentRuntimeSerialNumber, p);
      _mouseDownGripper?.Show(DocumentRuntimeSerialNumber, true);
      TabPanelDockBars.RecalculateRhinoLayout(this.Document);
      _floatingPanelToDrag = _mouseDownGripper?.HasFloatingForm(DocumentRuntimeSerialNumber);

      if (_floatingPanelToDrag is null)
      {
        this.ClearTrackingFlags();
        return;
      }
      _gripperDragInfo = new DockBarDragInfo(Controller.DockSites);
      DragGripper(e);
    }

    /// <summary>
    /// Keeps the floating form's left edge 6 units left of the cursor and feeds the same screen
    /// point to the dock-target tracker.
    /// </summary>
    private void DragGripper(Eto.Forms.MouseEventArgs e)
    {
      if (this._floatingPanelToDrag is not null)
      {
        e.Handled = true;
        var clientPoint = this.PointToScreen(e.Location);

        _floatingPanelToDrag.Location = new Eto.Drawing.Point((int)clientPoint.X - 6, (int)clientPoint.Y);
        _gripperDragInfo.Track(this.PointToScreen(e.Location));
      }
    }

    /// <summary>
    /// Also works with no drag in progress, since the tracker calls are null-conditional.
    /// </summary>
    private void ClearTrackingFlags()
    {
      _mouseWentDown = false;
      _mouseDownPoint = Eto.Drawing.PointF.Empty;
      _mouseDownGripper = null;
      _floatingPanelToDrag = null;
      _gripperDragInfo?.StopTracking();
      _gripperDragInfo?.Dispose();
      _gripperDragInfo = null;
      this.Cursor = Eto.Forms.Cursors.Default;
    }

    #endregion
  }
}
