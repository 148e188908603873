/*
 * A borderless pop-up lists the document's layers in a tree grid and lets the user make a layer
 * current, toggle its state, change its color, or move or copy selected objects to it. TogglePopUp
 * is the entry point: it either creates and shows the one shared instance or closes the open one.
 * The constructor gets the document's LayersPanelViewModel, builds the grid bound to it, sizes the
 * grid and subscribes to reload events, which OnClosed removes again. After loading and on each
 * resize, the form is moved so its bottom edge sits at the given screen point, with its height
 * capped at half the screen.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.Runtime;
using Rhino.UI.DialogPanels;
using static Rhino.UI.DialogPanels.LayerColumns;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class LayersPopUpForm : BorderlessPopUpForm
  {
    /// <summary>
    /// The open pop-up, if any. TogglePopUp uses it to choose between showing and closing; OnClosed
    /// clears it only when it still refers to the closing instance, so a newer pop-up is not lost.
    /// </summary>
    static LayersPopUpForm m_popupForm;
    /// <summary>
    /// Environment.TickCount from the last focus loss that happened while the mouse was inside
    /// PaneRectangle; zero means none is pending. TogglePopUp reads it and resets it on every call.
    /// </summary>
    static int g_pane_dismiss_tick;

    /// <summary>
    /// If doc is null or no view model is obtained, the constructor returns before building any UI,
    /// so Grid stays null and the null-conditional calls elsewhere do nothing.
    /// </summary>
    protected LayersPopUpForm(RhinoDoc doc, int layerIndex, PointF screenPoint, Size size) : base(false)
    {
      // Reuses the view model kept in the document's runtime data under its type, creating one
      // from the document's runtime serial number when none is stored.
      ViewModel = doc?.RuntimeData.GetValue<LayersPanelViewModel>(typeof(LayersPanelViewModel), rhinoDoc => new LayersPanelViewModel(rhinoDoc.RuntimeSerialNumber));
      if (ViewModel is null)
        return;

      this.UseRhinoStyle();
      Style = Panels.EtoPanelStyleName;
      this.AutoSize = true;
      MinimumSize = size;
      Padding = new Padding(0);
      ScreenPoint = screenPoint;
      // Keeps the original point and size so OnLostFocus can test whether the mouse was over the
      // area that opened the pop-up.
      PaneRectangle = new RectangleF(screenPoint, size);

      Location = new Point(ScreenPoint);

      DataContext = ViewModel;
      CreateUi();
      // SetGridHeight reads Grid, so it must run after CreateUi.
      SetGridHeight();

      // A negative index means no preselection; an index with no matching item leaves the
      // selection unchanged.
      if (layerIndex >= 0)
      {
        var li = ViewModel.LayerItemCollection.FindLayerItem(layerIndex);
        if (li != null)
          ViewModel.SelectedItem = li;
      }

      // The view model outlives the form, so these handlers must be removed in OnClosed or it
      // would keep calling into the closed form.
      ViewModel.ReloadDataRequired += OnReloadDataRequired;
      ViewModel.ReloadItemRequired += OnReloadItemRequired;

      CallForceOnScreenInLoadComplete = false;
    }

    private void OnReloadDataRequired(LayersPanelViewModel.ReloadDataEventArgs args)
    {
      Grid?.ReloadData();
    }

    private void OnReloadItemRequired(LayersPanelViewModel.ReloadItemEventArgs args)
    {
      if (args.LayerItem is null)
        return;

      Grid?.ReloadItem(args.LayerItem, args.ReloadChildren);
    }

    #region GUI CREATION
    private void CreateUi()
    {
      Grid = new TreeGridView
      {
        AllowColumnReordering = false,
        AllowDrop = false,
        AllowEmptySelection = true,
        AllowMultipleSelection = false,
        Border = BorderType.Line,
        GridLines = GridLines.Horizontal,
        ShowHeader = false,
      };

      // Both bindings are one-way, so selecting a row in the grid does not write back to the view
      // model's SelectedItem.
      Grid.BindDataContext(c => c.DataStore, (LayersPanelViewModel m) => m.LayerItemCollection, DualBindingMode.OneWay);
      Grid.BindDataContext(c => c.SelectedItem, (LayersPanelViewModel m) => m.SelectedItem, DualBindingMode.OneWay);

      var nameColumn = NameColumn();
      nameColumn.AutoSize = true;
      nameColumn.Editable = false;
      nameColumn.DataCell = new TextBoxCell
      {
        Binding = Binding.Property<LayerItem, string>(m => m.DisplayName),
        TextAlignment = TextAlignment.Left,
        VerticalAlignment = VerticalAlignment.Center
      };
      Grid.Columns.Add(nameColumn);

      var currentColumn = CurrentColumn();
      currentColumn.Width = currentColumn.MinWidth;
      currentColumn.DataCell = new ImageViewCell { Binding = Binding.Property<LayerItem, Image>(m => m.CurrentImage) };
      Grid.Columns.Add(currentColumn);

      var visibleColumn = VisibleColumn();
      visibleColumn.Width = visibleColumn.MinWidth;
      visibleColumn.DataCell = new ImageViewCell { Binding = Binding.Property<LayerItem, Image>(m => m.VisibleImage) };
      Grid.Columns.Add(visibleColumn);

      var lockedColumn = LockedColumn();
      lockedColumn.Width = lockedColumn.MinWidth;
      lockedColumn.DataCell = new ImageViewCell { Binding = Binding.Property<LayerItem, Image>(m => m.LockedImage) };
      Grid.Columns.Add(lockedColumn);

      var colorColumn = ColorColumn();
      currentColumn.Width += colorColumn.MinWidth;
      // Standard viewports show the layer color; any other viewport type shows the per-viewport
      // layer color.
      colorColumn.DataCell = ViewModel.ActiveViewportType == ViewportType.Standard
                              ? new LayerColorCell(LayerColorCell.ColorStyle.Color)
                              : new LayerColorCell(LayerColorCell.ColorStyle.ViewportColor);
      Grid.Columns.Add(colorColumn);

      Grid.MouseDown += OnGridMouseDown;
      Grid.MouseUp += OnGridMouseUp;
      Grid.CellClick += OnGridCellClick;
      Grid.Expanded += OnExpanded;
      Grid.Collapsed += OnCollapsed;
      // The current layer is bold, and so is a collapsed parent of the current layer, which keeps
      // the hidden current layer's branch visible; macOS uses the smaller font set. Reference
      // layers get the disabled text color.
      Grid.CellFormatting += (sender, args) =>
      {
        if (args.Item is LayerItem layer)
        {
          if (HostUtils.RunningOnOSX)
          {
            if (layer.IsCurrentLayer)
              args.Font = Resources.EtoFonts.SmallBoldFont;
            else if (!layer.Expanded && layer.IsParentOfCurrentLayer)
              args.Font = Resources.EtoFonts.SmallBoldFont;
            else
              args.Font = Resources.EtoFonts.SmallFont;
          }
          else
          {
            if (layer.IsCurrentLayer)
              args.Font = Resources.EtoFonts.NormalBoldFont;
            else if (!layer.Expanded && layer.IsParentOfCurrentLayer)
              args.Font = Resources.EtoFonts.NormalBoldFont;
            else
              args.Font = Resources.EtoFonts.NormalFont;
          }
          args.ForegroundColor = TextColor(!layer.IsReferenceLayer);
        }
      };

      // Enter is consumed with no action and Escape closes the pop-up; other keys feed the
      // type-ahead search.
      Grid.KeyDown += (sender, args) =>
      {
        if (args.IsKeyDown(Keys.Enter))
        {
          args.Handled = true;
          return;
        }

        if (args.IsKeyDown(Keys.Escape))
        {
          args.Handled = true;
          Close();
          return;
        }

        // Type-ahead: a key within 1000 ms of the previous one extends the search text, otherwise
        // the search starts over. Typing "L" then "A" 300 ms later searches "LA"; "B" two seconds
        // later searches "B". Masking with int.MaxValue keeps the tick non-negative after it
        // wraps.
        var alphaNumeric = ToAlphaNumeric(args.Key, args.Modifiers);
        if (!string.IsNullOrEmpty(alphaNumeric))
        {
          args.Handled = true;
          if (((Environment.TickCount & int.MaxValue) - m_tick) > 1000)
            m_search = alphaNumeric;
          else
            m_search += alphaNumeric;
          int index = ViewModel.LayerItemCollection.SearchLayerItemRow(m_search);
          if (index >= 0)
          {
            Grid.SelectRow(index);
            Grid.ScrollToRow(index);
          }
          // The time is updated even when nothing matched, so continued typing still extends the
          // same search.
          m_tick = Environment.TickCount & int.MaxValue;
        }
      };

      TableLayout t = new TableLayout();
      t.Rows.Add(new TableRow(new TableCell(Grid, true)) { ScaleHeight = true });

      var panel = new Panel { BackgroundColor = TabPanelColors.EdgeColor, Content = t, Padding = 1 };

      this.Content = panel;
    }

    /// <summary>
    /// Only unmodified or Shift keys count. Letters return the enum name, for example "A"; digits
    /// return their offset from D0, so D7 gives "7". Any other key or modifier returns null, and
    /// the key is left unhandled.
    /// </summary>
    private string ToAlphaNumeric(Keys key, Keys modifiers)
    {
      if (modifiers == Keys.None || modifiers == Keys.Shift) // with no control or alt
      {
        if (key >= Keys.A && key <= Keys.Z)
          return key.ToString();
        else if (key >= Keys.D0 && key <= Keys.D9)
          return ((int)(key - Keys.D0)).ToString();
      }
      return null;
    }

    /// <summary>
    /// A new menu is built for each right-click. Each item acts on the given layer and then closes
    /// the pop-up. Returns null without a view model or layer.
    /// </summary>
    ContextMenu CreateGridContextMenu(LayerItem layerItem)
    {
      var vm = ViewModel;
      if (vm is null || layerItem is null)
        return null;

      // Select Objects
      var menuSelectLayerObjects = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Select Objects", 3217)
      };
      menuSelectLayerObjects.Click += (s, e) => {
        vm.SelectLayerObjectsLite(layerItem);
        Close();
      };

      // Change Object Layer
      var menuChangeObjectLayer = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Change Object Layer", 3218)
      };
      menuChangeObjectLayer.Click += (s, e) => {
        vm.ChangeObjectLayerLite(layerItem);
        Close();
      };

      // Copy Objects to Layer
      var menuCopyObjectsToLayer = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Copy Objects to Layer", 3219)
      };
      menuCopyObjectsToLayer.Click += (s, e) => {
        vm.CopyObjectsToLayerLite(layerItem);
        Close();
      };

      var contextMenu = new ContextMenu()
      {
        Items = { menuSelectLayerObjects, menuChangeObjectLayer, menuCopyObjectsToLayer }
      };
      // Enablement is recomputed each time the menu opens. Changing needs a non-reference layer,
      // selected objects, none of them locked, and no running command. Copying allows locked
      // objects.
      contextMenu.Opening += (sender, e) => {
        var isCommandRunning = vm.IsCommandRunning;
        var objectsSelected = vm.GetSelectedObjectInfo(out bool lockedSelected, out _);
        var isRefLayer = layerItem.IsReferenceLayer;
        menuChangeObjectLayer.Enabled = !isRefLayer && objectsSelected && !lockedSelected && !isCommandRunning;
        menuCopyObjectsToLayer.Enabled = !isRefLayer && objectsSelected && !isCommandRunning;
      };

      return contextMenu;
    }

    /// <summary>
    /// macOS uses system colors; other platforms use the application's paint colors.
    /// </summary>
    private Color TextColor(bool isEnabled)
    {
      if (HostUtils.RunningOnOSX)
      {
        if (!isEnabled)
          return SystemColors.DisabledText;
        return SystemColors.ControlText;
      }

      return ApplicationSettings.AppearanceSettings.GetPaintColor(isEnabled ? ApplicationSettings.PaintColor.TextEnabled : ApplicationSettings.PaintColor.TextDisabled).ToEto();
    }

    /// <summary>
    /// Runs only while RowHeight is unset. A row is the measured height of a sample string in the
    /// bold font plus 4. The grid is tall enough for every visible row, at least one, capped at
    /// half the screen's working height minus 2. For example, 20 px rows and 30 layers on a 1000 px
    /// screen give min(600, 498) = 498.
    /// </summary>
    void SetGridHeight()
    {
      var g = Grid;
      var vm = ViewModel;
      if (g is null || vm is null)
        return;

      if (g.RowHeight > 0)
        return; // already have it

      var buttonSize = Resources.EtoFonts.NormalBoldFont.MeasureString("Awjqt");
      var rowHeight = (int)Math.Ceiling(buttonSize.Height) + 4;
      g.RowHeight = rowHeight;
      var visibleCount = Math.Max(1, vm.LayerItemCollection.VisibleLayerItemCount());
      var maxHeight = (int)((Screen.FromPoint(Location) ?? Screen.PrimaryScreen).WorkingArea.Height * 0.5f) - 2;
      g.Height = Math.Min(visibleCount * rowHeight, maxHeight);
    }
    #endregion GUI CREATION

    /// <summary>
    /// Caps the preferred height at half the working area and sets Height explicitly so the content
    /// scrolls. The top is then placed at ScreenPoint.Y minus that height, so the pop-up grows
    /// upward from the point.
    /// </summary>
    private void CalcSizeAndPosition()
    {
      if (Content is null)
        return;

      // Falls back from the screen under Location to the form's screen and then to the primary
      // screen.
      var screen = Screen.FromPoint(Location) ?? Screen ?? Screen.PrimaryScreen;
      var screenSize = screen.WorkingArea;

      // Set the height to be the pref control height
      var s = Content.GetPreferredSize();
      if (s.Height > 0f)
      {
        float maxHeightPercent = 0.50f;
        // Cap height up to this to the max screen size percent
        if (s.Height > screenSize.Height * maxHeightPercent)
        {
          // Cap the height for geometry purposes
          s.Height = screenSize.Height * maxHeightPercent;
          // set the explict height so we get scroll bars
          Height = (int)s.Height;
        }

        // Move the opposite y end to the mouse pos when they clicked the combo
        Location = new Point((int)ScreenPoint.X, (int)(ScreenPoint.Y - s.Height));
      }

      AutoSize = false;
    }

    protected override void OnLoadComplete(EventArgs args)
    {
      base.OnLoadComplete(args);
      CalcSizeAndPosition();
      Grid?.Focus();
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      Grid?.Focus();
    }

    /// <summary>
    /// If the mouse is over the opening area when focus is lost, the click that caused it is likely
    /// about to toggle the pop-up, so the time is recorded for TogglePopUp to suppress reopening.
    /// </summary>
    protected override void OnLostFocus(EventArgs e)
    {
      if (PaneRectangle.Contains(Mouse.Position))
      {
        g_pane_dismiss_tick = Environment.TickCount;
      }

      base.OnLostFocus(e);
    }

    /// <summary>
    /// Repositions after every size change so the bottom edge stays anchored at ScreenPoint.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      CalcSizeAndPosition();
    }

    private void OnGridMouseDown(object sender, MouseEventArgs args)
    {
      m_mouseWasDown = true;
    }

    private void OnGridMouseUp(object sender, MouseEventArgs args)
    {
      if (!m_mouseWasDown)
        return;

      m_mouseWasDown = false;
    }

    /// <summary>
    /// With a primary click, the Name column moves the selected objects to the layer and closes.
    /// The Current, Visible and Locked columns call the matching view model change and keep the
    /// pop-up open. A secondary click selects the row first and then shows the context menu at the
    /// click.
    /// </summary>
    private void OnGridCellClick(object sender, GridCellMouseEventArgs args)
    {
      var vm = ViewModel;
      if (vm is null || args is null || !(args.Item is LayerItem layerItem))
        return;

      if (args.Buttons == MouseButtons.Primary)
      {
        if (IsColumn(args.GridColumn, ColumnType.Name))
        {
          vm.ChangeObjectLayerLite(layerItem);
          Close();
        }
        else if (IsColumn(args.GridColumn, ColumnType.Current))
        {
          vm.ChangeCurrentLayerLite(layerItem);
        }
        else if (IsColumn(args.GridColumn, ColumnType.Visible))
        {
          vm.ChangeLayerVisibleLite(layerItem);
        }
        else if (IsColumn(args.GridColumn, ColumnType.Locked))
        {
          vm.ChangeLayerLockLite(layerItem);
        }
        else if (IsColumn(args.GridColumn, ColumnType.Color))
        {
          // While the color dialog is open, IsDialogOpen makes OnClosing cancel any close; focus
          // is then returned to the pop-up.
          IsDialogOpen = true;
          vm.ChangeLayerColorLite(this, layerItem);
          IsDialogOpen = false;
          this.Focus();
        }
      }
      else if (args.Buttons == MouseButtons.Alternate)
      {
        // Select the right clicked node to properly call it's ContextMenu.Opening event,
        Grid.SelectedItem = layerItem;
        var contextMenu = CreateGridContextMenu(layerItem);
        contextMenu?.Show(this, args.Location);
      }
    }

    /// <summary>
    /// Expanding or collapsing a node is stored in that layer's expanded state through the view
    /// model.
    /// </summary>
    protected void OnExpanded(object sender, TreeGridViewItemEventArgs args)
    {
      if (args.Item is LayerItem item)
        ViewModel?.ChangeLayerExpandedLite(item.RhinoLayer, true);
    }
    protected void OnCollapsed(object sender, TreeGridViewItemEventArgs args)
    {
      if (args.Item is LayerItem item)
        ViewModel?.ChangeLayerExpandedLite(item.RhinoLayer, false);
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
      if (IsDialogOpen)
        e.Cancel = true; // don't close due to change color dialog
    }

    /// <summary>
    /// Teardown runs in order: unsubscribe from the view model, unbind the grid, clear DataContext,
    /// then return focus to the main window.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      var vm = ViewModel;
      if (vm != null)
      {
        vm.ReloadDataRequired -= OnReloadDataRequired;
        vm.ReloadItemRequired -= OnReloadItemRequired;
      }

      Grid?.Unbind();
      DataContext = null;

      vm?.SetFocusToRhinoMainWindow();
      if (m_popupForm == this)
        m_popupForm = null;
    }

    /// <summary>
    /// Debounce example: focus is lost at tick 5000 with the mouse over the pane, and the toggle
    /// arrives at 5300. 300 is under 1000, so if no pop-up is open, nothing is shown. The tick is
    /// reset on every call, so only the next toggle is affected. Closing is dispatched through
    /// Application.Instance.Invoke to the UI thread.
    /// </summary>
    public static void TogglePopUp(RhinoDoc doc, int layerIndex, PointF screenPoint, Size size)
    {
      // Super special Debounce handling for situatons where popup is shown/closed when focus is lost
      bool dont_show_popup = (g_pane_dismiss_tick != 0) && ((Environment.TickCount - g_pane_dismiss_tick) < 1000);
      g_pane_dismiss_tick = 0;

      // Show popup if not already shown
      if (m_popupForm == null)
      {
        if (dont_show_popup)
          return; // popup pane was hidden due to it losing focus

        m_popupForm = new LayersPopUpForm(doc, layerIndex, screenPoint, size);
        m_popupForm.Show(doc);
      }
      else // close any open dialogs on the UI thread
      {
        Application.Instance.Invoke(() =>
        {
          m_popupForm?.Close();
          m_popupForm = null;
          RhinoApp.SetFocusToMainWindow(doc);
        });
      }
    }

    private LayersPanelViewModel ViewModel { get; set; }
    private TreeGridView Grid { get; set; }
    /// <summary>
    /// True only during the color dialog call, so OnClosing cancels closes.
    /// </summary>
    private bool IsDialogOpen { get; set; }
    private PointF ScreenPoint { get; set; }
    private RectangleF PaneRectangle { get; set; }
    /// <summary>
    /// Type-ahead text built from recent keystrokes.
    /// </summary>
    private string m_search;
    /// <summary>
    /// Masked tick count of the last type-ahead key, compared against the 1000 ms window.
    /// </summary>
    private int m_tick;
    bool m_mouseWasDown;
  }
}
