/*
 * Builds the header and tab strip of a tab-panel collection. It holds a caption bound to the
 * collection name, a gear button that opens the options form, a close button that hides the dock
 * bar, and a TabControl listing the collection's items. SetContent rebuilds the layout whenever
 * the dock location changes: floating puts the caption row above the tabs, top and bottom docking
 * puts the gear beside the tabs, and side docking stacks the tabs over the gear beside a vertical
 * separator. When floating bars are borderless, caption mouse events drag the dock bar or toggle
 * docking. Items added to or removed from the collection are mirrored into the tab control through
 * its events.
 */
using System;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.RuiIo.Controls;

namespace Rhino.UI.TabPanels
{
    class TabPanelCollectionNavigationControl : Panel
    {
    TabControlSeparator Separator { get; } = new TabControlSeparator();

    /// <summary>
    /// Mack the pannels broser
    /// </summary>
    public TabPanelCollectionNavigationControl(TabPanelCollection collection)
    {
      Controller = collection;

      CaptionLabel = new Rhino.UI.Controls.StaticAlignedLabel
      {
        TextAlignment = TextAlignment.Center,
        VerticalAlignment = VerticalAlignment.Center,
      };

      // The caption text follows the Name of a TabPanelCollection data context in both directions.
      CaptionLabel.TextBinding.BindDataContext((TabPanelCollection m) => m.Name, DualBindingMode.TwoWay);

      Gear = new TabPanelGearButton(16);
      Gear.MouseDown += MouseDownOnGear;

      CloseButton = new TabPanelCloseButton(16);
      // Pressing the close button hides the collection's whole dock bar rather than removing any
      // item.
      CloseButton.MouseDown += (s, e) => TabPanelDockBar.Show(Controller.DockBarId, false);

      TabControl = new TabControl(Controller)
      {
        Separator = Separator,
      };

      Controller.ItemAdded += OnItemAddedToController;
      Controller.ItemRemoved += OnItemRemovedFromController;
      // The layout is built here and again on each dock location change; OnLoadComplete rebuilds
      // it only if OnUnLoad cleared it.
      SetContent();
      Controller.DockLocationChanged += (s, e) => SetContent();
    }

    void SetContent()
    {
      // Marks the tab control for a size recalculation before the layout that places it is built.
      TabControl.IsDirty = true;
      TabControl.CalculateWidthAndHeight();
      // Handlers are cleared first so that repeated rebuilds do not stack them; only the floating
      // case adds them back.
      ClearCaptionHooks();

      TableLayout layout;
      switch (Controller.DockLocation)
      {
        case ControlBarDockLocation.Floating:
          SetCaptionHooks();
          // Width -1 and height 1 give a one-pixel horizontal line under the tabs.
          Separator.Width = -1;
          Separator.Height = 1;
          var content = new TableLayout
          {
            Padding = 2,
            Spacing = new Eto.Drawing.Size(0, 0),
            Rows =
            {
              new TableLayout
              {
                Padding = new Eto.Drawing.Padding(0,0,0,2),
                Spacing = new Eto.Drawing.Size(2, 0),
                Rows =
                {
                  TabPanels.BorderlessWhenFloating ? new TableRow(new TableCell(CaptionLabel, true), Gear, CloseButton)  : new TableRow(new TableCell(CaptionLabel, true), Gear)
                }
              },
              new TableRow(new TableCell(TabControl, true)),
              new TableRow(new TableCell(Separator, true)),
            }
          };
          Content = content;
          break;
        case ControlBarDockLocation.Top:
        case ControlBarDockLocation.Bottom:
          Separator.Width = -1;
          Separator.Height = 1;
          content = new TableLayout
          {
            Padding = 2,
            Spacing = new Eto.Drawing.Size(2, 0),
            Rows =
            {
              new TableRow(new TableCell(TabControl, true), new TableCell(Gear)),
              new TableRow(new TableCell(Separator, true)),
            }
          };
          Content = content;
          break;
        case ControlBarDockLocation.Left:
        case ControlBarDockLocation.Right:
          //Column 1
          content = new TableLayout
          {
            Padding = 0,
            Spacing = new Eto.Drawing.Size(0, 0),
            Rows =
            {
              new TableRow(new TableCell(TabControl)){ ScaleHeight = true },
              Gear,
            }
          };
          layout = content;

          //Column 2
          Separator.Width = 1;
          Separator.Height = -1;
          content = new TableLayout
          {
            Padding = 2,
            Spacing = new Eto.Drawing.Size(0, 0),
            Rows =
            {
                Controller.DockLocation != ControlBarDockLocation.Right ? new TableRow ( layout,Separator) { ScaleHeight = true }
                                                                          : new TableRow (Separator,layout) { ScaleHeight = true },
            }
          };
          Content = content;
          break;
      }
    }

    void SetCaptionHooks()
    {
      // When floating bars are borderless, the caption acts as the handle for moving the bar.
      if (TabPanels.BorderlessWhenFloating)
      {
        CaptionLabel.MouseEnter += (s, e) => CaptionLabel.Cursor = Cursors.Move;
        CaptionLabel.MouseLeave += CaptionLabelOnMouseLeave;
        CaptionLabel.MouseDown += CaptionLableOnMouseDown;
        CaptionLabel.MouseUp += CaptionLabelOnMouseUp;
        CaptionLabel.MouseMove += CaptionLabelOnMouseMove;
        CaptionLabel.MouseDoubleClick += CaptionLabelOnMouseDoubleClick;
      }
    }

    void ClearCaptionHooks()
    {
      //This is use on layout change...
      CaptionLabel.MouseEnter -= (s, e) => CaptionLabel.Cursor = Cursors.Move;
      CaptionLabel.MouseLeave -= CaptionLabelOnMouseLeave;
      CaptionLabel.MouseDown -= CaptionLableOnMouseDown;
      CaptionLabel.MouseUp -= CaptionLabelOnMouseUp;
      CaptionLabel.MouseMove -= CaptionLabelOnMouseMove;
      CaptionLabel.MouseDoubleClick -= CaptionLabelOnMouseDoubleClick;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      if (Content is null)
        SetContent();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      // Clearing the content on unload makes OnLoadComplete rebuild the layout when the control
      // loads again.
      Content = null;
    }

    TabControl TabControl { get; }
    TabPanelGearButton Gear { get; }
    TabPanelCloseButton CloseButton { get; }
    Eto.Drawing.PointF _captionMouseDownPoint = Eto.Drawing.PointF.Empty;
    bool _captionMouseDown = false;
    private void CaptionLabelOnMouseLeave(object sender, MouseEventArgs e)
    {
      // Leaving the caption cancels a pending drag, so a press that leaves the label never starts
      // one.
      _captionMouseDown = false;
      CaptionLabel.Cursor = Cursors.Default;
    }


    void CaptionLableOnMouseDown(object sender, MouseEventArgs e)
    {
      // Only a press with the primary button alone arms a drag. The release check uses HasFlag, so
      // it disarms even when other buttons are held.
      if (e.Buttons == MouseButtons.Primary)
      {
        _captionMouseDown = true;
        _captionMouseDownPoint = e.Location;
      }
    }
    void CaptionLabelOnMouseUp(object sender, MouseEventArgs e)
    {
      if (e.Buttons.HasFlag(MouseButtons.Primary))
      {
        _captionMouseDown = false;
      }
    }

    void CaptionLabelOnMouseMove(object sender, MouseEventArgs e)
    {
      if (_captionMouseDown)
      {
        bool beginDrag = true;
        //Big moves only while docked hum hum
        if (Controller.IsDocked)
        {
          float moveThreshold = (Controller.IsDockedOnSide ? CaptionLabel.Width : CaptionLabel.Height) * 0.25f;
          beginDrag = Rhino.UI.RuiIo.Controls.RuiControls.Distance(_captionMouseDownPoint, e.Location) >= moveThreshold;
        }

        if (beginDrag)
        {
          var clickingPoint = _captionMouseDownPoint;
          var mouseDownLocationInScreenSpace = CaptionLabel.PointToScreen(_captionMouseDownPoint);
          // The press state is cleared before StartDrag so further move events cannot start the
          // drag again.
          _captionMouseDown = false;
          _captionMouseDownPoint = Eto.Drawing.PointF.Empty;
          // The press point is passed once in caption coordinates and once converted to screen
          // space and then to the OS point convention.
          TabPanelDockBar.StartDrag(Controller.DockBarId, clickingPoint, TabPanels.ToOSScreenPoint(mouseDownLocationInScreenSpace));
        }
      }
    }

    void CaptionLabelOnMouseDoubleClick(object sender, MouseEventArgs e)
    {
      _captionMouseDown = false;
      // A double-click switches between docked and floating and cancels any pending drag.
      TabPanelDockBar.ToggleDocking(Controller.DockBarId);
    }
    public TabPanelCollection Controller { get; }
    Label CaptionLabel { get; }

    /// <summary>
    /// Adds a new page to the viewable collection.
    /// </summary>
    /// <param name="item">Page to add.</param>
    public void Add(ITabPanelCollectionItem item)
    {
      // Null items are ignored.
      if (item is null)
        return;

      TabControl?.Add(item);
    }
    void OnItemAddedToController(object sender, EventArgs e)
    {
      // The added item arrives as the event sender, not in the event args.
      if (sender is ITabPanelCollectionItem item)
      {
        Add(item);
        // After adding, the tab control is marked dirty so its size is recalculated.
        TabControl.MakeDirty();
      }
    }
    void OnItemRemovedFromController(object sender, EventArgs e)
    {
      if (sender is ITabPanelCollectionItem item)
        TabControl?.RemoveItem(item);
    }
    void MouseDownOnGear(object sender, MouseEventArgs e)
    {
      // Only a plain primary click opens the options form, which is anchored to the image view
      // that raised the event.
      if (e.Buttons != MouseButtons.Primary)
        return;

      if (sender is not ImageView w)
        return;

      TabPanelCollectionNavigationOptionsForm.Display(w, Controller);
    }

    /// <summary>
    /// The control for navigating between each item within a paged collection.
    /// </summary>
    class NavigationItem : Panel
    {
      /// <summary>
      /// Clicks on the image, the label or the panel itself raise Clicked with this item as sender,
      /// and all three show the localized caption as a tooltip.
      /// </summary>
      public NavigationItem(ITabPanelCollectionItem item)
      {
        CollectionItem = item;
        Text = new Eto.Forms.Label
        {
          Text = item.LocalizedText,
          Wrap = WrapMode.None,
          ToolTip = item.LocalizedText,
        };

        Image = new ImageView
        {
          Image = item.Image,
          ToolTip = item.LocalizedText
        };

        this.ToolTip = item.LocalizedText;
        Text.MouseDown += OnMouseDown;
        Image.MouseDown += OnMouseDown;
        MouseDown += OnMouseDown;

        Content = new TableLayout
        {
          Padding = new Eto.Drawing.Padding(0),
          Spacing = new Eto.Drawing.Size(2, 0),
          Rows =
                {
                    Image
                }
        };
      }

      /// <summary>
      /// Gets or sets a value indicating whether this item has been selected.
      /// </summary>
      public bool Selected
      {
        set
        {
          // Selecting applies the hot background color; deselecting copies the parent's
          // background, so the item must already have a parent.
          Text.BackgroundColor = BackgroundColor = value ? RuiControls.HotBackgroundColor : Parent.BackgroundColor;
        }
      }

      /// <summary>
      /// Event triggered whenever this control is clicked with the mouse.
      /// </summary>
      public event EventHandler Clicked;

      /// <summary>
      /// Handle the mouse click on the control.
      /// </summary>
      /// <param name="sender">Sender object.</param>
      /// <param name="e">Event args.</param>
      private void OnMouseDown(object sender, MouseEventArgs e)
      {
        if (e.Buttons == MouseButtons.Primary)
          Clicked?.Invoke(this, e);
      }

      public Guid Id => CollectionItem.Id;

      /// <summary>
      /// Gets the label for the view.
      /// </summary>
      public Label Text { get; }

      /// <summary>
      /// Gets the image that shows the visuals of the page.
      /// </summary>
      public ImageView Image { get; }

      /// <summary>
      /// Gets the page that this item refers to.
      /// </summary>
      public ITabPanelCollectionItem CollectionItem { get; }
    }



  }
}
