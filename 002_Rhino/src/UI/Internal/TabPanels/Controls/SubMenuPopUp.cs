/*
 * A popup form that lists the items of one kind for a tab panel collection: panels, panel
 * collections, the toolbars of a chosen RUI file, or the buttons of the selected toolbar. Display
 * builds the form, places it beside the clicked control or the mouse point, fits it to the
 * screen's working area and shows it. The constructor runs InitLayout, InitBindings and
 * InitRowItems in that order, so a grid list gets one RowItem per source item in a view model
 * bound to its data store. Ticking a row's checkbox runs that row's callbacks, which add, remove,
 * show or hide things in ControllerState.Collection. The form closes on lost focus, on Escape, and
 * after an edit or remove action.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using static Rhino.UI.Localization;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  // PopUp Menus for
  // Add Tab Collection
  // Select Toolbar
  // Message to select a button (from a toolbar)
  // Edit button menu popup (Everything else + choice to remove
  class SubMenuPopUp : MenuLikePopUpForm
  {
    /// <summary>
    /// Side of the anchor (clicked control or mouse point) that the popup opens on; PushNone only
    /// comes from an unmatched dock location and uses the fallback placement in Display.
    /// </summary>
    enum PushDirection
    {
      PushNone,
      PushDown,
      PushUp,
      PushRight,
      PushLeft
    }
    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
    }

    /// <summary>
    /// Construction comes first so that Width, MinimumSize and MaximumSize are known before
    /// placement. The owner falls back to the document's main window when the control gives no
    /// parent window.
    /// </summary>
    internal static void Display(Control control, TabPanelCollectionState state, SubMenuPopUpType type)
    {
      var form = new SubMenuPopUp(state, type, control);
      form.Owner = control?.ParentWindow ?? RhinoEtoApp.MainWindowForDocument(state.Document);

      // Any exception thrown by Close here is ignored.
      form.LostFocus += (s, e) =>
      {
        try
        {
          // Puts focus back in to main RhinoEtoApp window
          form.Close();
        }
        catch { }
      };


      // A flexi container anchors on the mouse point, which gives a zero-size anchor rectangle;
      // any other control anchors on its full screen rectangle.
      var isFlexi = control is Flex.FlexiContainer;

      PointF mouseLocation = Mouse.Position;
      Point origPosition = isFlexi ? (Point)mouseLocation : form.GetAdjustedLocation(control!);

      form.Location = origPosition;
      // try to push down and then up if too cramped
      PushDirection direction;

      // Create rect around control client area to avoid
      var doNotOverlap = isFlexi ? new RectangleF(mouseLocation, SizeF.Empty) : control!.RectangleToScreen(new RectangleF(0, 0, control.Width, control.Height));

      // Get the screen's working area to determine available space
      var workingArea = (Screen.FromPoint(doNotOverlap.Location) ?? Screen.PrimaryScreen).WorkingArea;

      // On left or right docks this picks sideways opening; when ForceVerticalToTop is set, the
      // popup opens downward instead.
      var verticalSpace = !state.ForceVerticalToTop;
      if (isFlexi)
      {
        direction = PushDirection.PushDown;
      }
      else
      {
        switch (state.DockLocation)
        {
          case ControlBarDockLocation.Top:
            direction = PushDirection.PushDown;
            break;
          case ControlBarDockLocation.Left:
            direction = verticalSpace ? PushDirection.PushRight : PushDirection.PushDown;
            break;
          case ControlBarDockLocation.Right:
            direction = verticalSpace ? PushDirection.PushLeft : PushDirection.PushDown;
            break;
          case ControlBarDockLocation.Bottom:
            direction = PushDirection.PushUp;
            break;
          default:
            direction = PushDirection.PushNone;
            break;
        }
      }
      // Any direction other than sideways switches to PushUp, PushNone included, when the room
      // below the anchor is not more than the minimum height. Example: working area bottom 1000
      // and anchor bottom 750 leave 250, which is not more than 300, so the popup opens upward.
      if (direction != PushDirection.PushRight && direction != PushDirection.PushLeft)
      { // side icon buttons are center aligned
        if (!(workingArea.Bottom - doNotOverlap.Bottom > form.MinimumSize.Height))
        {
          direction = PushDirection.PushUp;
        }
      }
      // The available region on the chosen side gives the height, clamped to the form's limits of
      // 300 to 600. Example: 800 free pixels give 600, and 200 give 300. PushNone yields an empty
      // region, so it gets the 300 minimum.
      var stealAway = GetAvailableScreenRealEstate(doNotOverlap, direction);
      var requiredHeight = (int)stealAway.Height;
      // enforce max size:
      if (stealAway.Height > form.MaximumSize.Height)
      {
        requiredHeight = form.MaximumSize.Height;
      }
      else if (stealAway.Height < form.MinimumSize.Height)
      {
        requiredHeight = form.MinimumSize.Height;
      }

      // Every case keeps the X from origPosition, so sideways placement comes only from
      // GetAdjustedLocation's offset. Up places the popup's bottom on the anchor's top, and down
      // places its top on the anchor's bottom.
      RectangleF bounds = direction switch
      {
        PushDirection.PushDown => new RectangleF(origPosition.X, doNotOverlap.Bottom, form.Width, requiredHeight),
        PushDirection.PushUp => new RectangleF(origPosition.X, doNotOverlap.Top - requiredHeight, form.Width, requiredHeight),
        PushDirection.PushRight => new RectangleF(origPosition.X, doNotOverlap.Top, form.Width, requiredHeight),
        PushDirection.PushLeft => new RectangleF(origPosition.X, doNotOverlap.Top, form.Width, requiredHeight),
        _ => new RectangleF(origPosition.X - form.Width, doNotOverlap.Bottom, form.Width, requiredHeight)
      };

      // Sideways popups whose bottom goes past the available region are moved up by the overflow.
      // Example: anchor top 700 and height 600 give bottom 1300; with region bottom 1040, Y moves
      // by -260 to 440.
      float yOff = direction switch
      {
        PushDirection.PushRight => bounds.Bottom < stealAway.Bottom ? 0 : stealAway.Bottom - bounds.Bottom,
        PushDirection.PushLeft => bounds.Bottom < stealAway.Bottom ? 0 : stealAway.Bottom - bounds.Bottom,
        _ => 0
      };

      // For PushDown the available region is only as wide as the anchor, so an overflowing popup
      // ends up right-aligned with the anchor. For PushUp it is only held inside the working area.
      // Example: anchor X 100, width 40, popup width 200 gives xOff -160, so X is -60 before the
      // left clamp below.
      float xOff = direction switch
      {
        PushDirection.PushDown => bounds.Right > stealAway.Right ? stealAway.Right - bounds.Right : 0,
        PushDirection.PushUp => bounds.Right > stealAway.Right ? stealAway.Right - bounds.Right : 0,
        _ => 0
      };

      // Offsets are truncated to whole pixels before they are applied.
      bounds.Y += (int)yOff;
      bounds.X += (int)xOff;

      // keep from being too low on the screen
      if (bounds.Y > workingArea.Bottom)
      {
        bounds.Y = workingArea.Bottom;
      }

      // keep from being too left on the screen
      if (bounds.X < workingArea.Left)
      {
        bounds.X = workingArea.Left;
      }

      // Width stays at the form's current width (200 from the constructor); only the height is
      // computed.
      form.Location = (Point)bounds.Location;
      form.Size = (Size)new SizeF(bounds.Width, bounds.Height);

      // Pops up the submenu
      form.Show(state.Document);
    }

    /// <summary>
    /// Returns the screen region on one side of the anchor, using the working area of the screen
    /// under the anchor or the primary screen. Down gives a column under the anchor as wide as the
    /// anchor. Up gives a full-width strip above it. Left and right give full-height strips beside
    /// it. Example: working area 0 to 1080 tall with anchor bottom 780 gives a PushDown height of
    /// 300.
    /// </summary>
    private static RectangleF GetAvailableScreenRealEstate(RectangleF doNotOverlap, PushDirection direction)
    {
      // Get the screen's working area to determine available space
      var workingArea = (Screen.FromPoint(doNotOverlap.Location) ?? Screen.PrimaryScreen).WorkingArea;

      return direction switch
      {
        PushDirection.PushDown => new RectangleF(doNotOverlap.X, doNotOverlap.Bottom, doNotOverlap.Width, workingArea.Bottom - doNotOverlap.Bottom),
        PushDirection.PushUp => new RectangleF(workingArea.X, workingArea.Y, workingArea.Width, doNotOverlap.Top - workingArea.Y),
        PushDirection.PushRight => new RectangleF(doNotOverlap.Right, workingArea.Y, workingArea.Right - doNotOverlap.Right, workingArea.Height),
        PushDirection.PushLeft => new RectangleF(workingArea.X, workingArea.Y, doNotOverlap.Left - workingArea.X, workingArea.Height),
        _ => RectangleF.Empty
      };
    }

    // Returns the adjusted Location to align with the track.
    private Point GetAdjustedLocation(Control control)
    {
      // Reads the popup's own Width, so it has to run after the constructor has set the size.
      // Example: on a right dock with verticalSpace, a control at screen X 1500 and a width of 200
      // give X 1300, less the panel spacing width.
      var verticalSpace = !ControllerState.ForceVerticalToTop;
      var spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

      // The toolbar item lists need to show adjacent to the button the user clicked on, not next to the expandoTrack
      bool wasOpenedViaGearIcon = control is TabPanelImageButton || control is TabPanelGearButton;

      // Gear and image buttons on top, bottom and right docks put the popup left of the control,
      // offset by its full width. Top and bottom tabs shift by the tab's Gap.X. A bottom dock
      // keeps Y at the control's top, and Display then pushes the popup above it.
      var offset = ControllerState.DockLocation switch
      {
        ControlBarDockLocation.Top => wasOpenedViaGearIcon ? new PointF(-Width, 0) : new PointF(control is BaseTabControl tabControl ? tabControl.Gap.X : 0, control.Height),
        ControlBarDockLocation.Bottom => wasOpenedViaGearIcon ? new PointF(-Width, 0) : new PointF(control is BaseTabControl tabControl2 ? tabControl2.Gap.X : 0, 0),
        ControlBarDockLocation.Left => wasOpenedViaGearIcon ? new PointF(control.Width, 0) : verticalSpace ? new PointF(control.Width, 0) : new PointF(0, control.Height),
        ControlBarDockLocation.Right => wasOpenedViaGearIcon ? new PointF(-Width, 0) : verticalSpace ? new PointF(-(Width + spacing.Width), 0) : new PointF(0, control.Height + spacing.Height),
        ControlBarDockLocation.Floating => new PointF(0, control.Height + spacing.Height),
        _ => new PointF(0, 0)
      };

      // The control's own client rectangle, converted to screen coordinates, is the base that the
      // offset is added to.
      var rectangle = RectangleF.FromSides(0, 0, control.Width, control.Height);
      var screenRect = control.RectangleToScreen(rectangle);
      return new Point((int)(screenRect.X + offset.X), (int)(screenRect.Y + offset.Y));
    }

    /// <summary>
    /// Rows placed above the item list by InitLayout, in insertion order. The ToolBars item source
    /// also finds its file dropdown here.
    /// </summary>
    internal ObservableCollection<Control> TopControls { get; } = new();

    /// <summary>
    /// The order matters: InitLayout creates ItemList and the dropdown, InitBindings needs both,
    /// and InitRowItems fills the bound view model. The size limits set here are the clamp range
    /// that Display uses.
    /// </summary>
    internal SubMenuPopUp(TabPanelCollectionState state, SubMenuPopUpType type, Control source)
    {
      EtoExtensions.UseRhinoStyle(this);
      CallForceOnScreenInLoadComplete = false;
      ControllerState = state;
      PopUpType = type;
      Source = source;
      WasOpenedViaGearIcon = source is TabPanelImageButton || source is TabPanelGearButton;
      Size = new Size(200, 480);
      MinimumSize = new Size(120, 300);
      MaximumSize = new(300, 600);
      InitLayout();
      InitBindings();
      InitRowItems();
      ItemList.Focus();
    }

    TabPanelCollectionState ControllerState { get; }
    SubMenuPopUpType PopUpType { get; }
    Control Source { get; }

    /// <summary>
    /// Once set, this flag stays true and stops InitRowItems from adding more rows.
    /// </summary>
    bool _requestCancel = false;
    /// <summary>
    /// Any assignment, false included, queues Close on the UI thread; only true sets the flag.
    /// </summary>
    bool RequestAbort
    {
      get => _requestCancel;
      set
      {
        if (value)
        {
          _requestCancel = true;
        }
        Application.Instance.InvokeAsync(() => Close());
      }
    }

    private bool WasOpenedViaGearIcon { get; }

    /// <summary>
    /// A GridView for every type except ToolBarButtons, where InitLayout replaces it with a
    /// Scrollable; the grid-only steps skip that case.
    /// </summary>
    internal Control ItemList { get; private set; }

    private void InitLayout() 
    {
      // Paints the row icon as a centered square as large as the cell's smaller side. Example: a
      // 30x24 cell gives size 24 at x 3, y 0. The 0.1 guards against float truncation losing a
      // pixel. Rows without a usable image draw nothing.
      var trailingImage = new DrawableCell();
      trailingImage.Paint += (sender, e) =>
      {
        if (e.Item is not RowItem rowItem) return;
        var bounds = e.ClipRectangle;
        int size = (int)(Math.Min(bounds.Width, bounds.Height) + 0.1f);
        if (!rowItem.TryGetImage(size, out var image))
        {
          return;
        }
        var physicalPixelSize = ParentWindow?.LogicalPixelSize;

        var x = (int)((bounds.Width - size) / 2f);
        var y = (int)((bounds.Height - size) / 2f);
        var imageBounds = new RectangleF(x, y, size, size);

        // bugs out sometimes in third party products that use older eto
        e.Graphics.DrawPixelPerfectImage(physicalPixelSize, image, imageBounds);
      };
      // The icon size sets the image column width (+1) and the grid row height (+2).
      Size itemSize = Drawing.TabIconSize;
      var rowHeight = itemSize.Height;

      ItemList = new GridView
      {
        Border = BorderType.None,
        ShowHeader = false,
        GridLines = GridLines.None,
        Columns =
        {
          new GridColumn
          {
            // Two-way bound to RowItem.Checked, so ticking the box runs that row's OnChecked or
            // OnUnChecked; the tooltip text follows the current state.
            DataCell = new CheckBoxCell
            {
              Binding = Binding.Property<RowItem, bool?>(r => r.Checked),
            },
            CellToolTipBinding = Binding.Property<RowItem, string>(r => r.Checked == true ? $"Uncheck to hide {r.Text}" : $"Check to disable {r.Text}"),
            Editable = true,
            Resizable = false,
            Sortable = false,
            AutoSize = true,
            Width = 24
          }
        }
      };

      ((GridView)ItemList).Columns.Add(new GridColumn
      {
        DataCell = (Cell)trailingImage,
        Editable = false,
        Expand = false,
        Width = rowHeight + 1
      });

      ((GridView)ItemList).Columns.Add(new GridColumn
      {
        DataCell = new TextBoxCell
        {
          Binding = Binding.Property<RowItem, string>(r => r.Text)
        },
        Editable = false,
        Resizable = false,
        AutoSize = true,
        MinWidth = 80,
        MaxWidth = 300,
        Width = -1
      });

      ((GridView)ItemList).RowHeight = rowHeight + 2;
      ((GridView)ItemList).AllowMultipleSelection = false;
      ((GridView)ItemList).DataContext = new SubMenuItemsViewModel();
      ItemList.BackgroundColor = TabPanelColors.BackgroundColor;

      // Panels and PanelCollections show the same header text under different localization ids.
      // Types not listed here get no header and an empty list.
      switch (PopUpType)
      {
        case SubMenuPopUpType.TabContainers:
        {
          TopControls.Add(NewLabel(LocalizeString("Tab Containers", 2001)));
          TopControls.Add(new MenuItemSeparator());
        }
        break;


        case SubMenuPopUpType.Panels:
        {
          TopControls.Add(NewLabel(LocalizeString("Panels", 2002)));
          TopControls.Add(new MenuItemSeparator());
        }
        break;

        case SubMenuPopUpType.PanelCollections:
        {
          TopControls.Add(NewLabel(LocalizeString("Panels", 2003)));
          TopControls.Add(new MenuItemSeparator());
        }

        break;

        // The dropdown's Load handlers run when it loads, after InitBindings has set the default
        // RUI file, so they override that default with the file of the selected toolbar. Keys are
        // lowercase GUID strings.
        case SubMenuPopUpType.ToolBars:
        {
          TopControls.Add(NewLabel(LocalizeString("Toolbars", 2005)));

          // toolbar drop down
          var toolbarDropDown = new ToolBarFilesDropDown(true);

          if (ControllerState.SelectedItem is NewToolBarTabPanelCollectionItem newTbItem)
          {
            // select file based on toolbar being inserted (could be from another file or the Rhino toolbar)
            toolbarDropDown.Load += (s, e) =>
            {
              if (newTbItem.ToolBar.TryGetParent(out Internal.TabPanels.IO.RuiFile? file))
              {
                toolbarDropDown.ViewModel.SelectedKey = file!.Id.ToString().ToLower();
              }
            };
          }
          else if (ControllerState.SelectedItem is ToolBarTabPanelCollectionItem tbItem)
          {
            // Inform that the user has been transitioned to the new popup
            NewToolBarTabPanelCollectionItem.InformRalsavexOldToolbar();

            // select file based on toolbar currently showing
            toolbarDropDown.Load += (s, e) =>
              {
                toolbarDropDown.ViewModel.SelectedKey = tbItem.ToolBar.FileController.FileId.ToString().ToLower();
              };

          }

          TopControls.Add(toolbarDropDown);
        }
        break;

        // Builds a table of edit buttons instead of a grid; clicking one edits the button, and its
        // close action asks to remove it.
        case SubMenuPopUpType.ToolBarButtons:
        {
          var tbci = ControllerState.SelectedItem as ToolBarTabPanelCollectionItem;

          if (tbci == null)
          {
            return;
          }

          TopControls.Add(NewLabel(LocalizeString("Select button to edit", 1996)));

          TopControls.Add(new MenuItemSeparator());

          var table = new TableLayout
          {
            Padding = Padding.Empty,
            Spacing = new Size(2, 2),
          };

          // Separators and items without a controller get no row.
          tbci.ToolBar?.Iterate((id, tbi) =>
          {
            if (tbi.ButtonType != RuiIo.ToolbarItemButtonType.Separator)
            {
              var controller = tbci.HasControl?.FromToolBarItemController(tbi);

              if (controller != null)
              {
                var menuItem = new EditToolBarMenuItem(controller);

                menuItem.Clicked += OnEditItemClicked;
                menuItem.CloseClicked += OnCloseEditItem;

                table.Rows.Add(new TableRow(new TableCell(menuItem, true)));
              }
            }
          });

          // An empty row takes up the leftover height, so the button rows stay packed at the top.
          table.Rows.Add(null);

          // Replacing ItemList here makes InitBindings and InitRowItems skip the grid steps for
          // this type.
          ItemList = new Scrollable
          {
            Border = BorderType.None,
            Content = new TableLayout
            {
              Rows =
              {
                new TableRow(new TableCell(table, true))
                {
                  ScaleHeight = true
                }
              }
            }
          };
          break;
        }
      }

      // Top controls stack first, and the item list goes in a scaling row that takes the remaining
      // height.
      var layout = new TableLayout
      {
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
        Size = new Size(240, -1),
        BackgroundColor = TabPanelColors.BackgroundColor
      };

      foreach (var control in TopControls)
        layout.Rows.Add(control);

      layout.Rows.Add(new TableRow(new TableCell(ItemList, true))
      {
        ScaleHeight = true
      });

      Content = new RhinoDialogPanel
      {
        Content = layout,
        BackgroundColor = TabPanelColors.BackgroundColor
      };
    }

    /// <summary>
    /// The label names the action for the current lock state. The refresh handler is attached after
    /// the one added in CreateBottomButton, so it reads the already toggled setting; the form also
    /// closes, since close defaults to true.
    /// </summary>
    private Control CreateLockToggleItem()
    {
      string GetName() { return TabPanelSettings.LockDockedWindows ? LocalizeString("Unlock Docked Windows", 3343) : LocalizeString("Lock Docked Windows", 3344); }


      // Getting the correct name after the change occurs here!
      var lockButton = CreateBottomButton(GetName(), "Lock", () => { TabPanelSettings.LockDockedWindows = !TabPanelSettings.LockDockedWindows; });
      lockButton.Click += (s, e) => { lockButton.Text = GetName(); };

      return lockButton;
    }

    /// <summary>
    /// The width is automatic (-1), with a minimum of 100x20. A click runs the action first and
    /// then closes the form unless close is false.
    /// </summary>
    private Button CreateBottomButton(string text, string tag, Action clickAction, bool close = true, string tooltip = "")
    {
      var btn = new Button
      {
        Text = text
      };
      btn.Size = new Size(-1, 20);
      btn.MinimumSize = new Size(100, 20);
      btn.ToolTip = tooltip;
      btn.Tag = tag;

      btn.Click += (s, a) =>
      {
        clickAction?.Invoke();
        // for some items we don't want the menu to disappear
        if (close)
        {
          Close();
        }
      };

      return btn;
    }

    /// <summary>
    /// The grid's DataStore is bound to the view model's observable Items, so rows added later
    /// appear without rebinding.
    /// </summary>
    private void InitBindings()
    {
      if (ItemList is GridView grid)
      {
        grid.BindDataContext<GridView, SubMenuItemsViewModel, IEnumerable<object>>(c => c.DataStore, m => m.Items);
      }

      // Setting SelectedValue after the change handler is attached triggers InitRowItems for the
      // default file. The earlier constructor run is cleared first, so rows aren't duplicated.
      // SelectedValue is null when the default file is not in the list.
      if (PopUpType == SubMenuPopUpType.ToolBars)
      {
        var toolbarDropDown = FindChild<ToolBarFilesDropDown>();

        if (toolbarDropDown != null)
        {
          // Populate the menu with the toolbar from the select file
          toolbarDropDown.SelectedValueChanged += (s, e) => InitRowItems();

          // Set the drop down's selected value to be the default rui
          toolbarDropDown.SelectedValue = toolbarDropDown.ViewModel.Files.FirstOrDefault(i => i.File.FileId == RuiIo.RuiDefaultRui.Id);
        }

        // NOTE: ControllerState.SelectedItem is unable to differentiate between
        // a toolbar tabpanel that was created by the user vs the one that was
        // created by default
        // This is because LoadUserContent "discards" the applications
        // loaded docked items after they are loaded (inlcuding default toolbars)
        // For the purposes of this fix, we can display the name
        // from the state of the toolbars rather than the state of the tabs
        var nameText = FindChild<TextBox>("ToolBars.Name");

        if (nameText != null)
        {
          nameText.DataContext = ControllerState.SelectedItem;

          // Each text change is written straight to the toolbar's TextString; other DataContext
          // types are ignored.
          nameText.TextChanged += (s, e) =>
          {
            if (s is TextBox tb)
            {
              if (tb.DataContext is ToolBarTabPanelCollectionItem tbItem)
              {
                tbItem.ToolBar.TextString = tb.Text;
              }
            }
          };

          nameText.PlaceholderText = LocalizeString("Enter a name for the toolbar", 2006);
        }
      }
    }

    /// <summary>
    /// Builds three per-type delegates and then rebuilds the grid's rows from scratch; it runs from
    /// the constructor and again whenever the toolbar file changes.
    /// </summary>
    private void InitRowItems()
    {
      // Panels and PanelCollections use the same definition list. ToolBars reads the toolbars of
      // the dropdown's selected file, or nothing when there is no dropdown or file. Any other type
      // yields nothing.
      Func<IEnumerable<object>> getItems = PopUpType switch
      {
        SubMenuPopUpType.Panels => () => TabPanels.GetListOfAllDefinitions(true),
        SubMenuPopUpType.PanelCollections => () => TabPanels.GetListOfAllDefinitions(true),
        SubMenuPopUpType.ToolBars => () =>
        {
          var child = TopControls.FirstOrDefault(c => c is ToolBarFilesDropDown) as ToolBarFilesDropDown;

          if (child == null)
          {
            return Array.Empty<object>();
          }
          
          var file = child.ViewModel?.SelectedFile;

          if (file?.ToolBars == null)
          {
            return Array.Empty<object>();
          }

          return file.ToolBars.ToArray();
        },
        SubMenuPopUpType.ToolBarButtons => () =>
        {
          // The `ToolBar.HasParsed` should be returning true because
          // the toolbar item was already loaded, yet it isn't for some users
          // Since this function gets ran later probably in the lifecycle
          // we should try to parse the toolbar contents once more in hopes
          // that we get a successful read
          var tbItem = ControllerState.SelectedItem as ToolBarTabPanelCollectionItem;
          var toolBarControls = new List<ToolBarItemController>();

          tbItem?.ToolBar?.Iterate((id, tbi) =>
          {
            if (tbi.ButtonType == RuiIo.ToolbarItemButtonType.Separator)
            {
              return;
            }

            toolBarControls.Add(tbi);
          });

          return toolBarControls;
        },
        _ => () => Array.Empty<object>(),
      };

      // Maps a source item to a row; a null result means the item is skipped.
      Func<object, RowItem?> rowItemFunc = PopUpType switch
      {
        SubMenuPopUpType.Panels => (object item) =>
        {
          // Rows start ticked for panels already in the collection. Ticking appends the panel
          // (index -1) and selects it only when the add succeeds; the contains checks prevent a
          // duplicate add or a remove of an absent panel.
          if (item is not Tuple<string, Guid> definition) return null;
          Func<int, Image> getImage = i => ImageFromFactoryId(definition.Item2)!;
          var isInTabCollection = ControllerState.Collection.ContainsItemId(definition.Item2);

          return new RowItem(definition.Item1, getImage, isInTabCollection)
          {
            OnChecked = () =>
            {
              if (!ControllerState.Collection.ContainsItemId(definition.Item2) && ControllerState.Collection.AddTabPanel(definition.Item2, -1, true))
              {
                ControllerState.SelectedItemId = definition.Item2;
              }
            },
            OnUnChecked = () =>
            {
              if (!ControllerState.Collection.ContainsItemId(definition.Item2)) { return; }

              ControllerState.Collection.RemoveTabPanel(definition.Item2, true);
            }
          };
        }
        ,
        SubMenuPopUpType.PanelCollections => (object item) =>
        {
          // Rows start ticked when the panel is visible; the callbacks show or hide the
          // collection's dock bar in the current document.
          if (item is not Tuple<string, Guid> definition) return null;
          var name = definition.Item1;
          var showing = Panels.IsPanelVisible(definition.Item2, false);
          return new RowItem(name, null, showing)
          {
            OnChecked = () =>
            {
              // Show or hide?
              if (ControllerState.Collection.DockBar?.Visible(ControllerState.Document) ?? false)
              {
                return;
              }
              ControllerState.Collection.Show(ControllerState.Document, true);
            },
            OnUnChecked = () =>
            {
              // A null dock bar counts as hidden when ticking and as visible when unticking, so
              // Show is called in both cases.
              if (ControllerState.Collection.DockBar?.Visible(ControllerState.Document) ?? true)
              {
                ControllerState.Collection.Show(ControllerState.Document, false);
              }
            },
          };
        },
        SubMenuPopUpType.ToolBars => (object item) =>
        {
          // The selection at row-build time is captured, so unticking a toolbar restores it after
          // the removal.
          if (item is not ToolBarViewModel toolbar)
          {
            return null;
          }
          var text = toolbar.Text;
          Func<int, Image> getImage = i => toolbar.Image;
          var isInTabCollection = ControllerState.Collection.ContainsItemId(toolbar.ToolBar.Id);
          var originallySelected = ControllerState.SelectedItemId;

          return new RowItem(text, getImage, isInTabCollection)
          {
            OnChecked = () =>
            {
              if (!ControllerState.Collection.ContainsItemId(toolbar.ToolBar.Id))
              {
                ControllerState.Collection.AddToolBar(toolbar.ToolBar, Guid.Empty, Guid.Empty, Guid.Empty, -1, false);
              }
            },
            OnUnChecked = () =>
            {
              if (!ControllerState.Collection.ContainsItemId(toolbar.ToolBar.Id))
              {
                return;
              }

              ControllerState.Collection.RemoveTabPanel(toolbar.ToolBar.Id, true);
              ControllerState.SelectedItemId = originallySelected;
            },
          };
        },
        SubMenuPopUpType.ToolBarButtons => (object item) =>
        {
          if (item is not ToolBarItemController control)
          {
            return null;
          }

          // A missing button text falls back to TextString, and an empty bitmap id falls back to
          // the toolbar's bitmap.
          var text = control.ButtonTextString ?? control.TextString;

          Func<int, Image> getImage = i => ImageFromFactoryId(control.BitmapId != Guid.Empty ? control.BitmapId : control.ToolBar.BitmapId)!;

          return new RowItem(text, getImage);
        }
        ,
        _ => _ => null
      };

      Func<object, bool> checkedMatch = PopUpType switch
      {
        SubMenuPopUpType.Panels => (object item) => item is Tuple<string, Guid> definition && definition.Item2 == ControllerState.SelectedItemId,
        SubMenuPopUpType.PanelCollections => (object item) => item is Tuple<string, Guid> definition && definition.Item2 == ControllerState.SelectedItemId,
        SubMenuPopUpType.ToolBars => (object item) => item is ToolBarViewModel toolbar && toolbar.ToolBar.Id == ControllerState.SelectedItemId,
        _ => (object _) => false,
      };

      // Non-grid lists (ToolBarButtons) receive no rows.
      if (ItemList is not GridView) return;
      if (ItemList.DataContext is not SubMenuItemsViewModel viewModel) return;

      viewModel.ClearItemCollection();

      // Items are materialized before the loop; RequestAbort is checked before each row, so Escape
      // stops population partway.
      var init = getItems().ToArray();
      foreach (var item in init)
      {
        if (RequestAbort)
        {
          return;
        }

        var row = rowItemFunc(item);
        if (row == null)
          continue;
        viewModel.Items.Add(row);
      }
    }

    /// <summary>
    /// Close is queued and runs after this handler returns, while Edit runs right away.
    /// </summary>
    private void OnEditItemClicked(object? s, EventArgs e)
    {
      if (s is EditToolBarMenuItem item)
      {
        // Close the submenu
        Application.Instance.InvokeAsync(() => Close());

        // Let the menu close first
        item.Controller.Edit();
      }
    }

    /// <summary>
    /// The remove prompt defaults to No, and a toolbar with one item shows an error instead. The
    /// form closes afterwards in both cases, once it is loaded.
    /// </summary>
    private void OnCloseEditItem(object? s, EventArgs e)
    {
      if (s is EditToolBarMenuItem item)
      {
        // You can't delete the last item in a toolbar (canceled or not)
        if (item.Controller.Controller.ToolBar.Count > 1)
        {
          var res = MessageBox.Show(RhinoEtoApp.MainWindowForOwner, string.Format(LocalizeString("Remove the \"{0}\" button from the toolbar?", this, 1997), item.Text), LocalizeString("Remove", this, 1998), MessageBoxButtons.YesNo, MessageBoxType.Question, MessageBoxDefaultButton.No);
          if (res == DialogResult.Yes)
          {
            item.Controller.Controller.ToolBar.DeleteItem(item.Controller.Controller, true);
          }
        }
        else
        {
          MessageBox.Show(LocalizeString("Can't delete the last item in a toolbar", this, 1999), LocalizeString("Delete Toolbar Item Error", this, 2000));
        }

        if (Loaded)
        {
          Application.Instance.InvokeAsync(() => Close());
        }
      }
    }
    private static StaticAlignedLabel NewLabel(string text)
    {
      return new StaticAlignedLabel
      {
        Text = text
      };
    }


    /// <summary>
    /// Managed panel definitions are checked before tab panel definitions; null when neither knows
    /// the id.
    /// </summary>
    private Icon? ImageFromFactoryId(Guid id)
    {
      var managedPanel = PanelSystem.Definition(id);
      if (managedPanel != null)
      {
        var data = new ManagedTabPanelDefinitionIcon(managedPanel);
        return data.Image;
      }
      else
      {
        var tabPanel = TabPanels.Definition(id);
        return tabPanel?.Icon;
      }
    }

    #region Event Overrides

    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      Close();
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
    }

    /// <summary>
    /// Escape is marked handled so the base class never sees it; the close happens on key up.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      e.Handled = e.Key == Keys.Escape;
      if (!e.Handled)
      {
        base.OnKeyDown(e);
      }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      // Only acts once the form is loaded, then queues Close through RequestAbort.
      if (Loaded && e.Key == Keys.Escape)
      {
        RequestAbort = true;
      }
    }
    #endregion
    #region Sub Classes / Records
    
    /// <summary>
    /// The image is computed lazily with the size from the first paint, then cached and reused for
    /// every later size.
    /// </summary>
    internal record RowItem 
    {
      private Image? _image;
      private Func<int, Image?>? _computeImageFunction;

      internal string Text { get; }

      public bool TryGetImage(int size, out Image? image)
      {
        if (_image == null)
        {
          _image = _computeImageFunction?.Invoke(size);
        }
        image = _image;
        return image != null && !image.IsDisposed;
      }

      private bool? _checked = false;
      /// <summary>
      /// Callbacks fire only on a real change: true runs OnChecked, and false or null runs
      /// OnUnChecked.
      /// </summary>
      internal bool? Checked
      {
        get => _checked;
        set
        {
          if (_checked == value)
          {
            return;
          }

          _checked = value;

          if (value == true)
          {
            OnChecked?.Invoke();
          }
          else
          {
            OnUnChecked?.Invoke();
          }
        }
      }


      /// <summary>
      /// Checked is set before the object initializer assigns the callbacks, so the initial state
      /// never triggers an add or remove. The default null changes the false backing value
      /// silently.
      /// </summary>
      internal RowItem(string text, Func<int, Image>? getImage, bool? isChecked = default)
      {
        Text = text;
        Checked = isChecked;
        _computeImageFunction = getImage;
      }

      internal Action? OnChecked { get; set; }
      internal Action? OnUnChecked { get; set; }
    }
    #endregion

    #region "View Model"
    /// <summary>
    /// Holds the rows bound to the grid's DataStore; InitRowItems clears and refills Items.
    /// </summary>
    internal class SubMenuItemsViewModel : ViewModel
    {
      internal ObservableCollection<RowItem> Items { get; } = new();

      public SubMenuItemsViewModel()
      {
      }

      public void ClearItemCollection()
      {
        Items.Clear();
      }
    }
    #endregion

  }
}
#nullable disable
