/*
 * Hosts one tab panel collection as a tab strip (NavigationPanel) plus a content area
 * (ContentPanel), arranged according to the collection's dock location. SetContent rebuilds that
 * arrangement when the dock location or side-bar group changes, on load, and whenever Content has
 * been cleared. SetContentPanelContent swaps in the selected item's content for the current
 * document serial number. The document open, close and activate handlers clear and refill
 * per-document content. When the collection is floating and borderless, the right and bottom
 * padding act as drag handles that resize the floating bar.
 */
namespace Rhino.UI.TabPanels
{
  using Eto.Drawing;
  using Eto.Forms;
  using Rhino.Runtime;
  using Rhino.UI.RuiIo.Controls;
  using System;
  using System.Linq;

  internal class TabPanelCollectionControl : Panel, IControlBarNotifictions
  {
    /// <summary>
    /// Which edge, if any, is being dragged during a resize.
    /// </summary>
    enum SizeMode
    {
      None = 0,
      Bottom,
      Right,
      BottomRight
    }

    /// <summary>
    /// A static counter shared by all instances. The first control created gets serial number 1,
    /// because the value is incremented before it is assigned.
    /// </summary>
    private static uint _nextRuntimeSerialNumber = 0;

    public uint RuntimeSerialNumber { get; }

    /// <summary>
    /// The resize state: the active drag mode, the mouse location and control size captured at
    /// mouse-down, and the hit areas computed by CalcSizeRects.
    /// </summary>
    TabPanelCollectionControl.SizeMode _sizeTrackingMode = TabPanelCollectionControl.SizeMode.None;
    PointF _sizeAnchorPoint = Point.Empty;
    SizeF _sizeStartTracking = SizeF.Empty;
    RectangleF _bottomResizeRect = RectangleF.Empty;
    RectangleF _sideResizeRect = RectangleF.Empty;
    RectangleF _cornerResizeRect = RectangleF.Empty;

    public TabPanelCollectionControl(TabPanelCollection collection)
    {
      this.RuntimeSerialNumber = ++_nextRuntimeSerialNumber;
      this.Padding = Padding.Empty;
      this.BackgroundColor = Rhino.UI.RuiIo.Controls.RuiControls.BackgroundColor;
      this.DataContext = Controller = collection;
      ContentPanel = new Panel();
      NavigationPanel = new TabPanelCollectionNavigationControl(collection);
      foreach (var item in collection.Items)
      {
        NavigationPanel.Add(item);
      }
      SetContent();

      // On a selection change, the current content is hidden first, then the previous item is told
      // it was hidden for this document, and then the new item's content is installed.
      Controller.SelectionChanged += (s, e) =>
      {
        if (ContentPanel.Content is Control ctrl)
        {
          ctrl.Visible = false; // force resize
        }
        e.Previous?.PanelHidden(Controller.DocumentRuntimeSerialNumber, ShowPanelReason.DockBarSelectionChanged);
        SetContentPanelContent(e.Selected);
      };
      Controller.DockLocationChanged += (s, e) =>
      {
        SetContent();
      };
      Controller.SideBarGroupSet += (s, e) =>
      {
        SetContent();
      };
    }

    /// <summary>
    /// Asks the item for its content for the collection's current document; a null item clears the
    /// area. The new content is made visible before it is assigned and PanelShown is raised, then
    /// the old content is hidden only if it differs. PanelShown is raised even when the same
    /// content is shown again.
    /// </summary>
    private void SetContentPanelContent(ITabPanelCollectionItem selected)
    {
      var content = selected?.Content(Controller.DocumentRuntimeSerialNumber);
      var oldContent = ContentPanel.Content;

      if (content != null && content.Visible == false)
      {
        content.Visible = true;  // force resize
      }

      ContentPanel.Content = content;

      if (selected != null)
      {
        selected.PanelShown(Controller.DocumentRuntimeSerialNumber, ShowPanelReason.Show);
      }

      if (oldContent != null && oldContent != content)
      {
        if (oldContent.Visible)
        {
          oldContent.Visible = false;  // force resize
        }
      }
    }

    private void SetContent()
    {
      // When floating, the 4-unit right and bottom padding become the resize handles measured by
      // CalcSizeRects.
      this.Padding = Controller.IsFloating ? new Padding(2, 2, 4, 4) : Padding.Empty;  // try for a bit of a window look

      // With tabs hidden, only the content area is shown, and the tab strip is left out of the
      // layout.
      if (Controller.HideTabs is true)
      {
        if (this.Content != ContentPanel)
        {
          this.Content = ContentPanel;
        }
      }
      else
      {
        var dockLocation = Controller.DockLocation;

        // Top, Bottom and Floating put the tabs above the content, Left puts them in a column
        // before it, and Right puts them in a column after it. Any other value leaves the current
        // layout unchanged.
        switch (dockLocation)
        {
          case ControlBarDockLocation.Top:
          case ControlBarDockLocation.Bottom:
          case ControlBarDockLocation.Floating:
            var htl = new TableLayout()
            {
              Padding = Padding.Empty,
              Spacing = new Size(0, 0),
              Rows =
              {
                NavigationPanel,
                new TableRow(new TableCell(ContentPanel, true)){ScaleHeight = true}
              }
            };
            this.Content = htl;
            break;
          case ControlBarDockLocation.Left:
            var ltl = new TableLayout()
            {
              Padding = Padding.Empty,
              Spacing = new Size(0, 0),
              Rows =
              {
                new TableRow
                {
                  ScaleHeight = true,
                  Cells =
                  {
                    new TableCell(NavigationPanel),
                    new TableCell(ContentPanel, true)
                  }
                }
              }
            };
            this.Content = ltl;
            break;
          case ControlBarDockLocation.Right:
            var rtl = new TableLayout()
            {
              Padding = Padding.Empty,
              Spacing = new Size(0, 0),
              Rows =
              {
                new TableRow
                {
                  ScaleHeight = true,
                  Cells =
                  {
                    new TableCell(ContentPanel, true),
                    new TableCell(NavigationPanel)
                  }
                }
              }
            };
            this.Content = rtl;
            break;
        }
      }

      // check this last. If this content was created and held for later
      // the content may be parented by another dockbar. This call would show it here.
      if (ContentPanel.Content == null)
      {
        SetContentPanelContent(Controller.SelectedItem);
      }

      // The hit areas are recomputed here because the padding may have just changed.
      CalcSizeRects();
    }

    /// <summary>
    /// For situations where the panel is permanently per-doc and there is no doc
    /// the call clears out the displayed per-doc panel. Do NOT call the Content on the 
    /// item. Content should only be called when we have a doc.
    /// </summary>
    private void MakeEmpty()
    {
      // Clearing Content makes the next OnNewDocument, OnActiveDocumentChanged or OnLoadComplete
      // call rebuild the layout through SetContent.
      this.Content = null;
      // Now that the control bar is more functional, we shouldn't be assuming
      // based on the per-doc state - the control bar can be hidden or visible.
      // This should be handled on the item level and calling to content
      // should never take place if no document is active.
      if (Controller.SelectedItem?.IsPerDocPanel == true)
      {
        ContentPanel.Content = null;
      }
    }

    internal void OnNewDocument(Rhino.RhinoDoc doc)
    {
      // The layout is rebuilt first if an earlier close emptied it, and only then is the
      // collection notified.
      if (this.Content == null)
      {
        SetContent();
      }
      Controller.OnNewDocument(doc);
    }

    internal void OnCloseDocument(Rhino.RhinoDoc doc)
    {
      if (doc != null)
      {
        // The display is emptied only if the closing document is the one this collection is
        // currently showing.
        if (doc.RuntimeSerialNumber == Controller.DocumentRuntimeSerialNumber)
        {
          MakeEmpty();
        }
      }
      Controller.OnCloseDocument(doc);
    }

    // Using a NULL doc will clear the selected per-doc control.
    internal void OnActiveDocumentChanged(Rhino.RhinoDoc doc)
    {
      if (HostUtils.RunningOnOSX && !Controller.IsFloating)
      {
        // don't respond to these unless we're floating or on windows
        return;
      }

      if (doc == null)
      {
        MakeEmpty();
      }      

      // The old serial is captured before the controller switches documents, so that PanelHidden
      // below reports the document being left.
      var previousDocSerial = Controller.DocumentRuntimeSerialNumber;

      Controller.OnActiveDocumentChanged(doc);

      var item = Controller.SelectedItem;

      // if we need to update
      if (doc != null && item != null && item.IsPerDocPanel)
      {
        var previousSelected = ContentPanel.Content;

        SetContentPanelContent(item);

        // hide the previous since 'showing' doesn't apply to per-doc panels.
        if (previousSelected != null && previousSelected != ContentPanel.Content)
        {
          previousSelected.Visible = false;

          // only call back when the doc has changed
          if (previousDocSerial != Controller.DocumentRuntimeSerialNumber)
          {
            item.PanelHidden(previousDocSerial, ShowPanelReason.DockBarSelectionChanged);
          }
        }
      }

      // If we don't already have content (because doc was null when the content is made) and we have 
      // a doc then we should still try to make the content after the ControlBar has been made visible.
      // This deals with initial startup use cases.
      if (this.Content == null && doc != null && doc.RuntimeSerialNumber == Controller.DocumentRuntimeSerialNumber)
      {
        SetContent();
      }
    }

    private void OnRhinoAppSettingsChanged(object sender, EventArgs e)
    {
      var newColor = Rhino.UI.RuiIo.Controls.RuiControls.BackgroundColor;
      if (this.BackgroundColor != newColor)
      {
        this.BackgroundColor = newColor;
      }
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // If there are items and none is selected, the first one is selected. Otherwise the
      // selection-changed path is re-raised, so the existing handler installs the content. The
      // control then subscribes to settings changes and registers itself with TabPanels.
      if (Controller.Items.Count > 0 && Controller.SelectedItem == null)
      {
        Controller.SelectedItem = Controller.Items[0];
      }
      else
      {
        Controller.OnSelectionChanged();
      }
      Rhino.RhinoApp.AppSettingsChanged += OnRhinoAppSettingsChanged;
      TabPanels.Add(this);

      if (this.Content == null)
      {
        SetContent();
      }
    }

    protected override void OnUnLoad(EventArgs e)
    {
      Rhino.RhinoApp.AppSettingsChanged -= OnRhinoAppSettingsChanged;
      base.OnUnLoad(e);
      // The next OnLoadComplete sees Content as null and rebuilds it.
      this.Content = null; // force recreation on next load
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // The control disposes the collection it was given.
      Controller?.Dispose();
    }

    #region RESIZING (decided to not code TabbablePanels or react to per-platform dock locations)
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);

      if (SupportsSizing)
      {
        if (_sizeTrackingMode == SizeMode.None)
        {
          this.Cursor = Cursors.Default;
        }
      }

      // Leaving the control cancels any drag in progress.
      if (_sizeTrackingMode != SizeMode.None)
      {
        ClearSizeTracking();
      }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // Only a primary-button press inside a hit area starts a drag. The press location and
      // current size become the reference for every later Resize.
      if (SupportsSizing && e.Buttons == MouseButtons.Primary)
      {
        this._sizeTrackingMode = SizeModeHitTest(e);

        if (_sizeTrackingMode == SizeMode.None)
        {
          this.ClearSizeTracking();
          return;
        }
        else
        {
          this.SetCursorFromSizeMode(_sizeTrackingMode);
          _sizeAnchorPoint = e.Location;
          _sizeStartTracking = (SizeF)Size;
        }
      }
    }
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (_sizeTrackingMode != SizeMode.None)
      {
        // A final resize is applied at the release point before the tracking is cleared.
        Resize(e);
        ClearSizeTracking();
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (SupportsSizing)
      {
        // While not dragging, movement only updates the cursor; while dragging, it resizes live.
        if (_sizeTrackingMode == SizeMode.None)
        {
          var mode = SizeModeHitTest(e);
          SetCursorFromSizeMode(mode);
          return;
        }
        else
        {
          Resize(e);
        }
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);

      CalcSizeRects();
    }

    /// <summary>
    /// Builds three handle areas from the right and bottom padding. Example, a 200x100 control with
    /// right and bottom padding of 4: bottom is x 0..196, y 96..100; side is x 196..200, y 0..96;
    /// corner is x 194..200, y 94..100. The corner area reaches 2 units into the content so it is
    /// easier to grab.
    /// </summary>
    void CalcSizeRects()
    {
      _bottomResizeRect = RectangleF.FromSides(
        0,
        this.Height - this.Padding.Bottom,
        this.Width - this.Padding.Right,
        this.Height);

      _sideResizeRect = RectangleF.FromSides(
        this.Width - this.Padding.Right,
        0,
        this.Width,
        this.Height - this.Padding.Bottom);

      _cornerResizeRect = RectangleF.FromSides(
        this.Width - this.Padding.Right - 2,
        this.Height - this.Padding.Bottom - 2,
        this.Width,
        this.Height);
    }

    void ClearSizeTracking()
    {
      _sizeTrackingMode = TabPanelCollectionControl.SizeMode.None;
      _sizeStartTracking = SizeF.Empty;
      _sizeAnchorPoint = PointF.Empty;
      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// The new size is the size at mouse-down plus the pointer's offset from the press point, with
    /// each side clamped to at least 32. Example in BottomRight mode: start 200x150, press at
    /// (198,148), pointer at (238,120) gives a delta of (40,-28) and a new size of 240x122. The
    /// size is DPI-scaled at the pointer's screen position and applied to the floating bar by its
    /// dock bar id.
    /// </summary>
    void Resize(MouseEventArgs e)
    {
      if (!SupportsSizing || _sizeTrackingMode == SizeMode.None)
      {
        return;
      }

      var delta = new SizeF(0, 0);

      switch (_sizeTrackingMode)
      {
        case SizeMode.Bottom:
          delta.Height = e.Location.Y - _sizeAnchorPoint.Y;
          break;

        case SizeMode.Right:
          delta.Width = e.Location.X - _sizeAnchorPoint.X;
          break;

        case SizeMode.BottomRight:
          delta.Width = e.Location.X - _sizeAnchorPoint.X;
          delta.Height = e.Location.Y - _sizeAnchorPoint.Y;
          break;

        default: return;
      }

      var newSize = new SizeF(
        Math.Max(32, _sizeStartTracking.Width + delta.Width),
        Math.Max(32, _sizeStartTracking.Height + delta.Height));

      TabPanelDockBar.ResizeFloating(Controller.DockBarId, TabPanels.DpiScale(newSize, PointToScreen(e.Location)));
    }

    void SetCursorFromSizeMode(SizeMode mode)
    {
      var cursor = Eto.Forms.Cursors.Default;
      switch (mode)
      {
        case SizeMode.BottomRight:
          cursor = Eto.Forms.Cursors.SizeBottomRight;
          break;

        case SizeMode.Bottom:
          cursor = Eto.Forms.Cursors.SizeBottom;
          break;

        case SizeMode.Right:
          cursor = Eto.Forms.Cursors.SizeRight;
          break;
      }

      if (this.Cursor != cursor)
      {
        this.Cursor = cursor;
      }
    }

    SizeMode SizeModeHitTest(MouseEventArgs e)
    {
      if (_cornerResizeRect.Contains(e.Location))
      {
        return SizeMode.BottomRight;
      }
      if (_bottomResizeRect.Contains(e.Location))
      {
        return SizeMode.Bottom;
      }
      if (_sideResizeRect.Contains(e.Location))
      {
        return SizeMode.Right;
      }
      return SizeMode.None;
    }

    /// <summary>
    /// Resizing is handled here only when the bar is floating and floating bars are borderless.
    /// </summary>
    bool SupportsSizing => Controller.IsFloating && TabPanels.BorderlessWhenFloating;
    #endregion

    #region Legacy Interface Support
    /// <summary>
    /// This sets the collection's dock location from the legacy notification.
    /// </summary>
    public void LocationChanged(ControlBarDockLocation location)
    {
      Controller.DockLocation = location;
    }

    public void FloatingStateChanged(bool isFloating)
    {
      Controller.DockLocation = ControlBarDockLocation.Floating;
    }

    public void CalcControlBarMinSizes(out System.Drawing.Size floatingSize, out System.Drawing.Size dockedVertSize, out System.Drawing.Size dockedHorizontalSize, out int tabHeight)
    {
      // Fixed minimums of 50x50 for every state and a tab height of 32, whatever the content is.
      floatingSize = dockedVertSize = dockedHorizontalSize = new System.Drawing.Size(50, 50);
      tabHeight = 32;
    }
    #endregion

    internal TabPanelCollection Controller
    {
      get;
    }

    TabPanelCollectionNavigationControl NavigationPanel
    {
      get;
    }

    Panel ContentPanel
    {
      get; set;
    }
  }
}
