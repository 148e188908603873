/*
 * Hosts one tab-panel collection inside a docking bar. It builds a layout around a shared
 * ContentPanel, choosing a navigation tab strip, grippers and a gear button by dock location,
 * popped-up state and whether tabs are hidden. It then swaps the selected item's control into that
 * panel as selection and the active document change. The constructor creates the child controls,
 * subscribes to collection, state and settings events through SetHooks, and builds the first
 * layout. Load and unload add and remove the settings subscriptions, and Dispose unhooks
 * everything and detaches from the collection. While floating, mouse drags on the bottom and right
 * edges resize the floating bar.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.ObjectProperties;
using Size = Eto.Drawing.Size;

#pragma warning disable CS0612, CS0618

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Panel for one collection and its per-window state. It also receives dock-bar notifications
  /// through IControlBarNotifictions.
  /// </summary>
  [CLSCompliant(false)]
  internal class TabPanelCollectionControl : Panel, IControlBarNotifictions
  {
    /// <summary>
    /// Mouse location when a resize drag began. Resize measures every move from this point, so
    /// offsets are totals rather than steps.
    /// </summary>
    private PointF _sizeAnchorPoint = Point.Empty;
    /// <summary>
    /// Control size when the drag began. It is the base that the drag offset is added to.
    /// </summary>
    private SizeF _sizeStartTracking = SizeF.Empty;
    /// <summary>
    /// Hit-test rectangles, rebuilt by CalcSizeRects whenever the size or layout changes.
    /// </summary>
    private RectangleF _bottomResizeRect = RectangleF.Empty;
    private RectangleF _sideResizeRect = RectangleF.Empty;
    private RectangleF _cornerResizeRect = RectangleF.Empty;
    /// <summary>
    /// Which edge a drag is resizing. None means no drag is in progress.
    /// </summary>
    private enum SizeMode
    {
      None,
      Bottom,
      Right,
      BottomRight
    }

    private SizeMode _sizeTrackingMode = SizeMode.None;

    /// <summary>
    /// Each stored handler also acts as an "already subscribed" flag. SetHooks(true) subscribes
    /// only while its field is null, so repeated calls never add a handler twice.
    /// </summary>
    private EventHandler<TabPanelCollectionState.SelectionChangedEventArgs> _onSelectionChanged;
    private EventHandler _dockLocationChanged;
    private EventHandler _sideBarGroupSet;
    private EventHandler _tabIconSizeChanged;
    private EventHandler _updateTabControl;
    private EventHandler _itemAddedToController;
    private EventHandler _itemRemovedFromController;
    private EventHandler<MacDocumentChangedArgs> _onMacDocumentChanged;

    /// <summary>
    /// Taken from a static counter with pre-increment, so the first instance gets 1 and the second
    /// gets 2. The initializer runs before the constructor body.
    /// </summary>
    public uint RuntimeSerialNumber { get; } = ++_nextRuntimeSerialNumber;

    public TabPanelCollectionControl(TabPanelCollection collection, TabPanelCollectionState state, bool poppedUp)
    {
      // State and collection are assigned first because every child control and SetContent read
      // them.
      ControllerState = state;
      IsPoppedUp = poppedUp;
      Padding = 0;
      // The collection is also the DataContext, so bindings in child controls resolve against it.
      DataContext = Controller = collection;
      ContentPanel = new BasePanel (false);
      // The selected item's control lives inside this one panel. Layouts are rebuilt around it,
      // and its size changes are pushed to toolbar and flexi content.
      ContentPanel.SizeChanged += ContentPanel_SizeChanged;
      NavigationPanel = new TabPanelCollectionNavigationControl(collection, state, poppedUp);
      // Both grippers are kept alive. SetContent places whichever fits the dock location, and
      // SetGripperText updates both.
      HGripper = new TabPanelGripperControl(Controller.DockBar, state.MacWindowRuntimeSerialNumber, Orientation.Horizontal);
      VGripper = new TabPanelGripperControl(Controller.DockBar, state.MacWindowRuntimeSerialNumber, Orientation.Vertical);

      Gear = new TabPanelGearButton(TabPanelSettings.GearIconSize);
      // Opens the options form anchored at the gear button for this collection's state.
      Gear.Clicked += (s, e) => TabPanelCollectionNavigationOptionsForm.Display(Gear, ControllerState, false, default);

      // Existing items are added to the tab strip before hooks are attached and the layout is
      // built.
      foreach (var item in collection.Items)
        NavigationPanel.Add(item);

      // Hooks go in before SetContent so changes raised during or after the first build are
      // handled.
      SetHooks(true);
      SetContent();
    }


    public bool IsPoppedUp { get; }
    public uint DocumentRuntimeSerialNumber => ControllerState.DocumentRuntimeSerialNumber;


    private static uint _nextRuntimeSerialNumber;
    /// <summary>
    /// With false, clears every stored handler and removes every subscription, including the Mac
    /// one, whichever platform is running. With true, adds only the missing ones.
    /// </summary>
    private void SetHooks(bool hook)
    {
      if (!hook)
      {
        _onSelectionChanged = null;
        _dockLocationChanged = _sideBarGroupSet = _tabIconSizeChanged = _updateTabControl = null;
        _itemAddedToController = _itemRemovedFromController = null;
        ControllerState.SelectionChanged -= OnSelectionChanged;
        ControllerState.DockLocationChanged -= SetContentOnChange;
        Controller.SideBarSet -= SetContentOnChange;
        TabPanelSettings.TabIconSizeChanged -= SetContentOnChange;
        Controller.UpdateTabControl -= UpdateTabControl;
        _onMacDocumentChanged = null;
        MRDocumentModelWindowControllerMap.MacDocumentChanged -= OnMacDocumentChanged;

        Controller.ItemAdded -= OnItemAddedToController;
        Controller.ItemRemoved -= OnItemRemovedFromController;
      }
      else
      {
        // The document-window map event is only subscribed on macOS. The assignment stores the
        // handler and subscribes it in one step.
        if (RunningOnOSX && _onMacDocumentChanged == null)
          MRDocumentModelWindowControllerMap.MacDocumentChanged += _onMacDocumentChanged = OnMacDocumentChanged;
        if (_onSelectionChanged == null)
          ControllerState.SelectionChanged += _onSelectionChanged = OnSelectionChanged;
        if (_dockLocationChanged == null)
          ControllerState.DockLocationChanged += _dockLocationChanged = SetContentOnChange;
        if (_sideBarGroupSet == null)
          Controller.SideBarSet += _sideBarGroupSet = SetContentOnChange;
        if (_tabIconSizeChanged == null)
          TabPanelSettings.TabIconSizeChanged += _tabIconSizeChanged = SetContentOnChange;
        if (_updateTabControl == null)
          Controller.UpdateTabControl += _updateTabControl = UpdateTabControl;
        if (_itemAddedToController == null)
          Controller.ItemAdded += _itemAddedToController = OnItemAddedToController;
        if (_itemRemovedFromController == null)
          Controller.ItemRemoved += _itemRemovedFromController = OnItemRemovedFromController;
      }
    }

    /// <summary>
    /// With HideSingleToolBarTab on, one tab and several tabs use different layouts. Only the step
    /// from 1 to 2 items rebuilds: 1→2 triggers and 2→3 does not.
    /// </summary>
    private void OnItemAddedToController(object sender, EventArgs e)
    {
      // 802030 (unload panel dlgis text follows prev panel).  Force Reset again because we may have reached 2 tabs and therefore navigation 
      // panel is visible again.  Hacky but must also do it in  OnItemRemovedFromController.
      if (TabPanelSettings.HideSingleToolBarTab && Controller.Count == 2)
        SetContent();
    }

    private void OnItemRemovedFromController(object sender, EventArgs e)
    {
      // Rebuilds when dropping below two items, so 2→1 and 1→0 trigger and 3→2 does not.
      if (TabPanelSettings.HideSingleToolBarTab && Controller.Count < 2)
        SetContent();
    }

    /// <summary>
    /// Shared by the dock-location, side-bar and tab-icon-size events. Cached item images are
    /// dropped first so the rebuilt tabs do not reuse images made for the old settings.
    /// </summary>
    private void SetContentOnChange(object sender, EventArgs e)
    {
      foreach (var item in Controller.Items)
        item.ClearCachedImage();
      SetContent();
    }

    private void OnSelectionChanged(object sender, TabPanelCollectionState.SelectionChangedEventArgs e)
    {
      // The outgoing control is hidden before the previous item is told it is hidden.
      if (ContentPanel.Content != null)
        ContentPanel.Content.Visible = false;

      e.Previous?.PanelHidden(DocumentRuntimeSerialNumber, ShowPanelReason.Hide);
      // Before load the panel is left alone. OnLoadComplete re-raises the selection, and
      // SetContent fills an empty panel.
      if (Loaded)
        SetContentPanelContent(e.Selected);
      // The gripper shows the selected item's localized text, unless its content is a properties
      // editor, which supplies its own text. Side bars show no gripper text.
      var gripperText = ControllerState?.SelectedItem?.LocalizedText;
      if (ControllerState?.SelectedItem?.Content(ControllerState.DocumentRuntimeSerialNumber, IsPoppedUp) is PropertiesEditorPanel p)
        gripperText = p.GripperText;
      if (!Controller.IsSideBar)
        SetGripperText(gripperText);
    }

    internal void SetGripperText(string text)
    {
      // Guards against calls arriving while this control or either gripper is being torn down.
      if (!IsDisposed && !VGripper.IsDisposed && !HGripper.IsDisposed)
        VGripper.Text = HGripper.Text = text;
    }

    private void SetContentPanelContent(TabPanelCollectionItem selected)
    {
      // Gets the selected item's control for the current document and popped-up state. A null
      // selection or null control shows the empty-container label instead.
      var docSN = DocumentRuntimeSerialNumber;
      var content = selected?.Content(docSN, IsPoppedUp);
      var previous = ContentPanel.Content;
      // The new control is made visible before it is attached. The previous one is hidden only
      // afterwards, and only if it differs.
      if (content != null && !content.Visible)
        content.Visible = true;

      ContentPanel.Content = content ?? CreateEmptyContentControl();
      // Toolbar and flexi content must match the panel size after each swap.
      UpdateContentSize();

      selected?.PanelShown(docSN, ShowPanelReason.Show);
      // Doesn't seem possible to set previous to Invisible and then back to Visible on the same control instance
      // in a single execution cycle.  See RH-58985 and RH-58914.
      if (previous is not null && previous != content && previous.Visible)
        previous.Visible = false;

      // Current is the item's control and may be null even though the empty label is displayed.
      ContentChanged?.Invoke(this, new ContentChangedEventArgs(previous, content));
    }

    internal event EventHandler<ContentChangedEventArgs> ContentChanged;

    /// <summary>
    /// RH-92175 Solved with this AlignedLabel and 802028 (empty panel appears splitter dragged to no where).
    /// Technically a label isn't needed or a TabControl.
    /// </summary>
    private Label CreateEmptyContentControl()
    {
      // Label naming the collection, word-wrapped, centred horizontally and aligned to the top.
      return new StaticAlignedLabel
      {
        TextColor = TabPanelColors.TextColor(true),
        Text = string.Format(Localization.LocalizeString("'{0}' Container is empty", this, 1969),
          Controller.Name),
        Wrap = WrapMode.Word,
        TextAlignment = TextAlignment.Center,
        VerticalAlignment = VerticalAlignment.Top
      };
    }

    private TabPanelGripperControl HGripper { get; }
    private TabPanelGripperControl VGripper { get; }
    private TabPanelGearButton Gear { get; }

    private void UpdateTabControl(object sender, EventArgs e)
    {
      // Passes collection-driven tab changes on to the navigation strip.
      NavigationPanel.UpdateTabControl(false);
    }

    /// <summary>
    /// Rebuilds the whole layout around the same ContentPanel, so the displayed item control
    /// survives and is only re-parented. The first branch serves hosted side-bar views, or side
    /// bars under the Eto command UI, when not popped up; it embeds a TabControl directly. The
    /// second uses the navigation strip with grippers and gear. In each branch HideTabs picks the
    /// tab-less form. Only the second branch fills an empty ContentPanel and recomputes resize
    /// rectangles.
    /// </summary>
    internal void SetContent()
    {
      // && binds tighter than ||, so this reads !IsPoppedUp && (hosted view || (Eto command UI &&
      // side bar)).
      if (!IsPoppedUp && (Controller.IsHostedSidebarView || CommandPanels.UseEtoCommandUI && Controller.IsSideBar))
      {
        if (Controller.HideTabs(DocumentRuntimeSerialNumber))
        {
          Content = new Panel
          {
            Padding = ContentPadding,
            Content = ContentPanel
          };
        }
        else
        {
          // When the command prompt has state for the same Mac window, its dock location is copied
          // here, so the tab side follows the prompt.
          var promptState = TabPanelDockBars.FromDockBarId(PanelIds.CommandPrompt)?.StateFromSerialNumber(ControllerState.MacWindowRuntimeSerialNumber);
          if (promptState != null)
            ControllerState.DockLocation = promptState.Placement.DockLocation;
          var tabControl = new TabControl(Controller, ControllerState, true);
          var t = new NestedContentTableLayout();
          // Left dock puts the tabs in a column before the content, Right puts them after it, and
          // anything else stacks tabs above content. ForceVerticalToTop tells the border the tabs
          // are on top.
          if (!ControllerState.ForceVerticalToTop && ControllerState.DockLocation == ControlBarDockLocation.Left)
          {
            t.Rows.Add(new TableRow(
              tabControl,
              new TableCell(new ContentPanelWithBorder(ControllerState.DockLocation,
                ControllerState.DockLocation, ContentPanel), true)) { ScaleHeight = true });
          }
          else if (!ControllerState.ForceVerticalToTop && ControllerState.DockLocation == ControlBarDockLocation.Right)
          {
            t.Rows.Add(new TableRow(
              new TableCell(new ContentPanelWithBorder(ControllerState.DockLocation,
                ControllerState.DockLocation, ContentPanel), true),
              tabControl) { ScaleHeight = true });
          }
          else
          {
            t.Rows.Add(new TableRow(new TableCell(tabControl, true)));
            t.Rows.Add(new TableRow(new TableCell(new ContentPanelWithBorder(
              ControllerState.ForceVerticalToTop ? ControlBarDockLocation.Top : ControllerState.DockLocation,
              ControllerState.DockLocation, ContentPanel), true)) { ScaleHeight = true });
          }
          Content = t;
        }
      }
      else
      {
        // Padding is forced to 0 here, which CalcSizeRects then uses for the resize rectangles.
        Padding = 0;
        Gear.DrawBorderOnSide = null;
        // The gear is 4 pixels wider than tall; a GearIconSize of 16 gives 20×16.
        Gear.Size = new Size(TabPanelSettings.GearIconSize + 4, TabPanelSettings.GearIconSize);

        HGripper.ShowText = VGripper.ShowText = Controller.ShowGripperText(DocumentRuntimeSerialNumber);
        // A popped-up control is laid out as floating, whatever the state's dock location says.
        var loc = IsPoppedUp ? ControlBarDockLocation.Floating : ControllerState.DockLocation;
        if (Controller.HideTabs(DocumentRuntimeSerialNumber))
        {
          switch (loc)
          {
            // Floating and any value not listed below get the bare content panel.
            default: // what about ControlBarDockLocation.Unknown
              Content = new Panel
              {
                Padding = 0,
                Content = ContentPanel
              };
              break;
            // Horizontal bars put the vertical gripper to the left of the content.
            case ControlBarDockLocation.Top:
            case ControlBarDockLocation.Bottom:
              {
                var t = new ContentTableLayout();
                t.Rows.Add(new TableRow(
                  new TableCell(new PanelWithSeparator(loc, VGripper),
                    false),
                  new TableCell(ContentPanel, true)) { ScaleHeight = true });
                Content = t;
              }
              break;
            // Vertical bars put a gripper row (with the gear unless it is a side bar) above the
            // content.
            case ControlBarDockLocation.Left:
            case ControlBarDockLocation.Right:
              {
                var t = new ContentTableLayout();
                t.Rows.Add(new TableRow(
                  new TableCell(NewGripperGearRow(), true)) { ScaleHeight = false });
                t.Rows.Add(new TableRow(
                  new TableCell(new PanelWithSeparator(loc, ContentPanel), true)) { ScaleHeight = true });
                Content = t;
              }
              break;
          }
        }
        else
        {
          switch (loc)
          {
            default: // what about ControlBarDockLocation.Unknown
              {
                // Floating with tabs: the navigation strip sits above the content, and the layout
                // background follows the theme.
                var t = new ContentTableLayout { Padding = new Padding(0) };
                t.Rows.Add(NavigationPanel);
                t.Rows.Add(new TableLayout
                {
                  Padding = 1, // I don't know why the floating panel is 1 pixel off in a corner?
                  Rows =
                  {
                    new TableRow(
                      new TableCell(ContentPanel, true)) { ScaleHeight = true }
                  }
                });
                Content = t;
                Content.ApplyTheme(() => { Content.BackgroundColor = ThemeSettings.Content.Background; });
              }
              break;
            case ControlBarDockLocation.Top:
            case ControlBarDockLocation.Bottom:
              {
                // Navigation strip across the top; below it, the vertical gripper beside the
                // content.
                var t = new ContentTableLayout
                {
                  Rows =
                  {
                    new TableRow(
                      new TableCell(new NestedContentTableLayout
                      {
                        Rows =
                        {
                          new TableRow(
                            new TableCell(NavigationPanel, true))
                            {ScaleHeight = false},
                          new TableRow(
                            new TableCell(new TableLayout
                              {
                                Spacing = new Size(0, 0),
                                Padding = 0,
                                Rows =
                                {
                                  new TableRow(
                                    new TableCell(new PanelWithSeparator(loc, VGripper),
                                      false),
                                    new TableCell(ContentPanel, true))
                                  {
                                    ScaleHeight = true
                                  }
                                }
                              }) {ScaleWidth = true})
                            {ScaleHeight = true}
                        }
                      })
                      {ScaleWidth = true}
                    )
                  }
                };
                Content = t;
              }
              break;
            case ControlBarDockLocation.Left:
            case ControlBarDockLocation.Right:
              // The forced-top arrangement stacks gripper, navigation and content vertically even
              // when docked left or right.
              if (ControllerState.ForceVerticalToTop)
              {
                var t = new ContentTableLayout
                {
                  Rows =
                  {
                    HGripper,
                    new TableRow(
                      new TableCell(NavigationPanel, true)){ScaleHeight = false},
                    new TableRow(
                      new TableCell(new ContentPanelWithBorder(ControlBarDockLocation.Top, loc, ContentPanel), true))
                      {ScaleHeight = true}
                  }
                };
                Content = t;
              }
              else if (loc == ControlBarDockLocation.Left)
              {
                // Docked left: navigation column on the left, then a column with the horizontal
                // gripper above the bordered content.
                var t = new ContentTableLayout
                {
                  Rows =
                  {
                    new TableRow(
                      new TableCell(new PanelWithSeparator(loc, NavigationPanel), false),
                      new TableCell(new NestedContentTableLayout
                      {
                        Rows =
                        {
                          new TableRow(HGripper){ScaleHeight = false},
                          new TableRow(new ContentPanelWithBorder(loc, loc, ContentPanel))
                            {ScaleHeight = true}
                        }
                      }, true))
                      {ScaleHeight = true}
                  }
                };
                Content = t;
              }
              else
              {
                // Mirror of the left layout, with the navigation column on the right.
                var t = new ContentTableLayout
                {
                  Rows =
                  {
                    new TableRow(
                      new TableCell(new NestedContentTableLayout
                      {
                        Rows =
                        {
                          new TableRow(HGripper){ScaleHeight = false},
                          new TableRow(new ContentPanelWithBorder(loc, loc, ContentPanel))
                            {ScaleHeight = true}
                        }
                      }, true),
                      new TableCell(new PanelWithSeparator(loc, NavigationPanel), false)
                    ){ScaleHeight = true}
                  }
                };
                Content = t;
              }
              break;
          }
        }
        // Fills the panel only when empty, so rebuilding the layout does not call PanelShown again
        // for content already on display.
        if (ContentPanel.Content == null)
          SetContentPanelContent(ControllerState.SelectedItem);
        CalcSizeRects();
      }
    }

    /// <summary>
    /// Side bars get the gripper alone. Elsewhere the gear sits right of the gripper with a rounded
    /// top-right corner, and HasGear tells the gripper it has a neighbour.
    /// </summary>
    private TableLayout NewGripperGearRow()
    {
      if (Controller.IsSideBar)
      {
        HGripper.HasGear = false;
        Gear.RoundTopRight = false;
        return new TableLayout
        {
          Padding = 0,
          Spacing = Size.Empty,
          Rows =
          {
            new TableRow(new TableCell(HGripper, true))
          }
        };
      }

      Gear.UseFrameColor = false;
      Gear.RoundTopRight = HGripper.HasGear = true;
      return new TableLayout
      {
        Padding = 0,
        Spacing = Size.Empty,
        Rows = {new TableRow(new TableCell(HGripper, true), Gear)}
      };
    }

    /// <summary>
    /// Both paddings are 0, so every Padding built from them is empty.
    /// </summary>
    internal static int SeparatorPadding => 0;
    private static int ContentPadding => 0;

    /// <summary>
    /// Drops the layout. The item control is cleared only for per-document items, whose control is
    /// fetched per document serial number; a shared item keeps its control.
    /// </summary>
    private void MakeEmpty()
    {
      Content = null;
      if (ControllerState.SelectedItem?.IsPerDocPanel ?? false)
        ContentPanel.Content = null;
    }

    internal void OnNewDocument(RhinoDoc doc)
    {
      // Rebuilds only if an earlier close or null document emptied the layout.
      if (Content == null)
        SetContent();
    }

    internal void OnCloseDocument(uint docSerialNumber)
    {
      // Ignores documents other than the one this collection shows.
      if (docSerialNumber == DocumentRuntimeSerialNumber)
        MakeEmpty();
    }

    private void OnMacDocumentChanged(object sender, MacDocumentChangedArgs e)
    {
      // Acts only for this control's Mac window. A serial with no document yields null, which
      // empties the layout.
      if (e.WindowControllerSerialNumber == ControllerState.MacWindowRuntimeSerialNumber)
      {
        var doc = RhinoDoc.FromRuntimeSerialNumber(e.NewSerialNumber);
        OnActiveDocumentChangedWorker(doc, true);
      }
    }

    internal void OnActiveDocumentChanged(RhinoDoc doc)
    {
      OnActiveDocumentChangedWorker(doc, false);
    }

    private void OnActiveDocumentChangedWorker(RhinoDoc doc, bool macDocumentChanged)
    {
      // A null document empties the layout, and the rest still runs so the collection learns of
      // the change.
      if (doc == null)
        MakeEmpty();
      
      // The old serial is captured before the collection switches documents, so the hidden notice
      // below can go to the old document.
      var docSerialNumber = Controller.DocumentRuntimeSerialNumber;
      Controller.OnActiveDocumentChangedFromControl(doc);
      var selected = ControllerState?.SelectedItem;
      // Only per-document items need a swap. On macOS a docked control swaps only on the window's
      // own document event, not on the general active-document call.
      if (doc != null && selected is { IsPerDocPanel: true } && !(RunningOnOSX && !macDocumentChanged && ControllerState.IsDocked)  /*802029*/) 
      {
        var previous = ContentPanel.Content;
        SetContentPanelContent(selected);
        if (previous != null && previous != ContentPanel.Content)
        {
          previous.Visible = false;
          // Don't double up so per-doc panel only receives one (RH-59425).
          if (docSerialNumber != Controller.DocumentRuntimeSerialNumber)
            selected.PanelHidden(docSerialNumber, ShowPanelReason.Hide);
        }
      }

      // Restores a layout emptied earlier once the collection's document becomes active again.
      if (Content == null && doc != null && doc.RuntimeSerialNumber == Controller.DocumentRuntimeSerialNumber)
        SetContent();
    }


    protected void OnHideSingleToolBarTabChanged(object sender, EventArgs e)
    {
      // Toggling the setting changes the layout only for a docked collection holding exactly one
      // item.
      if (ControllerState.IsDocked && Controller.Items.Count == 1)
        SetContent();
    }

    protected void OnDisplayStyleChanged(object sender, EventArgs e)
    {
      if (Loaded)
        SetContent();
    }

    /// <summary>
    /// Picks the first item when none is selected. Otherwise it re-raises selection so
    /// OnSelectionChanged, now that Loaded is true, puts the content in. It then registers the
    /// collection and rebuilds when there is no layout, for hosted views, or when a docked,
    /// non-auto-hidden bar's navigation strip is hidden or detached. The settings subscriptions
    /// made here are removed in OnUnLoad.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e) //802031 (based on report).
    {
      // RH-20940 - open Properties, Layers and Render as tabs to the Window, restart and move Properties back as separate.  
      // Properties tab now empty till you click Layers or Render. Layers now gets Empty panel dlg for the same reason that 
      // Properties is empty because selected index ended up being 1 when there's only 1 panel now.

      base.OnLoadComplete(e);
      // Layers was the last panel on this tab but it was moved out so the last panel (Properties) gets focus at startup when a dockbar is Visible.
      if (Controller.Items.Count is > 0 && ControllerState?.SelectedItem == null)
        ControllerState.SelectedItem = Controller.Items[0];
      else
        // We don't really need to set the selected index but we should notify that the selected panel is visible.
        ControllerState.OnSelectionChanged();

      TabPanelCollections.Add(Controller);
      if (Content == null)
        SetContent();
      else if (Controller.IsHostedSidebarView || ((!NavigationPanel.Visible || !NavigationPanel.IsAttached) && ControllerState.IsDocked && !(ControllerState.DockSite?.AutoHide ?? false)))
        SetContent();
      TabPanelSettings.HideSingleToolBarTabChanged += OnHideSingleToolBarTabChanged;
      TabPanelSettings.DisplayStyleChanged += OnDisplayStyleChanged;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      // Dropping the layout makes the next load rebuild it, since OnLoadComplete calls SetContent
      // when Content is null.
      Content = null;
      TabPanelSettings.HideSingleToolBarTabChanged -= OnHideSingleToolBarTabChanged;
      TabPanelSettings.DisplayStyleChanged -= OnDisplayStyleChanged;
    }

    /// <summary>
    /// Unhooks first so no event reaches a control being torn down. Children are disposed after the
    /// base, skipping any it already disposed, and the collection is told to forget this control.
    /// Exceptions are logged and not rethrown.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      try
      {
        SetHooks(false);
        base.Dispose(disposing);
        DisposeOfControl(NavigationPanel);
        DisposeOfControl(HGripper);
        DisposeOfControl(VGripper);
        DisposeOfControl(Gear);
        Controller?.Detach(ControllerState, this);
      }
      catch (Exception exception)
      {
        TabPanelUtilities.DumpException(exception);
      }
    }

    private void DisposeOfControl(Control control)
    {
      // Only disposes controls that exist and are not already disposed.
      if (control?.IsDisposed == false)
        control.Dispose();
    }

    internal TabPanelCollection Controller { get; }
    internal TabPanelCollectionState ControllerState { get; }

    internal TabPanelCollectionNavigationControl NavigationPanel { get; }

    internal Panel ContentPanel { get; set; }

    #region Sizing Commands

    /// <summary>
    /// Leaving the control mid-drag cancels the drag without a final resize.
    /// </summary>
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      if (SupportsSizing && _sizeTrackingMode == SizeMode.None)
        Cursor = Cursors.Default;

      if (_sizeTrackingMode != SizeMode.None)
        ClearSizeTracking();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // Only a primary-button press inside a resize rectangle on a floating bar starts a drag. It
      // records the anchor point and starting size.
      if (SupportsSizing && e.Buttons == MouseButtons.Primary)
      {
        _sizeTrackingMode = SizeModeHitTest(e);
        if (_sizeTrackingMode == SizeMode.None)
        {
          ClearSizeTracking();
          return;
        }

        SetCursorFromSizeMode(_sizeTrackingMode);
        _sizeAnchorPoint = e.Location;
        _sizeStartTracking = Size;
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      // Applies the final position, then ends the drag.
      if (_sizeTrackingMode != SizeMode.None)
      {
        Resize(e);
        ClearSizeTracking();
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      // Hovering updates the cursor; dragging resizes on every move.
      if (SupportsSizing)
      {
        if (_sizeTrackingMode == SizeMode.None)
          SetCursorFromSizeMode(SizeModeHitTest(e));
        else
          Resize(e);
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      CalcSizeRects();
    }

    void ContentPanel_SizeChanged(object sender, EventArgs e)
    {
      UpdateContentSize();
    }

    void UpdateContentSize()
    {
      // A toolbar is resized only when its size differs; flexi content is always set to the panel
      // size.
      if (ContentPanel.Content is ToolBarControl tbc)
      {
        if (tbc.Width != ContentPanel.Width || tbc.Height != ContentPanel.Height)
          ContentPanel.Content.Size = ContentPanel.Size;
      }
      else if(ContentPanel.Content is FlexiContainer flex)
      {
        ContentPanel.Content.Size = ContentPanel.Size;
      }
    }


    private void CalcSizeRects()
    {
      //Had to invent our own bounds. For Rhino's SideBarControl, Rhino bounds are the full size of the combined collection.
      // But when we screw with Rhino's panel's padding we need to screw with our mouse detection.
      // Maybe we should use bounds all around in our class and now rely on Rhino's.  Should be fine across Rhino builds.
      _bottomResizeRect = RectangleF.FromSides(0, Height - Padding.Bottom, Width - Padding.Right, Height);
      _sideResizeRect = RectangleF.FromSides(Width - Padding.Right, 0, Width, Height - Padding.Bottom);
      _cornerResizeRect = RectangleF.FromSides(Width - Padding.Right - 2, Height - Padding.Bottom - 2, Width, Height);
    }

    private void ClearSizeTracking()
    {
      _sizeTrackingMode = SizeMode.None;
      _sizeStartTracking = SizeF.Empty;
      _sizeAnchorPoint = PointF.Empty;
      Cursor = Cursors.Default;
    }

    private void Resize(MouseEventArgs e)
    {
      // Adds the total offset from the anchor to the start size. Start 300×200, anchor (290,190)
      // and mouse at (250,230) in BottomRight give 260×240. Width is clamped to the tab strip
      // minimum, or the toolbar button size, and is 32 if that is not positive. Height is clamped
      // to 32, or for toolbars to navigation height plus button size.
      if (SupportsSizing && _sizeTrackingMode != SizeMode.None)
      {
        var offset = new SizeF(0, 0);
        switch (_sizeTrackingMode)
        {
          case SizeMode.Bottom:
            offset.Height = e.Location.Y - _sizeAnchorPoint.Y;
            break;
          case SizeMode.Right:
            offset.Width = e.Location.X - _sizeAnchorPoint.X;
            break;
          case SizeMode.BottomRight:
            offset.Width = e.Location.X - _sizeAnchorPoint.X;
            offset.Height = e.Location.Y - _sizeAnchorPoint.Y;
            break;
        }

        var buttonSize = Controller.IsToolbarCollection ? ToolbarSettings.Instance.Buttons.TotalButtonSize : 0;
        var minWidth = Controller.IsToolbarCollection ? buttonSize : NavigationPanel.TabControl.MinimumStripWidth;
        if (minWidth <= 0)
          minWidth = 32;
        var minHeight = Controller.IsToolbarCollection ? NavigationPanel.Height + buttonSize : 32;
        var desired = new SizeF(
          Math.Max(minWidth, _sizeStartTracking.Width + offset.Width),
          Math.Max(minHeight, _sizeStartTracking.Height + offset.Height));

        // The size goes through DpiScale with the mouse's screen point, then is applied to the
        // floating dock bar by its id.
        TabPanelDockBars.ResizeFloating(Controller.DockBarId, ExtensionMethods.DpiScale(desired, PointToScreen(e.Location)));
      }
    }

    private void SetCursorFromSizeMode(SizeMode mode)
    {
      var cursor = Cursors.Default;
      switch (mode)
      {
        case SizeMode.BottomRight:
          cursor = Cursors.SizeBottomRight;
          break;
        case SizeMode.Bottom:
          cursor = Cursors.SizeBottom;
          break;
        case SizeMode.Right:
          cursor = Cursors.SizeRight;
          break;
      }

      // Sets the cursor only when it changes.
      if (Cursor != cursor)
        Cursor = cursor;
    }

    private SizeMode SizeModeHitTest(MouseEventArgs e)
    {
      // The corner is tested first, so where it overlaps the bottom or side strip, BottomRight
      // wins.
      if (_cornerResizeRect.Contains(e.Location))
        return SizeMode.BottomRight;
      if (_bottomResizeRect.Contains(e.Location))
        return SizeMode.Bottom;
      if (_sideResizeRect.Contains(e.Location))
        return SizeMode.Right;
      return SizeMode.None;
    }

    /// <summary>
    /// Edge resizing applies only while the bar floats.
    /// </summary>
    private bool SupportsSizing => ControllerState.IsFloating;

    #endregion


    /// <summary>
    /// Read once per process and shared by all instances.
    /// </summary>
    private static bool RunningOnOSX { get; } = HostUtils.RunningOnOSX;

    private static bool RunningOnWindows { get; } = HostUtils.RunningOnWindows;


    #region IControlBarNotifictions

    public void LocationChanged(ControlBarDockLocation location)
    {
      ControllerState.DockLocation = location;
    }

    /// <summary>
    /// Forwards to unmanaged items only, and always reports true.
    /// </summary>
    public bool OnDockContextStartDrag(bool start)
    {
      foreach (var item in Controller.Items)
        if (item is UnmanagedTabPanelCollectionItem u)
          u.OnDockContextStartDrag(start);
      return true;
    }

    public void OnToggleDocking(bool start)
    {
      foreach (var item in Controller.Items)
        if (item is UnmanagedTabPanelCollectionItem u)
          u.OnToggleDocking(start);
    }

    public void OnStartTracking(bool doneTracking)
    {
      foreach (var item in Controller.Items)
        if (item is UnmanagedTabPanelCollectionItem u)
          u.OnStartTracking(doneTracking);
    }

    /// <summary>
    /// Values 0 and 1 also notify the collection, hidden or shown, after the items are told. Other
    /// values are only forwarded.
    /// </summary>
    public void OnShowDockBar(uint showArgs)
    {
      foreach (var item in Controller.Items)
        if (item is UnmanagedTabPanelCollectionItem u)
          u.OnShowDockBar(showArgs);
      // Important to call this after the event above and not before.
      if (showArgs == 0)
        Controller.PanelHidden(ControllerState.DocumentRuntimeSerialNumber, ShowPanelReason.Hide);
      else if (showArgs == 1)
        Controller.PanelShown(ControllerState.DocumentRuntimeSerialNumber, ShowPanelReason.Show);
    }

    public void FloatingStateChanged(bool isFloating)
    {
      // The argument is not read; the dock location is set to Floating.
      ControllerState.DockLocation = ControlBarDockLocation.Floating;
    }

    public void CalcControlBarMinSizes(out System.Drawing.Size floatingSize,
      out System.Drawing.Size dockedVertSize,
      out System.Drawing.Size dockedHorizontalSize,
      out int tabHeight)
    {
      // Fixed minimums: 50×50 for every mode and a tab height of 32.
      floatingSize = dockedVertSize = dockedHorizontalSize = new System.Drawing.Size(50, 50);
      tabHeight = 32;
    }
    #endregion

    /// <summary>
    /// Wraps a control with a separator gap on top for vertical docks, or on the right otherwise.
    /// The gap is SeparatorPadding, so currently 0.
    /// </summary>
    class PanelWithSeparator : Panel
    {
      public PanelWithSeparator(ControlBarDockLocation dockLocation, Control content)
      {
        switch (dockLocation)
        {
          case ControlBarDockLocation.Left:
          case ControlBarDockLocation.Right:
            Padding = new Padding(0, SeparatorPadding, 0, 0);
            break;
          default:
            Padding = new Padding(0, 0, SeparatorPadding, 0);
            break;
        }

        Content = content;
      }
    }

    class ContentPanelWithBorder : BasePanel
    {
      /// <summary>
      /// Outer panel takes the frame color and inner panel the content color, with padding set by
      /// where the tabs sit. dockLocation is only used for the right-dock check on Windows.
      /// </summary>
      public ContentPanelWithBorder(ControlBarDockLocation tabLocation, ControlBarDockLocation dockLocation, Control content) : base(true)
      {
        ContentPanel = new BasePanel(false)
        {
          Padding = 0  // Needed else left panel with addl padding
        };
        switch (tabLocation)
        {
          case ControlBarDockLocation.Left:
            Padding = new Padding(0, SeparatorPadding, 0, 0);
            ContentPanel.Padding = new Padding(ContentPadding, 0, 0, 0);
            break;
          case ControlBarDockLocation.Right:
            Padding = new Padding(0, SeparatorPadding, 0, 0);
            ContentPanel.Padding = new Padding(0, 0, ContentPadding, 0);
            break;
          case ControlBarDockLocation.Top:
          case ControlBarDockLocation.Bottom:
            var p = new Padding(0);
            //RH-67521 The new tabs don't need this extra spacing on Win10 right side because the panels appear to have a built-in right side margin.
            // Should it be &&, unsure if it's possible to have multiple bars on the left and if there's ever a right side multiple bar dock.
            if (dockLocation == ControlBarDockLocation.Right && RunningOnWindows)
              p.Right = ContentPadding;
            Padding = 0;
            ContentPanel.Padding = p;
            break;
          default:
            Padding = 0;
            break;
        }

        ContentPanel.Content = content;
        Content = ContentPanel;
      }

      private Panel ContentPanel { get; }

      protected override void OnColorThemeChanged(object sender, EventArgs e)
      {
        // Colors are assigned only when they differ. The inner panel is checked for null before
        // use.
        var frameColor = TabPanelColors.FrameBackgroundColor;
        if (BackgroundColor != frameColor)
          BackgroundColor = frameColor;

        if (ContentPanel != null)
        {
          var backgroundColor = TabPanelColors.BackgroundColor;
          if (ContentPanel.BackgroundColor != backgroundColor)
            ContentPanel.BackgroundColor = backgroundColor;
        }
      }
    }

    class ContentTableLayout : TableLayout
    {
      /// <summary>
      /// Zero spacing and padding, with the given cells as a single row.
      /// </summary>
      public ContentTableLayout(params TableCell[] cells)
      {
        Construct();
        Rows.Add(new TableRow(cells));
      }

      public ContentTableLayout()
      {
        Construct();
      }

      private void Construct()
      {
        Spacing = new Size(0, 0);
        Padding = 0;
      }
    }

    class NestedContentTableLayout : TableLayout
    {
      public NestedContentTableLayout()
      {
        Spacing = new Size(0, 0);
        Padding = 0;
      }
    }

    private void SetContentBackground()
    {
      // Applies the theme's content background to the current layout. Content must already be set.
      Content.BackgroundColor = ThemeSettings.Content.Background;
    }

    /// <summary>
    /// Previous and Current are the item controls before and after a swap. Either may be null.
    /// </summary>
    public class ContentChangedEventArgs : EventArgs
    {
      public ContentChangedEventArgs(Control previous, Control current)
      {
        Previous = previous;
        Current = current;
      }

      public Control Previous { get; }
      public Control Current { get; }
    }
  }
}
