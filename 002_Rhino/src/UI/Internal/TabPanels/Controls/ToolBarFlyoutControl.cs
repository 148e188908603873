/*
 * Shows a borderless pop-up next to a clicked toolbar item. The pop-up holds either a single
 * toolbar or a whole tab-panel collection. For toolbars with cascade-as-menu enabled, a context
 * menu built from the toolbar's items is shown instead. The static entry points resolve the
 * document, build the pop-up, wire the close and script callbacks, pick an owner window and show
 * it. StartTracking lets the press that opened the pop-up continue, so releasing over a button
 * runs it. The pop-up places itself on load from the item rectangle and dock side, closes on
 * Escape, and dragging its top strip turns it into a floating dock bar or collection, with
 * AutoClose cleared while a nested flyout opens and re-evaluated when it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Each private constructor picks a mode: the toolbar one sets ContentToolBar and
  /// ContentToolBarControl, and the collection one sets Collection, CollectionState and
  /// ContentCollectionControl. At most one of the two content controls is ever created.
  /// </summary>
  sealed class ToolBarFlyoutControl : BorderlessPopUpForm
  {
    /// <summary>
    /// Set only for a centered request; SetLocation uses it once and then clears it, so any later
    /// placement uses the dock side instead.
    /// </summary>
    Size? _centeredSize;

    /// <summary>
    /// Toolbar currently shown inside the collection control; it is kept so its flyout-event
    /// handlers can be detached when the content changes and when this window closes.
    /// </summary>
    ToolBarControl _selectedContainerToolBar;

    /// <summary>
    /// Screen point of the press on the caption strip, used as the origin of the 2 pixel drag
    /// threshold.
    /// </summary>
    PointF _mouseDownPoint = PointF.Empty;

    /// <summary>
    /// Offset from the window's top-left corner to the press point, so DragWindow keeps the grabbed
    /// spot under the cursor.
    /// </summary>
    SizeF _dragOffset = SizeF.Empty;

    /// <summary>
    /// True from a primary press on the caption strip until the next primary release; OnMouseMove
    /// only drags while it is set.
    /// </summary>
    bool _tackingMouse;

    /// <summary>
    /// Becomes true once the pointer has moved at least 2 pixels from the press point.
    /// </summary>
    bool _isDragging;
    /// <summary>
    /// True while StartTracking's handlers are attached; it blocks reentry and is read by child
    /// flyouts through ParentIsTracking.
    /// </summary>
    bool _isTracking;

    /// <summary>
    /// Its top padding of CaptionHeight leaves the strip that OnMouseDown treats as the drag
    /// handle.
    /// </summary>
    Panel _mainPanel;

    /// <summary>
    /// Content size plus padding; it sets the window size and gives SetLocation its offsets for
    /// opening above or to the left.
    /// </summary>
    Size _desiredSize;

    /// <summary>
    /// Height in pixels of the grab strip, and also the panel's top padding.
    /// </summary>
    private const int CaptionHeight = 10;

    private const int FlyoutPadding = 2;

    /// <summary>
    /// Filled lazily with the active document by the Document property when null.
    /// </summary>
    Rhino.RhinoDoc _document;

    #region Flyout functions

    /// <summary>
    /// Single-toolbar entry point, always against the active document; onClosed runs after the
    /// window closes, or right after a cascade menu is shown.
    /// </summary>
    public static void FlyOutToolBarControl(Control sender, ToolBarControl fromControl, ToolBarController toolBar, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript, Action onClosed = null)
    {
      FlyoutControl(sender, fromControl, Rhino.RhinoDoc.ActiveDoc, toolBar, null, itemScreenRectangle, centered, onRunScript, onClosed);
    }

    /// <summary>
    /// Collection entry point; it passes no sender, so tracking falls back to fromControl.
    /// </summary>
    public static void FlyOutToolBarContainerControl(ToolBarControl fromControl, Rhino.RhinoDoc doc, TabPanelCollection collection, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript)
    {
      FlyoutControl(null, fromControl, doc, null, collection, itemScreenRectangle, centered, onRunScript, null);
    }

    static void FlyoutControl(Control sender, ToolBarControl fromControl, Rhino.RhinoDoc doc, ToolBarController toolBar, TabPanelCollection collection, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript, Action onClosed)
    {
      // A collection needs a document to look up its state, so the active document is substituted
      // when the caller passes none.
      if (null != collection && null == doc)
        doc = RhinoDoc.ActiveDoc;

      // With no document nothing is shown, and onClosed is not invoked.
      if (null == doc)
        return;

      // Cascade-as-menu applies only to toolbars; if the toolbar yields no menu items, the code
      // falls through to the pop-up window.
      if (null != toolBar && TabPanelSettings.CascadeAsMenu)
      {
        var menu = FlyoutMenuHelper(fromControl, toolBar);

        if (null != menu)
        {
          menu.Show(fromControl);
          onClosed?.Invoke();
          return;
        }
      }

      // A non-null collection chooses the collection constructor; otherwise the toolbar
      // constructor is used, even for a null toolbar.
      var flyout = null == collection ? new ToolBarFlyoutControl(toolBar, centered) : new ToolBarFlyoutControl(doc, collection, centered);

      // Tracking must start before Show, while the opening button is still held; the sender falls
      // back to fromControl and then to the flyout itself.
      flyout.StartTracking(doc, sender ?? (Control)fromControl ?? flyout);
      flyout.ItemScreenRectangle = itemScreenRectangle;
      // The dock side of the collection holding fromControl decides which way SetLocation opens;
      // null gives the default placement below the item.
      flyout.ItemDockLocation = (fromControl?.DataContext as TabPanelCollection)?.State(doc).DockLocation;

      // When the window closes, the caller and the source control are notified, and the collection
      // control on this document's dock bar gets its content set again.
      flyout.Closed += ((s, e) =>
      {
        onClosed?.Invoke();
        fromControl?.OnFlyOutDidClose();

        if (null != doc)
        {
          var tabControl = flyout.CollectionState?.DockBar?.Content(doc.RuntimeSerialNumber) as TabPanelCollectionControl;
          tabControl?.SetContent();
        }
      });

      // WillShowFlyOut and DidShowFlyOut bracket Show; a parent flyout's handler for the first
      // clears its AutoClose so it stays open under the child.
      fromControl?.OnWillShowFlyOut();

      // Any exception while picking or assigning the owner is ignored, and the flyout is then
      // shown without an owner.
      try
      {
        Eto.Forms.Window owner = null;
        if (fromControl != null)
        {
          owner = fromControl.ParentWindow;
        }
        else
        {
#pragma warning disable RhinoCommonEtoAppUse
          owner = RhinoEtoApp.MainWindow;
#pragma warning restore RhinoCommonEtoAppUse
        }
        
        // A disposed owner window is skipped.
        if (owner != null && !owner.IsDisposed)
          flyout.Owner = owner;
      }
      catch (Exception)
      {
      }

      // Only toolbar mode has ContentToolBarControl; script events are forwarded with false before
      // a run and true after it.
      if (null != onRunScript && null != flyout.ContentToolBarControl)
      {
        flyout.ContentToolBarControl.WillRunScript += ((s, e) =>
        {
          onRunScript(s, e, false);
        });

        flyout.ContentToolBarControl.DidRunScript += ((s, e) => 
        {
          onRunScript(s, e, true);
        });
      }
#pragma warning disable RhinoCommonEtoAppUse
      flyout.Show(doc);
#pragma warning restore RhinoCommonEtoAppUse
      // Focus is requested after Show so that keys such as Escape reach OnKeyDown.
      flyout.Focus();

      fromControl?.OnDidShowFlyOut();
    }

    /// <summary>
    /// Returns null when the toolbar yields no items, which tells the caller to use the pop-up
    /// window instead.
    /// </summary>
    static ContextMenu FlyoutMenuHelper(ToolBarControl fromControl, ToolBarController toolBar)
    {
      var menuItems = CreateToolBarControllerMenuItems(fromControl, toolBar, 0);
      if (null != menuItems)
      {
        var menu = new ContextMenu();
        menu.Items.AddRange(menuItems);
        return menu;
      }
      return null;
    }

    /// <summary>
    /// Each toolbar item becomes a menu item, and linked toolbars become submenus. A depth above 2
    /// returns null, so a toolbar linked at depth 2 shows as a plain item and menus nest at most
    /// three levels.
    /// </summary>
    static IEnumerable<ButtonMenuItem> CreateToolBarControllerMenuItems(ToolBarControl fromControl, ToolBarController toolbarController, int recursionDepth)
    {
      if (recursionDepth > 2 || null == toolbarController)
        return null;

      var items = new List<ButtonMenuItem>();
      toolbarController.Iterate((t, toolbarControlItem) =>
      {
        // Separators and items unsupported on this platform are skipped; if nothing is left, the
        // method returns null.
        if (toolbarControlItem.IsSeparator || !toolbarControlItem.IsSupportedOnThisPlatform)
          return;

        // Add the menu
        var buttonText = toolbarControlItem.ButtonTextString;

        // Check for a valid macro
        MacroController macroController = null;
        var itemRef = toolbarControlItem.LeftMacro;
        if (null != itemRef)
          macroController = itemRef.Macro;

        // Recursive step for fly out toolbars.
        IEnumerable<ButtonMenuItem> submenuItems = null;
        if (null != toolbarControlItem.LinkedToolBar)
        {
          var linkedToolBar = toolbarControlItem.LinkedToolBar.ToolBar;
          if (null != linkedToolBar)
          {
            submenuItems = CreateToolBarControllerMenuItems(fromControl, linkedToolBar, recursionDepth + 1);
          }
        }

        // Create a menu item
        ButtonMenuItem menuItem = null;
        if (null != submenuItems)
        {
          var subMenu = new SubMenuItem();
          subMenu.Text = buttonText;
          subMenu.Items.AddRange(submenuItems);
          // Items below the top level carry their MacroController in Tag and no image. Their 16x16
          // icon is made on the first opening of the submenu, and the null check stops it being
          // rebuilt later.
          subMenu.Opening += ((s, e) =>
          {
            // We need to reload the image prior to opening.
            foreach (var subItem in submenuItems)
            {
              if ((subItem.Tag is MacroController c) && null == subItem.Image)
              {
                var icon = c.CreateIcon(new Size(16, 16),HostUtils.RunningInDarkMode);
                if (null != icon)
                  subItem.Image = icon;
              }
            }
          });

          menuItem = subMenu;
        }
        else
        {
          menuItem = new ButtonMenuItem();
          menuItem.Text = buttonText;
        }

        if (null != macroController)
        {
          // Image should only be valid for the third level (the child.)
          if (recursionDepth > 0)
          {
            // Delay load menu icons.
            menuItem.Tag = macroController;
          }
          else
          {
            // Top-level items get their icon at once, drawn for the current dark or light mode.
            var icon = macroController.CreateIcon(new Size(16, 16), HostUtils.RunningInDarkMode);
            if (null != icon)
              menuItem.Image = icon;
          }

          // Add the help text as tooltip if unique
          if (!string.IsNullOrEmpty(macroController.ToolTip) && !string.Equals(macroController.ToolTip, buttonText, StringComparison.InvariantCultureIgnoreCase))
          {
            // The tooltip is only set when it differs from the button text, ignoring case.
            menuItem.ToolTip = macroController.ToolTip;
          }
        }

        // Add event handler
        menuItem.Click +=((s, e) =>
        {
          // Items without a left macro, such as the parent of a submenu, do nothing on click.
          if (null != macroController)
          {
            TabPanelControls.RunScript(fromControl, macroController, true);
          }
        });

        items.Add(menuItem);
      });

      if (items.Count == 0)
        return null;

      return items;
    }

    /// <summary>
    /// Lets the press that opened the flyout act like a menu drag. It hit-tests flyout buttons
    /// under the pointer, sends them synthetic enter, move and leave events, and clicks the one
    /// under the pointer on release.
    /// </summary>
    void StartTracking(Rhino.RhinoDoc doc, Control sender)
    {
      // Ensure we're still pressing the mouse button down
      var buttons = Mouse.Buttons;
      // If the button was already released, no tracking happens, and the flyout behaves as an
      // ordinary click-opened pop-up.
      if (buttons == MouseButtons.None)
        return;

      // Don't allow reentrancy
      if (sender?.ParentWindow is ToolBarFlyoutControl flyout && flyout._isTracking)
      {
        return;
      }

      // Ensure our sender can capture the mouse or wait till its visible
      var startTime = DateTime.Now;
      ToolBarControlItem last = null;
      var isCaptured = false;

      // If the sender already has capture, isCaptured stays false, so capture is not released here
      // later.
      if (!sender.IsMouseCaptured)
      {
        // A hidden sender cannot capture, so tracking is deferred to its Shown event.
        if (!sender.Visible)
        {
          // Start tracking if needed
          sender.Shown += Sender_Shown;
          return;
        }
        else if (!sender.CaptureMouse())
        {
          return;
        }

        isCaptured = true;
      }

      sender.MouseMove += Sender_MouseMove;
      sender.MouseUp += Sender_MouseUp;

      _isTracking = true;

      // Moves are mapped to screen space and hit-tested across flyouts, and the sender itself is
      // excluded. A change of target sends leave to the old item and enter, move and flyover to
      // the new one; the same target gets move and flyover only.
      void Sender_MouseMove(object s, MouseEventArgs e)
      {
        var mouseLocation = sender.PointToScreen(e.Location);

        var clientControl = FindMenuCommand(mouseLocation);
        if (ReferenceEquals(clientControl, sender))
        {
          clientControl = null;
        }

        if (!ReferenceEquals(last, clientControl))
        {
          last?.TriggerMouseLeave(new MouseEventArgs(e.Buttons, e.Modifiers, last.PointFromScreen(mouseLocation), e.Delta, e.Pressure));

          if (null != clientControl)
          {
            var args = new MouseEventArgs(e.Buttons, e.Modifiers, clientControl.PointFromScreen(mouseLocation), e.Delta, e.Pressure);
            clientControl.TriggerMouseEnter(args);
            clientControl.TriggerMouseMove(args);
            clientControl.ShowFlyover(args);
          }

          last = clientControl;
        }
        else if (null != clientControl)
        {
          var args = new MouseEventArgs(e.Buttons, e.Modifiers, clientControl.PointFromScreen(mouseLocation), e.Delta, e.Pressure);
          clientControl.TriggerMouseMove(args);
          clientControl.ShowFlyover(args);
        }
      }

      // Sends a final leave or enter and resets last. Releasing before CascadeDelay cancels the
      // click: with a delay of 300 and a release at 120 ms, nothing runs and the flyout stays
      // open.
      void Sender_MouseUp(object s, MouseEventArgs e)
      {
        var mouseLocation = sender.PointToScreen(e.Location);

        var clientControl = FindMenuCommand(mouseLocation);

        if (ReferenceEquals(clientControl, sender))
        {
          clientControl = null;
        }

        if (!ReferenceEquals(last, clientControl))
        {
          last?.TriggerMouseLeave(new MouseEventArgs(e.Buttons, e.Modifiers, last.PointFromScreen(mouseLocation), e.Delta, e.Pressure));
          clientControl?.TriggerMouseEnter(new MouseEventArgs(e.Buttons, e.Modifiers, clientControl.PointFromScreen(mouseLocation), e.Delta, e.Pressure));
        }

        last = null;

        if ((DateTime.Now - startTime).TotalMilliseconds < TabPanelSettings.CascadeDelay)
        {
          clientControl = null;
        }

        if (clientControl != null)
        {
          var args = new MouseEventArgs(e.Buttons, e.Modifiers, clientControl.PointFromScreen(mouseLocation), e.Delta, e.Pressure);

          // Close all flyouts
          ToolBarFlyoutControl c = this;
          // Walks toward the outermost flyout while an ancestor is still tracking, then closes the
          // one it reached.
          while (c.ParentIsTracking)
          {
            if (c.Parent is ToolBarFlyoutControl p)
            {
              c = p;
              continue;
            }

            break;
          }

          c?.Close();

          // The button gets a synthetic down and up only after the close, which runs its command.
          clientControl.TriggerMouseDown(args);
          clientControl.TriggerMouseUp(args);
        }

        // Handlers are detached on every release, whether or not a button was clicked.
        sender.MouseMove -= Sender_MouseMove;
        sender.MouseUp -= Sender_MouseUp;

        if (isCaptured)
          sender.ReleaseMouseCapture();

        _isTracking = false;
      }

      // Starts tracking late, but only if the same buttons are still held and the now-visible
      // sender can capture the mouse.
      void Sender_Shown(object s, EventArgs e)
      {
        if (Mouse.Buttons != buttons)
          return;

        // Capture the mouse
        if (!sender.CaptureMouse())
          return;

        // Start tracking
        sender.MouseMove += Sender_MouseMove;
        sender.MouseUp += Sender_MouseUp;

        isCaptured = true;
        _isTracking = true;
      }
    }

    internal static ToolBarControlItem FindMenuCommand(PointF location)
    {
      // Of the flyout windows containing the point, the last one in the application's window list
      // is taken; then the first toolbar item child whose screen rectangle contains the point is
      // returned.
      var flyout = Eto.Forms.Application.Instance.Windows.OfType<ToolBarFlyoutControl>().LastOrDefault(r => new RectangleF(r.Bounds).Contains(location));
      if (null == flyout)
        return null;

      return flyout.Children.OfType<ToolBarControlItem>().FirstOrDefault(c => c.RectangleToScreen(new RectangleF(c.Size)).Contains(location));
    }

    #endregion

    /// <summary>
    /// Throws if collection is null, or if no document resolves after falling back to the active
    /// one.
    /// </summary>
    private ToolBarFlyoutControl(Rhino.RhinoDoc doc, TabPanelCollection collection, bool centered) : base(false)
    {
      if (null == collection)
        throw new ArgumentNullException(nameof(collection));

      _document = doc;
      if (null == Document)
        throw new ArgumentNullException(nameof(doc));
      Collection = collection;
      CollectionState = collection.State(doc);

      BackgroundColor = TabPanelColors.PopUpCaptionColor;

      switch (CollectionState.SelectedItem)
      {
        case ToolBarTabPanelCollectionItem toolbarItem:
          // Only the legacy toolbar item type sizes the window from its content; other item types
          // start from an empty size.
          _desiredSize = toolbarItem?.ToolBar.CalculateSizeToContent(false, null) ?? new Size(200, 200);
#pragma warning disable RhinoCommonEtoAppUse
          NewToolBarTabPanelCollectionItem.InformRalsavexOldToolbar();
#pragma warning restore RhinoCommonEtoAppUse
#pragma warning disable CS0618
          break;
#pragma warning restore CS0618
        case NewToolBarTabPanelCollectionItem newToolbarItem:
          break;
        default:
          break;
      }

      bool isFloating = false;
      if(null != CollectionState.DockBar)
      {
        // A saved float size for this window's serial number overrides the content size and marks
        // the collection as floating.
        var collectionPlacement = CollectionState.DockBar.StateFromSerialNumber(CollectionState.MacWindowRuntimeSerialNumber).Placement;

        if(!collectionPlacement.FloatSize.IsEmpty)
        {
          _desiredSize = collectionPlacement.FloatSize;
          isFloating = true;
        }
      }

      ContentCollectionControl = new TabPanelCollectionControl(Collection, CollectionState, true) { BackgroundColor = TabPanelColors.BackgroundColor };

      _mainPanel = new Panel()
      {
        Padding = new Padding(FlyoutPadding, CaptionHeight, FlyoutPadding, FlyoutPadding),
        BackgroundColor = BackgroundColor,
        Content = ContentCollectionControl
      };

      // When not floating, the tab strip height and the panel padding are added; when floating,
      // only 8 pixels of height are added.
      if (!isFloating)
      {
        _desiredSize.Height += ContentCollectionControl.NavigationPanel.TabControl.CalculateTabHeight();
        _desiredSize += _mainPanel.Padding.Size;
      }
      else
      {
        //  We're hiding the tabControl, so let's add a small padding to allow the user full access to the toolbar.
        _desiredSize += new Size(0, 8);
      }

      if (null != collection)
      {
        // With one toolbar the tab strip is collapsed, and its height is taken off the size.
        if (1 == collection.ToolBarCount)
        {
          _desiredSize.Height -= ContentCollectionControl.NavigationPanel.TabControl.CalculateTabHeight();
          ContentCollectionControl.NavigationPanel.Height = 0;
        }
      }

      Size = _desiredSize;

      if (centered)
        _centeredSize = _desiredSize;

      Content = _mainPanel;

      // Keeps the flyout-event forwarding attached to whichever toolbar the collection shows.
      ContentCollectionControl.ContentChanged += OnConentCollectionContentChanged;
    }

    /// <summary>
    /// Moves the nested-flyout subscriptions from the previously shown toolbar to the current one.
    /// </summary>
    private void OnConentCollectionContentChanged(object sender, TabPanelCollectionControl.ContentChangedEventArgs e)
    {
      if (e.Previous is ToolBarControl previousToolBarControl)
      {
        previousToolBarControl.WillShowFlyOut -= OnCollectionWillShowFlyOut;
        previousToolBarControl.FlyOutDidClose -= OnCollectionFlyOutDidClose;
      }

      _selectedContainerToolBar = e.Current as ToolBarControl;
      if (null != _selectedContainerToolBar)
      {
        // Forward flyout events
        _selectedContainerToolBar.WillShowFlyOut += OnCollectionWillShowFlyOut;
        _selectedContainerToolBar.FlyOutDidClose += OnCollectionFlyOutDidClose;
      }
    }

    private void OnCollectionFlyOutDidClose(object sender, EventArgs e)
    {
      // Once AutoClose is true it stays true. Otherwise this window closes when a child closes
      // while it has no focus and no tracking of its own or in its owners.
      AutoClose |= (HasFocus || ParentIsTracking || _isTracking);

      if (!AutoClose && Loaded && Visible)
        Close();
    }

    public TabPanelCollectionState CollectionState { get; }

    public TabPanelCollection Collection { get; }


    public TabPanelCollectionControl ContentCollectionControl { get; }

    public bool IsCollection => null != Collection;


    /// <summary>
    /// Falls back to the active document and caches it.
    /// </summary>
    public Rhino.RhinoDoc Document => _document ?? (_document = Rhino.RhinoDoc.ActiveDoc);


    private void OnCollectionWillShowFlyOut(object sender, EventArgs e)
    {
      AutoClose = false;
    }

    /// <summary>
    /// A null toolbar leaves the window with no content and no size.
    /// </summary>
    private ToolBarFlyoutControl(ToolBarController toolbar, bool centered) : base(false)
    {
      // Validate the toolbar MRU items since this is a secondary entry point to the
      // toolbar.
      toolbar?.ValidateAndCleanMRUItems();

      ContentToolBar = toolbar;

      if (null == toolbar)
        return;

      BackgroundColor = TabPanelColors.PopUpCaptionColor;

      // The last torn-off size, when present, is passed to the content size calculation.
      _desiredSize = toolbar.CalculateSizeToContent(false, toolbar.LastTornOffSize);

      // The second argument is true unless the toolbar's display style is Bitmap.
      ContentToolBarControl = new ToolBarControl(toolbar, RuiIo.ItemDisplayStyle.Bitmap != toolbar.ItemDisplayStyle) { BackgroundColor = TabPanelColors.BackgroundColor };

      _mainPanel = new Panel()
      {
        Padding = new Padding(FlyoutPadding, CaptionHeight, FlyoutPadding, FlyoutPadding),
        BackgroundColor = BackgroundColor,
        Content = ContentToolBarControl
      };

      _desiredSize += _mainPanel.Padding.Size;

      Size = _desiredSize;

      if (centered)
        _centeredSize = _desiredSize;

      Content = _mainPanel;

      ContentToolBarControl.WillShowFlyOut += OnWillShowFlyOut;
      ContentToolBarControl.FlyOutDidClose += OnFlyOutDidClose;
    }

    /// <summary>
    /// A centered request centers the window on the item: an item middle of (500,300) and a size of
    /// 200x100 give (400,250). Otherwise Bottom opens above, Right opens to the left, Left opens to
    /// the right, and any other side opens below.
    /// </summary>
    private void SetLocation()
    {
      if (_centeredSize.HasValue)
      {
        Location = new Point((int)ItemScreenRectangle.MiddleX - _centeredSize.Value.Width / 2, (int)ItemScreenRectangle.MiddleY - _centeredSize.Value.Height / 2);
        _centeredSize = null;
        return;
      }
      else
      {
        switch (ItemDockLocation)
        {
          case ControlBarDockLocation.Bottom:
            Location = (Point)(ItemScreenRectangle.TopLeft - new SizeF(0, _desiredSize.Height));
            break;
          case ControlBarDockLocation.Right:
            Location = (Point)(ItemScreenRectangle.TopLeft - new SizeF(_desiredSize.Width, 0));
            break;
          case ControlBarDockLocation.Left:
            Location = (Point)ItemScreenRectangle.TopRight;
            break;
          default:
            Location = (Point)ItemScreenRectangle.BottomLeft;
            break;
        }
      }
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      // The window is placed from ItemScreenRectangle before the base load-complete handling runs.
      SetLocation();
      base.OnLoadComplete(e);
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      Focus();
      ContentToolBarControl?.Focus();
      ContentCollectionControl?.Focus();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // The close is queued with AsyncInvoke, so it runs after the key event finishes, not inside
      // it.
      if (e.Key == Keys.Escape && Loaded)
      {
        e.Handled = true;
        Eto.Forms.Application.Instance.AsyncInvoke(() =>
        {
          Close();
        });

        return;
      }

      base.OnKeyDown(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (MouseButtons.Primary == e.Buttons)
      {
        // Only a primary press inside the top CaptionHeight pixels starts drag tracking.
        if (e.Location.Y < CaptionHeight)
        {
          e.Handled = true;
          _mouseDownPoint = PointToScreen(e.Location);
          _dragOffset.Width = (_mouseDownPoint.X - Location.X);
          _dragOffset.Height = (_mouseDownPoint.Y - Location.Y);
          _tackingMouse = true;
          _isDragging = false;
        }
      }
    }

    /// <summary>
    /// After a drag, collection mode floats the dock bar at the current location. Toolbar mode
    /// reuses an existing dock bar for the toolbar, or builds a new collection sized as the window
    /// minus the caption plus the tab height plus 6. With a tab height of 24, a 300x150 window
    /// gives 306x170, unless a saved torn-off size is used instead. Exceptions are ignored.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      try
      {
        // Left button click.
        if (0 != (e.Buttons & MouseButtons.Primary))
        {
          e.Handled = true;
          // Over window.
          if (_isDragging)
          {
            DragWindow(e);

            var doc = Document;
            if (null != CollectionState)
            {
              var dockbar = CollectionState.DockBar;
              if (null != dockbar)
              {
                dockbar.Float(doc.RuntimeSerialNumber, Location);
                dockbar.Show(doc, true);
                Collection.OnUpdateTabControl();

                // Resize, etc...
                TabPanelDockBars.RecalculateRhinoLayout(doc);
              }
            }
            else if (null != doc && null != ContentToolBar)
            {
              var serialNumber = doc.RuntimeSerialNumber;

              // Float!
              // Create a new collection if one does not exist already.
              var existingDockbar = TabPanelDockBars.FromToolBarId(ContentToolBar.FileId, ContentToolBar.Id);
              if (null != existingDockbar)
              {
                existingDockbar.Float(doc, Location);
                existingDockbar.Show(doc, true);
              }
              else
              {
                var collection = new TabPanelCollection(serialNumber) { Name = ContentToolBar.TextString, TornOff = true };

                TabPanelCollections.MakeCollectionNameUnique(collection);

                collection.AddToolBar(ContentToolBar, Guid.Empty, Guid.Empty, Guid.Empty);
                collection.Create(true);

                var size = Size;
                size.Height -= CaptionHeight;
                size.Height += BaseTabControl.CalculateTabHeight(collection.GetDisplayStyle(serialNumber));
                // Add a border
                size += new Size(6, 6);

                // If we have a saved floating toolbar size, use it
                if (ContentToolBar?.LastTornOffSize.HasValue == true)
                  size = ContentToolBar.LastTornOffSize.Value;

                collection.Float(serialNumber, Location, size);
              }
            }

            // Focus goes back to the main window before this pop-up closes.
            RhinoApp.SetFocusToMainWindow();
            Close();
          }

          _isDragging = _tackingMouse = false;
        }
      }
      catch (Exception)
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
          e.Handled = true;
          if (!_isDragging)
          {
            // For example, a move of (1,1) is about 1.4 pixels and does not start a drag, while
            // (2,0) does.
            _isDragging = PointToScreen(e.Location).Distance(_mouseDownPoint) >= 2;

            if (_isDragging)
              Cursor = Cursors.Move;
          }

          if (_isDragging)
            DragWindow(e);
        }
      }
      catch (Exception)
      {
      }
    }


    private void OnFlyOutDidClose(object sender, EventArgs e)
    {
      // Same rule as OnCollectionFlyOutDidClose, applied to the single toolbar's child flyouts.
      AutoClose |= (HasFocus || ParentIsTracking || _isTracking);

      if (!AutoClose && Loaded && Visible)
        Close();
    }

    /// <summary>
    /// Detaches every forwarded handler so the content controls stop calling into this closed
    /// window.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);

      if (null != _selectedContainerToolBar)
      {
        _selectedContainerToolBar.WillShowFlyOut -= OnCollectionWillShowFlyOut;
        _selectedContainerToolBar.FlyOutDidClose -= OnCollectionFlyOutDidClose;
      }

      if (null != ContentToolBarControl)
      {
        ContentToolBarControl.WillShowFlyOut -= OnWillShowFlyOut;
        ContentToolBarControl.FlyOutDidClose -= OnFlyOutDidClose;
      }
    }

    private void OnWillShowFlyOut(object sender, EventArgs e)
    {
      AutoClose = false;
    }

    /// <summary>
    /// For example, a press at (510,205) on a window at (500,200) stores an offset of (10,5); the
    /// mouse at (600,300) then moves the window to (590,295).
    /// </summary>
    private void DragWindow(MouseEventArgs e)
    {
      // Move the window
      var mouseLoc = PointToScreen(e.Location);

      mouseLoc.X -= _dragOffset.Width;
      mouseLoc.Y -= _dragOffset.Height;

      Location = new Point((int)mouseLoc.X, (int)mouseLoc.Y);
    }

    /// <summary>
    /// True if any window up the Owner chain is a flyout that is currently tracking.
    /// </summary>
    private bool ParentIsTracking
    {
      get
      {
        if (Owner is ToolBarFlyoutControl flyout)
          return flyout._isTracking || flyout.ParentIsTracking;

        return false;
      }
    }

    public ToolBarController ContentToolBar { get; }

    public ToolBarControl ContentToolBarControl { get; }

    /// <summary>
    /// Set by FlyoutControl before Show, and read by SetLocation.
    /// </summary>
    public RectangleF ItemScreenRectangle { get; private set; }

    public ControlBarDockLocation? ItemDockLocation { get; private set; }
  }
}
