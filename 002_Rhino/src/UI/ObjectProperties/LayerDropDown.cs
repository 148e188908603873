/*
 * Shows a single item for one layer of the Rhino document whose runtime serial number is in
 * DocumentSerialNumber, or a "(varies)" entry when LayerVaries is set. A primary click opens the
 * nested LayerForm popup instead of a plain list. That popup shows the document's layer tree in a
 * grid bound to a LayerDialogViewModel, and a row picked there is written back through LayerVaries
 * and LayerIndex. Each of those setters raises PropertyChanged and rebuilds the item. Layer-table
 * events are stored as they arrive and applied on the next application idle. A right click offers
 * copying the layer path or revealing the layer in the Layers panel. Event subscriptions are made
 * in OnShown and removed in OnUnLoad.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects.Tables;
using Rhino.Runtime;
using Rhino.UI.Forms;
using Rhino.UI.Internal.TabPanels;
using EtoDrawingSize = Eto.Drawing.Size;
using EtoDrawingPoint = Eto.Drawing.Point;
using Rhino.Runtime.InteropWrappers;
using System.Runtime.CompilerServices;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Implements INotifyPropertyChanged so that bindings see the LayerIndex and LayerVaries values
  /// the user picks in the popup.
  /// </summary>
  public class LayerDropDown : DropDown, INotifyPropertyChanged
  {
    /// <summary>
    /// The open popup, or null when none is shown; OnMouseDown uses it to toggle the popup and
    /// CloseForm clears it.
    /// </summary>
    LayerForm m_form;
    /// <summary>
    /// Identifies the document; a serial that matches no open document leaves the item list empty
    /// after a refresh.
    /// </summary>
    uint m_document_serial_number;
    private int m_layer_index;
    private bool m_layer_varies;
    /// <summary>
    /// Only assigning true triggers a rebuild; assigning false just stores the value.
    /// </summary>
    bool m_refresh;
    private const int Padding3 = 3;
    /// <summary>
    /// Latest layer-table event waiting for the idle handler; a newer event overwrites an
    /// unprocessed one, so only the last of a burst is applied.
    /// </summary>
    LayerTableEventArgs m_layer_table_event_args;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the caller's name, so a call from the LayerIndex setter reports
    /// "LayerIndex" and the call inside RhinoApp_Idle reports "RhinoApp_Idle".
    /// </summary>
    void OnPropertyChanged([CallerMemberName] string memberName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
    }

    public uint DocumentSerialNumber
    {
      get => m_document_serial_number;
      set
      {
        m_document_serial_number = value;
        RefreshDropDown();
      }
    }

    public int LayerIndex
    {
      get => m_layer_index;
      set
      {
        // PropertyChanged is raised and the list rebuilt on every assignment, even when the value
        // is unchanged.
        m_layer_index = value;
        OnPropertyChanged();
        RefreshDropDown();
      }
    }

    public bool LayerVaries
    {
      get => m_layer_varies;
      set
      {
        m_layer_varies = value;
        OnPropertyChanged();
        RefreshDropDown();
      }
    }

    public bool Refresh
    {
      get => m_refresh;
      set
      {
        m_refresh = value;
        if (m_refresh)
          RefreshDropDown();
      }
    }

    protected override void OnShown(EventArgs e)
    {
      // The item is built before the event subscriptions; the Idle handler attached here runs
      // once, finds no stored event and detaches itself.
      RefreshDropDown();
      base.OnShown(e);
      RhinoDoc.LayerTableEvent += RhinoDoc_LayerTableEvent;
      RhinoApp.Idle += RhinoApp_Idle;
    }

    protected override void OnDropDownOpening(EventArgs e)
    {
      // On macOS the items are cleared before opening and rebuilt in OnDropDownClosed, so the
      // native list stays empty while it is open.
      if(HostUtils.RunningOnOSX)
      {
        // remove non visible items so they don't show up in the drop down
        Items.Clear();
      }
      base.OnDropDownOpening(e);
    }

    protected override void OnDropDownClosed(EventArgs e)
    {
      base.OnDropDownClosed(e);
      if (HostUtils.RunningOnOSX)
      {
        // add non visible items back into pop up items
        RefreshDropDown();
      }
    }

    // User mouse downs on drop down, create and show popup
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // Marking the event handled keeps the control's own click handling from acting as well; the
      // custom popup takes its place.
      e.Handled = true;
      if (e.Buttons == MouseButtons.Primary)
      {
        // A second primary click while the popup is open closes it without moving focus.
        if (m_form == null)
        {
          //on windows for Dropdown buttons to display right below the control
          var pos = Parent.PointToScreen(Location);
          if (HostUtils.RunningOnWindows)
          {
            var screenPos = Parent.RectangleToScreen(Bounds);
            pos.Y += screenPos.Height;
          }
          m_form = new LayerForm(this, pos)
          {
            Owner = ParentWindow
          };
          m_form.Show();

        }
        else
        {
          CloseForm(false);
        }
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      e.Handled = true;
      // Offered only when a single layer is shown, because both menu actions act on LayerIndex.
      if (e.Buttons == MouseButtons.Alternate && !LayerVaries)
        ShowContextMenu(e.Location);
    }

    protected void ShowContextMenu(PointF location)
    {
      var copy_path = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Copy Layer Path to Clipboard", 4307),
        Enabled = true
      };
      copy_path.Click += (s, e) =>
      {
        // The document is looked up when the item is clicked, so if the document has closed since
        // the menu opened, nothing happens.
        var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
        if (doc != null)
        {
          var layer = doc.Layers.FindIndex(LayerIndex);
          if (null != layer)
          {
            var clipboard = new Clipboard();
            clipboard.Text = layer.FullPath;
          }
        }
      };

      var view_in_panel = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("View in Layers Panel", 4308),
        Enabled = true
      };
      view_in_panel.Click += (s, e) =>
      {
        var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
        if (doc != null)
        {
          Panels.OpenPanel(Rhino.UI.PanelIds.Layers);
          // The index is wrapped in a native int array and handed to the native call by pointer.
          // The array is read back afterwards, so whatever the call leaves in it is what gets
          // selected in the Layers table.
          using (var rhino_array = new SimpleArrayInt(new[] { LayerIndex }))
          {
            var rhino_array_pointer = rhino_array.NonConstPointer();
            if (UnsafeNativeMethods.CRhinoLayerUtilities_ExpandSelectObjectlayers(DocumentSerialNumber, rhino_array_pointer) > 0)
            {
              doc.Layers.Select(rhino_array.ToArray(), true);
            }
          }
        }
      };

      var context_menu = new ContextMenu
      {
        Items = { copy_path, view_in_panel }
      };

      context_menu.Show(this, location);
    }

    protected override void OnUnLoad(EventArgs e)
    {
      // Event watchers are removed before the popup closes, so no idle or layer event reaches a
      // control that is being unloaded.
      base.OnUnLoad(e);
      DisableEventWatchers();
      CloseForm(false);
    }

    /// <summary>
    /// Callers pass true when a choice, Escape or lost focus ends the popup, and false for the
    /// toggle click and for unload.
    /// </summary>
    public void CloseForm(bool setFocus)
    {
      if (setFocus)
        RhinoApp.SetFocusToMainWindow();

      if (m_form != null)
      {
        m_form.Close();
        m_form = null;
      }
    }

    /// <summary>
    /// Rebuilds the list from scratch with at most one item. An out-of-range LayerIndex, such as -1
    /// with 5 layers, falls back to the current layer but keeps -1 as the item's Tag.
    /// </summary>
    void RefreshDropDown()
    {
      Items.Clear();
      using (var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber))
      {
        if (doc == null) return;

        if (LayerVaries)
        {
          Items.Add(GetImageListItem(-1, Localization.LocalizeString("(varies)", 2172), Colors.White));
        }
        else
        {
          var layer = LayerIndex >= 0 && LayerIndex < doc.Layers.Count ? doc.Layers[LayerIndex] : doc.Layers.CurrentLayer;
          if (null != layer)
            Items.Add(GetImageListItem(LayerIndex, layer.Name, layer.Color.ToEto()));
        }
        SelectedIndex = 0;
      }
    }

    private Color OutlineColor
    {
      get
      {
        // Black swatch outline in light mode and light grey (225,225,225, fully opaque) in dark
        // mode.
        if (!HostUtils.RunningInDarkMode) return Colors.Black;
        return Color.FromArgb(225, 225, 225, 255);
      }
    }

    /// <summary>
    /// The swatch starts at 16x16 and grows to a square of the control's preferred height when that
    /// is larger, then shrinks by Padding3. A preferred height of 22 gives 19x19, and a height of
    /// 12 gives 13x13. Tag holds the layer index that the idle handler matches against.
    /// </summary>
    ImageListItem GetImageListItem(int index, string name, Color color)
    {

      var container_size = new EtoDrawingSize(16, 16);

      var preferred_size = GetPreferredSize();
      if (preferred_size.Height > container_size.Height)
      {
        container_size.Width = container_size.Height = (int)preferred_size.Height;
      }

      container_size.Width -= Padding3;
      container_size.Height -= Padding3;

      return new ImageListItem
      {
        Image = UI.Internal.BitmapHelpers.DrawSquare(container_size, color, OutlineColor),
        Tag = index,
        Text = name
      };
    }

    /// <summary>
    /// Applies the stored event once, then detaches itself, so it only keeps running while changes
    /// are pending. Only Modified events whose LayerIndex equals an item's Tag are used; the item
    /// is replaced with the new name and color, and RefreshDropDown then rebuilds it from the
    /// document.
    /// </summary>
    void RhinoApp_Idle(object sender, EventArgs e)
    {
      try
      {
        if (m_layer_table_event_args != null)
        {
          if (Items != null)
          {
            if (m_layer_table_event_args.EventType == LayerTableEventType.Modified)
            {
              // The cast to int holds because GetImageListItem is the only source of items, and it
              // always stores an int Tag.
              var item = (from c in Items.OfType<ImageListItem>()
                          where (int)c.Tag == m_layer_table_event_args.LayerIndex
                          select c).FirstOrDefault();
              if (item == null)
              {
                return;
              }
              var index = Items.IndexOf(item);

              if (index == -1)
              {
                return;
              }

              var new_item = GetImageListItem(m_layer_table_event_args.LayerIndex,
                                  m_layer_table_event_args.NewState.Name,
                                  m_layer_table_event_args.NewState.Color.ToEto());

              if (new_item != null)
              {
                Items[index] = new_item;
                OnPropertyChanged();
                RefreshDropDown();
              }
            }
          }
          m_layer_table_event_args = null;
        }
        RhinoApp.Idle -= RhinoApp_Idle;
      }
      catch (Exception exception)
      {
        HostUtils.ExceptionReport(exception);
      }
    }

    void RhinoDoc_LayerTableEvent(object sender, LayerTableEventArgs e)
    {
      m_layer_table_event_args = e;
      // Removing and then adding keeps exactly one Idle subscription however many events arrive
      // before the next idle.
      RhinoApp.Idle -= RhinoApp_Idle;
      RhinoApp.Idle += RhinoApp_Idle;
    }

    private void DisableEventWatchers()
    {
      RhinoDoc.LayerTableEvent -= RhinoDoc_LayerTableEvent;
      RhinoApp.Idle -= RhinoApp_Idle;
    }

    /// <summary>
    /// Borderless popup that lists the layer tree and commits the row the user picks back to the
    /// owning drop-down.
    /// </summary>
    class LayerForm : Internal.TabPanels.Controls.BorderlessPopUpForm
    {
      private readonly LayerDropDown m_dropDown;
      private readonly PointF m_screenPoint;
      private LayerDialogViewModel m_viewModel;
      private TreeGridView m_grid;
      /// <summary>
      /// Set around selections made from the keyboard, so that SelectedItemChanged does not treat
      /// them as a choice and close the popup.
      /// </summary>
      private bool m_manualSelecting;
      /// <summary>
      /// Type-ahead state: the text typed so far, the last text that found a row, and the masked
      /// tick count of the last search key.
      /// </summary>
      private string m_currentSearch;
      private string m_lastSearch;
      private int m_tickCount;
      /// <summary>
      /// Stays true until OnLoadComplete, so that the selection made while binding the view model
      /// is not taken as the user's choice.
      /// </summary>
      private bool m_formLoading = true;

      uint DocumentSerialNumber => m_dropDown?.DocumentSerialNumber ?? 0;

      /// <summary>
      /// Null when the layer varies, so the view model preselects no row.
      /// </summary>
      int[] LayerToSelect => !m_dropDown.LayerVaries ? new[] { m_dropDown.LayerIndex } : null;

      public LayerForm(LayerDropDown dropdown, PointF screenPoint) : base(false)
      {
        this.UseRhinoStyle();
        Style = Panels.EtoPanelStyleName;

        m_dropDown = dropdown;
        m_screenPoint = screenPoint;
        AutoSize = false;
        Location = new EtoDrawingPoint(m_screenPoint);
        MinimumSize = dropdown.Size;
        Padding = new Padding(0);
        // The view model must exist before CreateUi, because the grid binds its rows and selection
        // to it there.
        m_viewModel = new LayerDialogViewModel(DocumentSerialNumber, true, LayerToSelect);
        DataContext = m_viewModel;

        CreateUi();

        var row = m_grid.SelectedRow;
        if (row >= 0)
          m_grid.ScrollToRow(row);

        // With "(varies)" nothing should look chosen, which is allowed only because CreateUi sets
        // AllowEmptySelection in that case.
        if (m_dropDown.LayerVaries)
          m_grid.UnselectAll();

        // Do not invoke Screen.ForceOnScreen() in OnLoadComplete for layer drop down; last LayerForm.CalcSizeAndPosition computed is what we want, after user sets layer state.
        CallForceOnScreenInLoadComplete = false;

        m_grid.Focus();
      }

      /// <summary>
      /// Caps the popup at half the working-area height and a quarter of its width, but never
      /// narrower than the drop-down. It then shifts the popup to keep a 16-pixel margin from the
      /// right and bottom edges. Example: a 1920x1080 work area at the origin, 600x800 content at
      /// (1500,900): the size becomes 480x540, the right edge 1980+16 shifts left by 76, and the
      /// bottom edge 1440+16 shifts up by 376, ending at (1424,524).
      /// </summary>
      private void CalcSizeAndPosition()
      {
        if (Content == null)
          return;

        // Falls back to the form's own screen and then to the primary screen when no screen
        // contains the location.
        var screen = Screen.FromPoint(Location) ?? Screen ?? Screen.PrimaryScreen;
        var workArea = screen.WorkingArea;
        var containerBounds = new RectangleF(Location, Content.GetPreferredSize());

        // If this is changed to more that half the height of the screen, 
        // then the AdjustForScreen method in TabForm will have to change
        const float heightFraction = 1f / 2f;
        if (containerBounds.Height > workArea.Height * heightFraction)
          containerBounds.Height = workArea.Height * heightFraction;

        // Never make the dropdown wider that a fraction of the screen width.
        const float widthFraction = 1f / 4f;
        if (containerBounds.Width > workArea.Width * widthFraction)
          containerBounds.Width = workArea.Width * widthFraction;

        if (containerBounds.Width < MinimumSize.Width)
          containerBounds.Width = MinimumSize.Width;

        const int pad = 16;

        var sizeRect = containerBounds;

        // bottom right corner of window outside of screen's working area
        if (sizeRect.Right + pad > workArea.Right)
          sizeRect.Offset(workArea.Right - (sizeRect.Right + pad), 0);

        if (sizeRect.Bottom + pad > workArea.Bottom)
          sizeRect.Offset(0, workArea.Bottom - (sizeRect.Bottom + pad));

        // top left corner of window outside of screen's working area
        if (sizeRect.Left + pad < workArea.Left)
          sizeRect.Offset(workArea.Left - (sizeRect.Left + pad), 0);

        if (sizeRect.Top + pad < workArea.Top)
          sizeRect.Offset(0, workArea.Top - (sizeRect.Top + pad));

        // ok, update size and location
        Location = sizeRect.TopLeft.ToEtoPoint();
        Width = (int)sizeRect.Width;
        Height = (int)sizeRect.Height;
      }

      protected override void OnLoadComplete(EventArgs e)
      {
        base.OnLoadComplete(e);
        CalcSizeAndPosition();

        // Cleared only after sizing, so from here on selection changes in the grid commit a layer.
        m_formLoading = false;


        if (HostUtils.RunningOnWindows)
        {
          // On Windows the single column is widened to the content width so that it fills the
          // popup.
          var width = Content.Width;
          if (m_grid.Columns[0].Width < width)
            m_grid.Columns[0].Width = width;
        }

        m_grid.Focus();
      }

      protected override void OnSizeChanged(EventArgs e)
      {
        base.OnSizeChanged(e);
        // Rerun on every resize so the popup stays inside the working area.
        CalcSizeAndPosition();
      }

      protected override void OnLostFocus(EventArgs e)
      {
        // Clicking anywhere outside the popup closes it and returns focus to the main window.
        m_dropDown.CloseForm(true);
        base.OnLostFocus(e);
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
        if (e.Key == Keys.Escape)
        {
          e.Handled = true;
          m_dropDown.CloseForm(true);
        }
        base.OnKeyDown(e);
      }

      Color TextColor(bool isEnabled)
      {
        // macOS uses the system text colors; other platforms use Rhino's configured paint colors.
        if (HostUtils.RunningOnOSX)
        {
          if(!isEnabled)
          {
            return SystemColors.DisabledText;
          }
          else
          {
            return SystemColors.ControlText;
          }
        }

        return (isEnabled ? ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.TextEnabled) :
                                ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.TextDisabled)).ToEto();
      }

      public Color OutlineColor(bool isSelected)
      {
        return TextColor(false);
      }

      private string ToAlphaNumeric(KeyEventArgs args)
      {
        // Returns one character only when no modifier or just Shift is held and the key is a
        // letter, digit or punctuation; otherwise null, so Ctrl and Alt combinations never feed
        // the search.
        if (args.Modifiers == Keys.None || args.Modifiers == Keys.Shift)
        {
          var chr = args.KeyChar;
          if (Char.IsLetterOrDigit(chr) || Char.IsPunctuation(chr))
          {
            return chr.ToString();
          }
        }
        return null;
      }

      void CreateUi()
      {
        m_grid = new TreeGridView
        {
          AllowColumnReordering = false,
          AllowDrop = false,
          AllowEmptySelection = m_dropDown.LayerVaries,
          AllowMultipleSelection = false,
          Border = BorderType.Line,
          GridLines = GridLines.Horizontal,
          ShowHeader = false
        };

        // bind the data container (must be bound before the columns)
        m_grid.BindDataContext(c => c.DataStore, (LayerDialogViewModel m) => m.LayerCollection);

        // and bind the selected values while preserving multi-select capability
        m_grid.BindDataContext(c => c.SelectedRows, (LayerDialogViewModel m) => m.SelectedRows, Enumerable.Empty<int>());
        m_grid.BindDataContext(c => c.SelectedItems, (LayerDialogViewModel m) => m.SelectedItems);

        if (HostUtils.RunningOnWindows)
        {
          m_grid.Columns.Add(new GridColumn
          {
            DataCell = new Forms.LayerColorTextCell(),
            AutoSize = false,
            Editable = false,
            Expand = true,
            Resizable = true,
            Sortable = false
          });
        }
        else
        {
          m_grid.Columns.Add(new GridColumn
          {
            DataCell = new Forms.LayerColorTextCell(),
            AutoSize = true,
            Editable = false,
            Sortable = false
          });
        }

        // The current layer is drawn bold, and so is a collapsed parent of it, which marks where
        // the current layer is hidden. Fonts are smaller on macOS, and reference layers use the
        // disabled text color.
        m_grid.CellFormatting += (sender, args) =>
        {
          if (args.Item is DialogPanels.LayerItem layerItem)
          {
            if (HostUtils.RunningOnOSX)
            {
              if (layerItem.IsCurrentLayer)
              {
                args.Font = Resources.EtoFonts.SmallBoldFont;
              }
              else if (!layerItem.Expanded && layerItem.IsParentOfCurrentLayer)
              {
                args.Font = Resources.EtoFonts.SmallBoldFont;
              }
              else
              {
                args.Font = Resources.EtoFonts.SmallFont;
              }
            }
            else
            {
              if (layerItem.IsCurrentLayer)
              {
                args.Font = Resources.EtoFonts.NormalBoldFont;
              }
              else if (!layerItem.Expanded && layerItem.IsParentOfCurrentLayer)
              {
                args.Font = Resources.EtoFonts.NormalBoldFont;
              }
              else
              {
                args.Font = Resources.EtoFonts.NormalFont;
              }
            }
            args.ForegroundColor = TextColor(!layerItem.IsReferenceLayer);
          }
        };

        var mouseWasDown = false;

        m_grid.MouseDown += (sender, args) =>
        {
          mouseWasDown = true;
        };

        m_grid.MouseUp += (sender, args) =>
        {
          if (!mouseWasDown)
            return;
          mouseWasDown = false; // just an extra safeguard
        };

        // A selection change outside loading and keyboard navigation commits the row. The popup
        // closes even when the same layer is picked again; the setters run only when something
        // actually changes.
        m_grid.SelectedItemChanged += (sender, args) =>
        {
          if (!m_formLoading && !m_manualSelecting)
          {
            var item = m_grid.SelectedItem;
            if (item != null)
            {
              if (item is LayerTreeGridItem layerItem)
              {
                if (m_dropDown.LayerVaries || (m_dropDown.LayerIndex != layerItem.Index))
                {
                  m_dropDown.LayerVaries = false;
                  m_dropDown.LayerIndex = layerItem.Index;
                }
                m_dropDown.CloseForm(true);
              }
            }
          }
        };

        m_grid.KeyDown += (sender, args) =>
        {
          // enter
          if (args.IsKeyDown(Keys.Enter))
          {
            var item = m_grid.SelectedItem;
            if (item != null)
            {
              if (item is LayerTreeGridItem layerItem)
              {
                if (m_dropDown.LayerVaries || (m_dropDown.LayerIndex != layerItem.Index))
                {
                  m_dropDown.LayerVaries = false;
                  m_dropDown.LayerIndex = layerItem.Index;
                }
                m_dropDown.CloseForm(true);
                return;
              }
            }
          }

          // home or page down
          if (args.IsKeyDown(Keys.Home) || args.IsKeyDown(Keys.PageDown))
          {
            args.Handled = true;
            try
            {
              m_manualSelecting = true;
              m_grid.SelectRow(0);
              m_grid.ScrollToRow(0);
              m_manualSelecting = false;
            }
            catch
            { } // ignore
            return;
          }

          // end or page up
          if (args.IsKeyDown(Keys.End) || args.IsKeyDown(Keys.PageUp))
          {
            // LayerTreeGridItemCount is used as the row count, so the last row is count - 1; with
            // no rows nothing is selected.
            var lastIndex = m_viewModel.LayerCollection.LayerTreeGridItemCount();
            if (lastIndex > 0)
            {
              args.Handled = true;
              try
              {
                m_manualSelecting = true;
                m_grid.SelectRow(lastIndex - 1);
                m_grid.ScrollToRow(lastIndex - 1);
                m_manualSelecting = false;
              }
              catch
              { } // ignore
            }
            return;
          }

          // up arrow
          if (args.IsKeyDown(Keys.Up))
          {
            args.Handled = true;
            try
            {
              var selectedRow = m_grid.SelectedRow;
              // At row 0 the clamp gives 0 again, equal to the selection, so nothing changes.
              var row = RhinoMath.Clamp(selectedRow - 1, 0, selectedRow);
              if (row != selectedRow)
              {
                m_manualSelecting = true;
                m_grid.SelectRow(row);
                m_grid.ScrollToRow(row);
                m_manualSelecting = false;
              }
            }
            catch
            { } // ignore
            return;
          }

          // down arrow
          if (args.IsKeyDown(Keys.Down))
          {
            args.Handled = true;
            try
            {
              var lastIndex = m_viewModel.LayerCollection.LayerTreeGridItemCount();
              if (lastIndex > 0)
              {
                var maxIndex = lastIndex - 1;
                var selectedRow = m_grid.SelectedRow;
                // At the last row the clamp keeps the same row; with nothing selected (-1) it
                // moves to row 0.
                var row = RhinoMath.Clamp(selectedRow + 1, 0, maxIndex);
                if (row != selectedRow)
                {
                  m_manualSelecting = true;
                  m_grid.SelectRow(row);
                  m_grid.ScrollToRow(row);
                  m_manualSelecting = false;
                }
              }
            }
            catch
            { } // ignore
            return;
          }

          // alpha numeric keys
          var searchString = ToAlphaNumeric(args);
          if (!string.IsNullOrEmpty(searchString))
          {
            args.Handled = true;
            // if elapsed time between keypresses is greater than 1 second, 
            // start a new search else concatenate char to last search
            if ((Environment.TickCount & Int32.MaxValue) - m_tickCount > 1000)
            {
              m_currentSearch = searchString;
            }
            else if (!m_currentSearch.Equals(searchString, StringComparison.OrdinalIgnoreCase))
            {
              m_currentSearch = m_currentSearch + searchString;
            }

            var searchRow = (m_currentSearch.Equals(m_lastSearch, StringComparison.OrdinalIgnoreCase) ? m_grid.SelectedRow : -1);
            var row = m_viewModel.LayerCollection.SearchLayerTreeGridItemRow(m_currentSearch, searchRow);
            if (row >= 0)
            {
              try
              {
                m_manualSelecting = true;
                m_grid.SelectRow(row);
                m_grid.ScrollToRow(row);
                m_lastSearch = m_currentSearch;
                m_manualSelecting = false;
              }
              catch
              { } // ignore
            }

            // The time is recorded for every accepted key, even one that found no row.
            m_tickCount = Environment.TickCount & Int32.MaxValue;
          }
        };

        var layout = new TableLayout();
        layout.Rows.Add(new TableRow(new TableCell(m_grid, true)) { ScaleHeight = true });

        // The one-pixel padding over the edge-colored background draws a border around the grid.
        var panel = new Panel()
        {
          BackgroundColor = Rhino.UI.Internal.TabPanels.TabPanelColors.EdgeColor,
          Content = layout,
          Padding = new Padding(1)
        };

        Content = panel;
      }
    }
  }
}
