/*
 * Shows a toolbar as a borderless pop-up placed below a clicked button, and lets the user drag it
 * by its top strip to turn it into a floating tab panel. FlyOutToolBarControl builds the pop-up,
 * calls the source control's will-show, did-show and did-close hooks, forwards script events, then
 * shows it. The pop-up stops auto-closing while its own toolbar opens a nested flyout, and closes
 * itself once that flyout closes. A press in the caption, a move of at least two pixels and a
 * release form the drag, which ends by floating the toolbar and closing the pop-up.
 */
using Rhino.UI.TabPanels;
using System;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.RuiIo.Controls
{
  class RuiToolBarFlyoutControl : BorderlessPopUpForm
  {
    /// <summary>
    /// True from a primary press inside the caption strip until the next primary release.
    /// </summary>
    bool _tackingMouse;
    /// <summary>
    /// Becomes true once the pointer has moved at least two pixels from the press point.
    /// </summary>
    bool _isDragging = false;

    public static RuiToolBarFlyoutControl FlyOutToolBarControl(
      RuiToolBarControl fromControl, 
      RuiToolBar toolBar, 
      RectangleF itemScreenRectangle,
      System.Action<object, RuiToolBarControl.RunScriptEventArgs, bool> onRunScript)
    {
      RuiToolBarFlyoutControl flyout = new RuiToolBarFlyoutControl(toolBar);
      // The top-left corner sits at the item's bottom-left, in screen coordinates.
      flyout.Location = new Point(
        (int)itemScreenRectangle.Left, 
        (int)itemScreenRectangle.Bottom
      );

      // DoWhenClosed actions
      flyout.Closed += (s, e) =>
      {
        fromControl?.OnFlyOutDidClose();
      };

      fromControl?.OnWillShowFlyOut();

      flyout.Owner = fromControl?.ParentWindow ?? RhinoEtoApp.MainWindow;

      // The bool tells the caller whether the script is about to run (false) or has run (true).
      if (null != onRunScript)
      {
        flyout.ContentToolBarControl.WillRunScript += (s, e) =>
        {
          onRunScript(s, e, false);
        };
        flyout.ContentToolBarControl.DidRunScript += (s, e) =>
        {
          onRunScript(s, e, true);
        };
      }

      flyout.Show(Rhino.RhinoDoc.ActiveDoc);
      fromControl?.OnDidShowFlyOut();

      return flyout;
    }

    PointF _mouseDownPoint = PointF.Empty;
    SizeF _dragOffset = SizeF.Empty;
    private RuiToolBarFlyoutControl(RuiToolBar toolBar)
    {
      if (null == toolBar) { throw new ArgumentNullException(nameof(toolBar)); }

      ContentToolBar = toolBar;
      BackgroundColor = RuiControls.PopUpCaptionColor;

      // Keeps the grid roughly square. For 10 items: rows = ceil(sqrt 10) = 4, columns start at
      // 10/4 = 2 and grow to 3 so that 4*3 >= 10. An empty toolbar still gets 1 by 1.
      int approxRows = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(toolBar.Collection.Count)));
      int approxColumns = Math.Max(1, toolBar.Collection.Count / approxRows);
      while (approxRows * approxColumns < toolBar.Collection.Count) { ++approxColumns; }

      Size buttonSize = RuiControls.ToolBarButtonSize(false);

      ContentToolBarControl = new RuiToolBarControl(toolBar)
         {
           Width = buttonSize.Width * approxRows,
           Height = buttonSize.Height * approxColumns,
           BackgroundColor = RuiControls.BackgroundColor
         };

      // The top padding leaves a CaptionHeight strip in the pop-up's own colour above the toolbar,
      // which serves as the drag handle.
      Panel contentPanel = new Panel
      {
        Padding = new Padding(2, CaptionHeight, 2, 2),
        BackgroundColor = BackgroundColor,
        Content = ContentToolBarControl
      };

      Content = contentPanel;

      ContentToolBarControl.WillShowFlyOut += OnWillShowFlyOut;
      ContentToolBarControl.FlyOutDidClose += OnFlyOutDidClose;
    }

    int CaptionHeight => 10;

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      Focus();
      ContentToolBarControl.Focus();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (MouseButtons.Primary == e.Buttons)
      {
        // Only presses in the caption strip start tracking. The stored offset keeps the grab point
        // fixed relative to the window while dragging.
        if (e.Location.Y < CaptionHeight)
        {
          _mouseDownPoint = PointToScreen(e.Location);
          _dragOffset.Width = _mouseDownPoint.X - Location.X;
          _dragOffset.Height = _mouseDownPoint.Y - Location.Y;
          _tackingMouse = true;
          _isDragging = false;
        }
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      try
      {
        // Tests the primary bit with a mask, while OnMouseDown requires exactly the primary
        // button.
        if (0 != ((int)e.Buttons & (int)MouseButtons.Primary))
        {
          if (_isDragging) 
          { 
            DragWindow(e);
            // Float the toolbar in its own tab panel
            TabPanelCollection panels = new TabPanelCollection(0, TabPanelCollecitonType.Anything);
            panels.AddToolBar(ContentToolBar, Guid.Empty, Guid.Empty);
            // The toolbar is floated at the pop-up's last position and size, then the pop-up
            // closes.
            panels.Float(0, TabPanels.TabPanels.ToOSScreenPoint(Location), this.Bounds.Size);
            Close();
          }
          _isDragging = _tackingMouse = false;
        }
      }
      catch(Exception)
      {
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      try
      {
        if (_tackingMouse)
        {
          if (!_isDragging)
          {
            PointF mouseScreen = PointToScreen(e.Location);
            // The two-pixel threshold keeps a plain click in the caption from moving the window.
            _isDragging = RuiControls.Distance(mouseScreen, _mouseDownPoint) >= 2.0f;
            if (_isDragging) { Cursor = Cursors.Move; }
          }
          if (_isDragging) { DragWindow(e); }
        }
      }
      catch(Exception)
      {
      }
    }

    private void OnFlyOutDidClose(object sender, EventArgs e)
    {
      ContentToolBarControl.WillShowFlyOut -= OnWillShowFlyOut;
      ContentToolBarControl.FlyOutDidClose -= OnFlyOutDidClose;

      // The handlers are removed so this runs once. The pop-up then closes too, unless AutoClose
      // is on or the form is not loaded and visible.
      if (!AutoClose && Loaded && Visible) { Close(); }
    }

    private void OnWillShowFlyOut(object sender, EventArgs e)
    {
      // Keeps this pop-up from auto-closing while its toolbar shows a nested flyout.
      AutoClose = false;
    }

    /// <summary>
    /// Moves the window so the pointer stays at the same offset from its top-left corner as when
    /// the drag began.
    /// </summary>
    void DragWindow(MouseEventArgs e)
    {
      PointF eloc = PointToScreen(e.Location);
      eloc.X -= _dragOffset.Width;
      eloc.Y -= _dragOffset.Height;
      Location = new Point((int)eloc.X, (int)eloc.Y);
    }

    public RuiToolBar ContentToolBar { get; }
    public RuiToolBarControl ContentToolBarControl { get; }
  }
}
