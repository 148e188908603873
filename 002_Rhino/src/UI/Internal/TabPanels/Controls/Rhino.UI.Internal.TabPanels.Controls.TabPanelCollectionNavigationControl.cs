/*
 * Lays out a collection's tab strip according to where the collection is docked, and supplies the
 * small drawable controls around it: a grip that floats and drags the collection, a close button,
 * icon buttons and a gear button. The navigation control builds its child controls and subscribes
 * to the collection's item events and the state's dock-location event. It then rebuilds its
 * Content through SetContent whenever the layout must change. The grip control tracks a press, a
 * drag and a release through fields shared across its mouse handlers, and clears them once the
 * drop is done.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Internal type for use by TabPanel infrastructure only.
  /// </summary>
  internal class TabPanelCollectionNavigationControl : Panel
  {
    /// <summary>
    /// Read once into a static, so layout code branches on a fixed value instead of asking the host
    /// on every call.
    /// </summary>
    private static bool RunningOnOSX { get; } = HostUtils.RunningOnOSX;

    /// <summary>
    /// All child controls are created before SetHooks and SetContent, because SetContent reads
    /// TabControl, Gear, CloseButton and FloatingDragControl. A popped-up control shows bitmap-only
    /// tabs and no gear.
    /// </summary>
    public TabPanelCollectionNavigationControl(TabPanelCollection collection, TabPanelCollectionState state, bool poppedUp)
    {
      Controller = collection;
      ControllerState = state;
      this.IsPoppedUp = poppedUp;

      CaptionLabel = new DockBarCaptionLabel(Controller);
      // The caption follows the Name of whichever TabPanelCollection is the DataContext, one way
      // only.
      CaptionLabel.TextBinding.BindDataContext<TabPanelCollection>(c => c.Name, DualBindingMode.OneWay);

      var iconSize = TabPanelSettings.GearIconSize;
      Gear = new TabPanelGearButton(iconSize);
      Gear.Clicked += (s, e) => TabPanelCollectionNavigationOptionsForm.Display(Gear, ControllerState, false, PointF.Empty);

      CloseButton = new TabPanelCloseButton(iconSize);
      // Passing false to Show hides the collection for the document that owns this state.
      CloseButton.Clicked += (s, e) => Controller.Show(ControllerState.DocumentRuntimeSerialNumber, false);

      FloatingDragControl = new DragFloatingContainerControl(Controller, ControllerState, iconSize);

      TabControl = new TabControl(collection, state, false);

      if(this.IsPoppedUp)
      {
          TabControl.DisplayStyle = TabControlDisplayStyle.Bitmap;
          TabControl.ShowGearButton = false;
      }

      // Hooks are attached before the first layout, so items added from here on reach TabControl.
      SetHooks(true);

      SetContent();
    }

    public bool IsPoppedUp { get; }


    /// <summary>
    /// Handlers are removed first, so the collection and state stop calling into this control once
    /// it is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      SetHooks(false);
      base.Dispose(disposing);
    }

    /// <summary>
    /// Always unsubscribes before subscribing, so calling with true twice never doubles a handler,
    /// and calling with false only removes them.
    /// </summary>
    void SetHooks(bool set)
    {
      Controller.ItemAdded -= OnItemAddedToController;
      Controller.ItemRemoved -= OnItemRemovedFromController;
      Controller.ItemMoved -= OnItemMovedInController;
      ControllerState.DockLocationChanged -= OnControllerStateDockLocationChanged;

      if (set)
      {
        Controller.ItemAdded += OnItemAddedToController;
        Controller.ItemRemoved += OnItemRemovedFromController;
        Controller.ItemMoved += OnItemMovedInController;
        ControllerState.DockLocationChanged += OnControllerStateDockLocationChanged;
      }
    }

    TabPanelCollectionState ControllerState { get; }

    /// <summary>
    /// Does nothing until the control is Loaded, because OnLoadComplete builds the content at that
    /// point. True rebuilds the whole layout, and false only repaints.
    /// </summary>
    internal void UpdateTabControl(bool recalculateLayout)
    {
      if (Loaded)
      {
        if (recalculateLayout)
          SetContent();
        else
          Invalidate();
      }
    }

    /// <summary>
    /// Each call builds a new layout object and replaces Content with it. The steps run in order:
    /// force floating for popped-up controls, recompute the tab metrics, then choose a layout from
    /// the dock location.
    /// </summary>
    void SetContent()
    {
      int size = 0;

      // A popped-up control is always laid out as floating, whatever dock location the state
      // holds.
      if (IsPoppedUp && TabControl.DockLocation != ControlBarDockLocation.Floating)
        TabControl.DockLocation = ControlBarDockLocation.Floating;

      // The dirty flag is set first, so CalculateWidthAndHeight recomputes the metrics rather than
      // reusing earlier ones.
      TabControl.IsDirty = true;
      TabControl.CalculateWidthAndHeight();

      // The strip's own gear shows only for a normal, non-popped-up collection that is not a side
      // bar.
      TabControl.ShowGearButton = !IsPoppedUp && !Controller.IsSideBar;
      TabControl.ShowCloseButton = false;

      var dockLocation = IsPoppedUp ? ControlBarDockLocation.Floating : ControllerState.DockLocation;
      switch (dockLocation)
      {
        case ControlBarDockLocation.Bottom:
        case ControlBarDockLocation.Top:
          // Top and bottom docking put the tab control in one horizontally scaled cell and use the
          // frame color for the buttons.
          CloseButton.UseFrameColor = Gear.UseFrameColor = true;
          var table1 = new TableLayout()
          {
            Padding = Padding.Empty,
            Spacing = new Size(size, 0),
          };
          table1.Rows.Add(new TableRow(new TableCell(TabControl, true)));
          Content = table1;
          break;
        case ControlBarDockLocation.Left:
        case ControlBarDockLocation.Right:
          CloseButton.UseFrameColor = Gear.UseFrameColor = false;
          // With ForceVerticalToTop, the tab control sits in an inner table, and the outer table
          // adds SeparatorPadding above it so the tabs start below a gap at the top.
          if (ControllerState.ForceVerticalToTop)
          {

            var table2_1 = new TableLayout()
            {
              Padding = new Padding(0, TabPanelCollectionControl.SeparatorPadding, 0, 0),
              Spacing = new Size(0, 0),
            };

            table2_1.Rows.Add(
              new TableLayout(
                new TableRow(
                  new TableCell(TabControl, true)
                )
              )
              {
                Padding = Padding.Empty,
                Spacing = new Size(size, 0)
              }
            );
            Content = table2_1;
          }
          else
          {
            var table2 = new TableLayout()
            {
              Padding = Padding.Empty,
              Spacing = new Size(0, 0),
            };
            // ScaleHeight lets the single row take all the vertical space of a side dock.
            table2.Rows.Add(new TableRow(TabControl) { ScaleHeight = true });
            Content = table2;
          }
          break;
        case ControlBarDockLocation.Floating:
          CloseButton.UseFrameColor = Gear.UseFrameColor = true;
          // No side borders are drawn while floating.
          FloatingDragControl.DrawBorderOnSide = null;
          CloseButton.DrawBorderOnSide = null;
          // The tab control's own close button appears only for a floating, non-popped-up,
          // non-side-bar collection, and never on macOS.
          TabControl.ShowCloseButton = !IsPoppedUp && !Controller.IsSideBar && !RunningOnOSX;
          var basePanel = new BasePanel(true)
          {
            Padding = Padding.Empty
          };

          // On macOS the tab control is wrapped in a BasePanel. Elsewhere it goes straight into
          // the cell. Both IsPoppedUp branches build the same row, so only RunningOnOSX decides
          // which one.
          if (RunningOnOSX)
          {
            basePanel.Content = TabControl;
          }
          TableRow row;
          if (IsPoppedUp)
          {
            row = RunningOnOSX
            ? new TableRow(new TableCell(basePanel, true))
            : new TableRow(new TableCell(TabControl, true));
          }
          else
          {
            row = RunningOnOSX
                ? new TableRow(new TableCell(basePanel, true))
                : new TableRow(new TableCell(TabControl, true));
          }
          // A 2-pixel top padding separates the floating strip from the window edge.
          var tableLayout = new BaseTableLayout(true)
          {
            Padding = new Padding(0, 2, 0, 0),
            Spacing = new Size(0, 0),
            Rows = { row }
          };
          Content = tableLayout;

          break;
        // Any other location leaves the existing Content unchanged.
        default:
          // invalid!
          return;
      }
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // Content is null after OnUnLoad, or when no layout has been built yet, so it is rebuilt
      // when the control loads again.
      if (Content == null)
        SetContent();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      // Drops the layout on unload; OnLoadComplete restores it through SetContent.
      Content = null;
    }

    internal TabControl TabControl { get; }

    /// <summary>
    /// A panel for one collection item. It turns a primary-button press on itself, its label or its
    /// image into a Clicked event.
    /// </summary>
    class NavigationItem : Panel
    {
      public NavigationItem(TabPanelCollectionItem item)
      {
        CollectionItem = item;

        Text = new Label
        {
          Text = item.LocalizedText,
          Wrap = Eto.Forms.WrapMode.None,
          ToolTip = item.LocalizedText
        };
        Image = new ImageView
        {
          Image = item.Image,
          ToolTip = item.LocalizedText
        };
        ToolTip = item.LocalizedText;
        Text.MouseDown += OnMouseDown;
        Image.MouseDown += OnMouseDown;
        MouseDown += OnMouseDown;

        Content = new TableLayout
        {
          Padding = Padding.Empty,
          Spacing = new Size(2, 0),
          Rows =
            {
              Image
            }
        };
      }

      public event EventHandler Clicked;

      void OnMouseDown(object sender, MouseEventArgs e)
      {
        // Clicked fires on the press, not the release, and only for the primary button.
        if (e.Buttons == MouseButtons.Primary)
          Clicked?.Invoke(this, e);
      }

      public bool Selected
      {
        // Deselecting reads Parent.BackgroundColor, so the item must have a parent when Selected
        // is set to false.
        set { Text.BackgroundColor = BackgroundColor = value ? TabPanelColors.HotBackgroundColor : Parent.BackgroundColor; }
      }

      public Guid Id
      {
        get { return CollectionItem.Id; }
      }

      public Label Text { get; }

      public ImageView Image { get; }

      public TabPanelCollectionItem CollectionItem { get; }
    }

    TabPanelGearButton Gear { get; }

    TabPanelCloseButton CloseButton { get; }

    DragFloatingContainerControl FloatingDragControl { get; }

    public TabPanelCollection Controller { get; }

    Label CaptionLabel { get; }

    // gets called when a tab item is added
    public void Add(TabPanelCollectionItem item)
    {

      // A null item is ignored.
      if (item != null)
      {
        TabControl?.Add(item);
      }
    }

    /// <summary>
    /// The event's sender is the added item, not the collection. Nothing happens once the state is
    /// disposed.
    /// </summary>
    void OnItemAddedToController(object sender, EventArgs e)
    {
      var item = sender as TabPanelCollectionItem;
      if (item != null && !ControllerState.IsDisposed)
      {
        Add(item);
        TabControl.MakeDirty();

        // When the first item arrives, the enclosing collection control rebuilds its own layout.
        // For example, an empty collection receives one item, so Count is 1 and the parent's
        // SetContent runs.
        if (Controller.Items.Count == 1)
          GetCollectionControl()?.SetContent();

        // If nothing is selected, the first item becomes the selection, so a newly filled
        // collection always shows a page.
        if (ControllerState.SelectedItem == null && Controller.Count > 0)
          ControllerState.SelectedItem = Controller.Items[0];
      }
    }

    /// <summary>
    /// Walks up the parent chain to the nearest TabPanelCollectionControl. It returns null when
    /// there is none, for example before the control is parented.
    /// </summary>
    TabPanelCollectionControl GetCollectionControl()
    {
      var parent = Parent;
      while (parent != null)
      {
        var collectionControl = parent as TabPanelCollectionControl;
        if (collectionControl != null)
          return collectionControl;
        parent = parent.Parent;
      }
      return null;
    }

    void OnItemRemovedFromController(object sender, EventArgs e)
    {
      // The sender is the removed item; a sender of any other type is ignored.
      var item = sender as TabPanelCollectionItem;
      if (item != null)
      {
        TabControl?.RemoveItem(item);
      }
    }

    void OnItemMovedInController(object sender, EventArgs e)
    {
      // The sender is the moved item; TabControl repositions it.
      var item = sender as TabPanelCollectionItem;
      if (item != null)
      {
        TabControl?.MoveItem(item);
      }
    }

    void OnControllerStateDockLocationChanged(object sender, EventArgs e)
    {
      // Unlike UpdateTabControl, this rebuilds the layout without checking Loaded.
      SetContent();
    }
  }

  /// <summary>
  /// A grip area twice the icon size wide. Dragging it floats the collection and moves its floating
  /// window, and double-clicking it toggles floating.
  /// </summary>
  class DragFloatingContainerControl : BaseDrawable
  {
    public DragFloatingContainerControl(TabPanelCollection collection, TabPanelCollectionState state, int size)
      : base(true)
    {
      Controller = collection;
      ControllerState = state;

      Width = size * 2;
      Height = size;
      Padding = Padding.Empty;
      Cursor = Eto.Forms.Cursors.Move;
    }

    public TabPanelCollection Controller { get; }

    public TabPanelCollectionState ControllerState { get; }

    bool _mouseDoubleClick;

    static bool RunningOnOSX { get; } = HostUtils.RunningOnOSX;

    static bool RunningOnWindows { get; } = HostUtils.RunningOnWindows;

    TabPanelDockBar DockBarInstance
    {
      // Looked up on every access, so it can be null when no dock bar exists for the collection.
      get { return TabPanelDockBars.GetInstance(Controller); }
    }

    TabPanelDockBarState DockBarState
    {
      // The dock bar state is keyed by the state's MacWindowRuntimeSerialNumber, and is null when
      // the dock bar is missing.
      get { return DockBarInstance?.StateFromSerialNumber(ControllerState.MacWindowRuntimeSerialNumber); }
    }

    Color FillColor => TabPanelColors.FrameBackgroundColor;

    public borderSide? DrawBorderOnSide { get; set; } = null;

    /// <summary>
    /// Fills the gripper outline in the frame color. A failure there is logged rather than thrown,
    /// so painting goes on and the border can still be drawn.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      try
      {
        using (var path = TabPanelGripperControl.BuildPath(Width, Height, Orientation.Horizontal, false))
        {
          e.Graphics.DrawPath(FillColor, path);
          e.Graphics.FillPath(FillColor, path);
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      // The bottom and right borders use Height - 1 and Width - 1 so the line falls inside the
      // client area.
      if (DrawBorderOnSide != null)
      {
        var colorBorder = ThemeSettings.Content.Tab.Enabled.Border;
        switch (DrawBorderOnSide)
        {
          case borderSide.Top:
            e.Graphics.DrawLine(colorBorder, 0, 0, Width, 0);
            break;
          case borderSide.Bottom:
            e.Graphics.DrawLine(colorBorder, 0, Height - 1, Width, Height - 1);
            break;
          case borderSide.Left:
            e.Graphics.DrawLine(colorBorder, 0, 0, 0, Height);
            break;
          case borderSide.Right:
            e.Graphics.DrawLine(colorBorder, Width - 1, 0, Width - 1, Height);
            break;
        }
      }
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);

      // Ignored while LockDockedWindows is set. After toggling, any pending drag is cleared.
      if (e.Buttons == MouseButtons.Primary && !TabPanelSettings.LockDockedWindows)
      {
        DockBarInstance.ToggleFloating(ControllerState.DocumentRuntimeSerialNumber);
        ClearDragFlags();

        // On Windows this flag makes the next mouse down be skipped, so the press that follows a
        // double-click does not start a drag.
        _mouseDoubleClick = RunningOnWindows;
      }
    }

    bool _captionMouseDown;
    PointF _captionMouseDownPoint = PointF.Empty;

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // Every mouse down resets the double-click flag, so only a single press is ever skipped.
      if (!_mouseDoubleClick)
        if (e.Buttons == MouseButtons.Primary)
        {
          e.Handled = true;
          _captionMouseDown = true;
          _captionMouseDownPoint = e.Location;
        }

      _mouseDoubleClick = false;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      // Release - Figure out where mouse button was released, and move collection there.

      if ((e.Buttons & MouseButtons.Primary) != 0)
      {
        _captionMouseDown = false;

        if (_floatingForm != null)
        {
          Drag(e);

          _dragInfo?.DropOnSelectedNode(DockBarInstance);

          ClearDragFlags();
        }
      }
    }

    bool IsFloating
    {
      get { return DockBarState != null && TabPanelDockBars.IsDocked(DockBarState.Placement.DockLocation); }
    }

    bool IsDocked
    {
      get { return DockBarState == null || TabPanelDockBars.IsDocked(DockBarState.Placement.DockLocation); }
    }

    bool IsDockedOnSide
    {
      get { return DockBarState != null && TabPanelDockBars.IsDockedOnSide(DockBarState.Placement.DockLocation); }
    }

    /// <summary>
    /// Once a floating form is being dragged, each move repositions it. Before that, a press
    /// becomes a drag only after the threshold is passed.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      if (_floatingForm != null)
      {
        Drag(e);
      }
      else if (_captionMouseDown)
      {
        var drag = true;

        if (IsDocked)
        {
          // The threshold is a quarter of the width when docked on a side, and a quarter of the
          // height otherwise. For a 16-pixel icon the control is 32 by 16, so the thresholds are 8
          // and 4 pixels.
          var minimumDistance = (IsDockedOnSide ? Width : Height) * 0.25f;
          drag = _captionMouseDownPoint.Distance(e.Location) >= minimumDistance;
        }

        var state = DockBarState;
        if (drag)
        {
          if (IsDocked)
            DockBarInstance.Float(ControllerState.DocumentRuntimeSerialNumber, PointToScreen(e.Location));

          state = DockBarState;
          _floatingForm = state?.HasFloatingForm;
          if (_floatingForm != null)
          {
            var captionPoint = PointToScreen(_captionMouseDownPoint);
            // Stores the distance from the form's top-left corner to the press point, so the form
            // keeps that spot under the cursor while it is dragged.
            _dragOffset.Width = captionPoint.X - _floatingForm.Location.X;
            _dragOffset.Height = captionPoint.Y - _floatingForm.Location.Y;
            Drag(e);
          }
        }
      }
    }

    /// <summary>
    /// A non-null value means a drag is in progress; ClearDragFlags resets it.
    /// </summary>
    TabPanelDockBarFloatingForm _floatingForm;
    DockBarDragInfo _dragInfo;

    SizeF _dragOffset = SizeF.Empty;

    /// <summary>
    /// On the first move, creates drag info for the active document's dock sites. It then tracks
    /// the screen position from Mouse.Position and subtracts the stored offset, truncating to int.
    /// Example: a press at screen point (110,205) on a form at (100,200) gives an offset of (10,5),
    /// so a mouse at (300,400) places the form at (290,395).
    /// </summary>
    void Drag(MouseEventArgs e)
    {
      if (_floatingForm != null)
      {
        if (_dragInfo == null)
          _dragInfo = new DockBarDragInfo(TabPanelDockSites.FromDocument(RhinoDoc.ActiveDoc));

        var mousePosition = Mouse.Position;
        _dragInfo.Track(mousePosition);
        mousePosition.X -= _dragOffset.Width;
        mousePosition.Y -= _dragOffset.Height;
        _floatingForm.Location = new Point((int)mousePosition.X, (int)mousePosition.Y);
      }
    }

    /// <summary>
    /// Resets all drag fields and disposes the drag info. Focus returns to the main window when
    /// IsFloating reports true.
    /// </summary>
    void ClearDragFlags()
    {
      _captionMouseDown = false;

      _dragOffset = SizeF.Empty;

      _floatingForm = null;

      _dragOffset = SizeF.Empty;

      _dragInfo?.Dispose();
      _dragInfo = null;

      if (IsFloating)
        RhinoApp.SetFocusToMainWindow();
    }
  }

  /// <summary>
  /// A square close button that draws an X, shows a red circle on hover and raises Clicked when the
  /// mouse is released.
  /// </summary>
  internal sealed class TabPanelCloseButton : BaseDrawable
  {
    bool _isMouseOver;

    public TabPanelCloseButton(int size)
      : base(false)
    {
      Width = Height = size;
      CanFocus = true;
    }

    public borderSide? DrawBorderOnSide { get; set; }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);

      _isMouseOver = true;
      Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);

      _isMouseOver = false;
      Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // The press is marked handled so it is not processed further.
      e.Handled = true;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      // Clicked is raised when any mouse button is released, with no button check.
      Clicked?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler Clicked;

    /// <summary>
    /// Draws inside the largest square centered in the control. On hover, a Firebrick circle is
    /// filled and the X color is white blended 85/15 toward Firebrick. Otherwise the color comes
    /// from CloseMarkNormalColor for the background.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var graphics = e.Graphics;

      var r = Eto.Drawing.RectangleF.FromSides(0, 0, Width, Height);
      var c = r.Center;
      var widthHeightMin = Math.Min(Width, Height);
      r = Eto.Drawing.RectangleF.FromCenter(c, new Eto.Drawing.SizeF(widthHeightMin, widthHeightMin));

      if (_isMouseOver)
        graphics.FillEllipse(Eto.Drawing.Brushes.Firebrick, r);

      var color = _isMouseOver ? Eto.Drawing.Colors.White : TabPanelColors.TextColor(true);
      if (_isMouseOver)
      {
        color.R = color.R * 0.85f + Colors.Firebrick.R * 0.15f;
        color.G = color.G * 0.85f + Colors.Firebrick.G * 0.15f;
        color.B = color.B * 0.85f + Colors.Firebrick.B * 0.15f;
        color.A = 1f;
      }
      else
      {
        color = Drawing.CloseMarkNormalColor(BackgroundColor);
      }

      using (var pen = new Pen(color, 2))
      {
        // Moves the center back half a pixel so the 2-pixel lines line up with pixel boundaries.
        c.X -= 0.5f;
        c.Y -= 0.5f;

        // Each arm is 20% of the side, truncated. For 16 pixels the length is 3, so each line runs
        // from 4.5 to 10.5 around the 7.5 center.
        var length = (int)(widthHeightMin * 0.2f);

        graphics.DrawLine(pen, c.X - length, c.Y - length, c.X + length, c.Y + length);

        graphics.DrawLine(pen, c.X - length, c.Y + length, c.X + length, c.Y - length);
      }

      if (DrawBorderOnSide != null)
      {
        var colorBorder = Rhino.UI.ThemeSettings.Content.Tab.Enabled.Border;
        switch (DrawBorderOnSide)
        {
          case borderSide.Top:
            e.Graphics.DrawLine(colorBorder, 0, 0, Width, 0);
            break;
          case borderSide.Bottom:
            e.Graphics.DrawLine(colorBorder, 0, Height - 1, Width, Height - 1);
            break;
          case borderSide.Left:
            e.Graphics.DrawLine(colorBorder, 0, 0, 0, Height);
            break;
          case borderSide.Right:
            e.Graphics.DrawLine(colorBorder, Width - 1, 0, Width - 1, Height);
            break;
        }
      }
    }
  }

  /// <summary>
  /// Base for icon buttons. It draws a centered icon, an optional one-side border, and an optional
  /// background clear when RoundTopRight is set.
  /// </summary>
  class BaseTabPanelImageButton : BaseDrawable
  {
    Icon _image;

    public BaseTabPanelImageButton()
      : base(true)
    { }

    public bool RoundTopRight { get; set; }

    public borderSide? DrawBorderOnSide { get; set; } = null;

    protected Icon Image
    {
      get { return _image; }
      set
      {
        // Repaints only when the icon actually changes and the control is loaded.
        if (_image != value)
        {
          _image = value;
          if (Loaded)
            Invalidate();
        }
      }
    }

    protected int RightMargin { get; set; }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (RoundTopRight)
      {
        using (var path = new GraphicsPath())
        {
          var color = Rhino.UI.ThemeSettings.Content.Tab.Enabled.Border;
          var radius = TabPanelGripperControl.Radius;
          var radius2 = radius * 2;
          var height = Height - 1;
          var width = Width - 1;
          path.AddLine(0, height, 0, 0);
          path.AddLine(0, 0, width - radius, 0);
          path.AddArc(width - radius2, 0, radius2, radius2, 270, 90);
          path.AddLine(width, radius, width, height);
          path.CloseFigure();

          e.Graphics.Clear(UseFrameColor ? TabPanelColors.FrameBackgroundColor : TabPanelColors.BackgroundColor);
        }
      }

      if (Image != null)
      {
        // Centers the icon in the area to the left of RightMargin. For example, a 20 by 16 client
        // area with a 16-pixel icon and a margin of 4 draws it at (0,0).
        e.Graphics.DrawPixelPerfectImage(ParentWindow?.LogicalPixelSize, Image, new PointF((ClientSize.Width - Image.Width - RightMargin) / 2, (ClientSize.Height - Image.Height) / 2));
      }

      if (DrawBorderOnSide != null)
      {
        var colorBorder = Rhino.UI.ThemeSettings.Content.Tab.Enabled.Border;
        switch (DrawBorderOnSide)
        {
          case borderSide.Top:
            e.Graphics.DrawLine(colorBorder, 0, 0, Width, 0);
            break;
          case borderSide.Bottom:
            e.Graphics.DrawLine(colorBorder, 0, Height - 1, Width, Height - 1);
            break;
          case borderSide.Left:
            e.Graphics.DrawLine(colorBorder, 0, 0, 0, Height);
            break;
          case borderSide.Right:
            e.Graphics.DrawLine(colorBorder, Width - 1, 0, Width - 1, Height);
            break;
        }
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
    }
  }

  /// <summary>
  /// An icon button that picks among four icons by checked state and hover, and raises Clicked when
  /// the primary button is released.
  /// </summary>
  class TabPanelImageButton : BaseTabPanelImageButton
  {
    Icon _hotImage;
    Icon _normalImage;
    Icon _uncheckedHotImage;
    Icon _uncheckedNormalImage;

    ButtonStateColors State { get; } = new ButtonStateColors(null);

    public TabPanelImageButton(int iconSize, string normalImage, string hotImage)
    {
      // The two-name constructor replaces State with one tied to this button and starts checked.
      State = new ButtonStateColors(this) { IsChecked = true };
      Construct(iconSize, normalImage, hotImage, null, null);
    }

    public TabPanelImageButton(int iconSize, string normalImage, string hotImage, string uncheckedNormalImage, string uncheckedHotImage)
    {
      Construct(iconSize, normalImage, hotImage, uncheckedNormalImage, uncheckedHotImage);
    }

    void Construct(int iconSize, string normalImage, string hotImage, string uncheckedNormalImage, string uncheckedHotImage)
    {
      RightMargin = 4;
      var size = new Size(iconSize, iconSize);
      // Icons are loaded square at iconSize. The unchecked pair is loaded only when both names are
      // non-empty; otherwise it stays null, and an unchecked button then shows no icon.
      _normalImage = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(normalImage, size);
      _hotImage = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(hotImage, size);
      if (!string.IsNullOrEmpty(uncheckedNormalImage) && !string.IsNullOrEmpty(uncheckedHotImage))
      {
        _uncheckedNormalImage = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(uncheckedNormalImage, size);
        _uncheckedHotImage = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(uncheckedHotImage, size);
      }
      ImageFromCheckedState();
      // The button is widened by RightMargin, so an iconSize of 16 gives a 20 by 16 button.
      size.Width += RightMargin;
      Size = size;
    }

    bool _isHot;

    public bool Checked
    {
      get { return State.IsChecked; }
      set
      {
        // The icon is swapped and repainted only when the value actually changes.
        if (State.IsChecked != value)
        {
          State.IsChecked = value;
          ImageFromCheckedState();
          Invalidate();
        }
      }
    }

    void ImageFromCheckedState()
    {
      if (_isHot)
      {
        Image = State.IsChecked ? _hotImage : _uncheckedHotImage;
      }
      else
      {
        Image = State.IsChecked ? _normalImage : _uncheckedNormalImage;
      }
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);

      _isHot = true;
      // The Image setter repaints, so changing the icon on hover needs no explicit Invalidate.
      Image = Checked ? _hotImage : _uncheckedHotImage;
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);

      _isHot = false;
      Image = Checked ? _normalImage : _uncheckedNormalImage;
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // Only the primary button's press is marked handled; its release raises Clicked.
      if ((e.Buttons & MouseButtons.Primary) != 0)
      {
        e.Handled = true;
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if ((e.Buttons & MouseButtons.Primary) != 0)
      {
        e.Handled = true;

        Clicked?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler Clicked;
  }

  /// <summary>
  /// A button that draws a gear instead of an icon, highlighted on hover and raising Clicked on
  /// primary release.
  /// </summary>
  class TabPanelGearButton : BaseTabPanelImageButton
  {
    public TabPanelGearButton(int iconSize)
    {
      RightMargin = 4;
      Size = new Eto.Drawing.Size(iconSize + RightMargin, iconSize);
    }

    bool _isHot;

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      var rect = Eto.Drawing.RectangleF.FromSides(0, 0, ClientSize.Width - RightMargin, ClientSize.Height);
      // The gear rectangle is the area left of the margin scaled by 100/60 around its center. A
      // 16-pixel area gives about 26.7 pixels, centered at (8,8).
      var actualRect = Eto.Drawing.RectangleF.FromCenter(rect.Center, new Eto.Drawing.SizeF(rect.Width * (100f / 60f), rect.Height * (100f / 60f)));

      Drawing.DrawGear(e.Graphics, actualRect, _isHot, BackgroundColor);
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);

      _isHot = true;
      // Hover changes only the flag, so a repaint is requested here for OnPaint to pick it up.
      Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);

      _isHot = false;
      Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if ((e.Buttons & MouseButtons.Primary) != 0)
      {
        e.Handled = true;

        Clicked?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler Clicked;
  }
}
