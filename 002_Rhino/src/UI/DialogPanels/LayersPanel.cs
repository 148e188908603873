/*
 * Builds a per-document layers panel: a row of tool buttons, a search box, a LayerTreeGridView and
 * a status label, stacked in one table layout. Layer data and commands come from a
 * LayersPanelViewModel held in the document's runtime data, and that view model is the DataContext
 * the buttons, search box and label bind to. The panel mostly forwards clicks, keys and grid
 * selection to it. The move, delete and change-layer handlers copy the grid's selection into the
 * view model, then queue the action with AsyncInvoke. When no view model can be found at
 * construction, the layout is built on the first PanelShown instead.
 */
using HostUtils = Rhino.Runtime.HostUtils;
using System;
using System.Runtime.InteropServices;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.Runtime;
using System.Collections.Concurrent;
using Rhino.UI.Runtime;

namespace Rhino.UI.DialogPanels
{
  [Guid("3610BF83-047D-4F7F-93FD-163EA305B493")]
  public class LayersPanel : Panel, IPanel, IHelp
  {
    /// <summary>
    /// Type.GUID returns the value of the Guid attribute on the class, so this id stays equal to
    /// that attribute string.
    /// </summary>
    public static Guid PanelId
    {
      get { return typeof(LayersPanel).GUID; }
    }

    public static void Register()
    {
      // Registers the class with a localized caption and tab icon as a PanelType.PerDoc panel, so
      // each document gets its own instance built through one of the constructors below.
      Core.Register(typeof(LayersPanel), Localization.LocalizeString("Layers", 841), Rhino.Resources.ResourceIds.Tabs_TabLayersSvg, PanelType.PerDoc);
    }

    /// <summary>
    /// Created in CreateTreeGridTableRow. The button, key and focus handlers all read it, so it is
    /// null until the layout has been built.
    /// </summary>
    private LayerTreeGridView m_grid;
    /// <summary>
    /// Stays null when no document is found. Every method that builds or drives controls checks it
    /// first.
    /// </summary>
    private LayersPanelViewModel ViewModel { get; set; }

    public LayersPanel(RhinoDoc doc)
    {
 
      // The view model is stored in the document's runtime data under its own type. The factory
      // builds one from the document's runtime serial number when needed, so a null document
      // leaves ViewModel null.
      ViewModel = doc?.RuntimeData.GetValue(typeof(LayersPanelViewModel),
        (rhinoDoc) => new LayersPanelViewModel(rhinoDoc.RuntimeSerialNumber));
      // Without a view model, no Content is set here. PanelShown builds the layout later if a
      // document becomes available.
      if (ViewModel == null)
        return;

      // DataContext must be set before the layout is built, because the bindings made in the
      // Create methods resolve against it.
      DataContext = ViewModel;
      Content = CreatePanelLayout();
    }

    public LayersPanel(uint documentSerialNumber)
    {
      // Same lookup as the document constructor, starting from a runtime serial number. An unknown
      // number yields a null document and so a null view model.
      var doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);

      ViewModel = doc?.RuntimeData.GetValue(typeof(LayersPanelViewModel),
        (rhinoDoc) => new LayersPanelViewModel(rhinoDoc.RuntimeSerialNumber));

      if (ViewModel == null)
        return;

      DataContext = ViewModel;
      Content = CreatePanelLayout();
    }

    /// <summary>
    /// The build order matters because CreateTreeGridTableRow assigns m_grid. The button handlers
    /// only read m_grid when clicked, which is after this method returns. Only the grid row has
    /// ScaleHeight, so it takes all extra height and the other rows keep their natural size.
    /// </summary>
    private TableLayout CreatePanelLayout()
    {
      m_buttons = CreateButtonPanel();
      var searchBox = CreateSearchBox();
      var table_row = CreateTreeGridTableRow();
      var statusBar = CreateStatusBar();

      var layout = new RhinoPanelTableLayout
      {
        Rows =
        {
          new TableRow(new TableCell(m_buttons, true)),
          new TableRow(new TableCell(searchBox, true)),
          new TableRow(new TableCell(table_row, true)) { ScaleHeight = true },          
          new TableRow(new TableCell(statusBar, true)),
        }
      };
      return layout;
    }

    /// <summary>
    /// Kept so OnSizeChanged can ask the button row to rearrange after a resize.
    /// </summary>
    ControlGridLayout m_buttons;
    /// <summary>
    /// Each button takes its image, and where present its disabled image and Enabled state, from
    /// view-model properties through DataContext bindings. The action buttons also hook
    /// OnMouseButtonDown, so a pending cell edit is committed on mouse-down before the MouseUp
    /// action reads the grid. Filter, Columns and Tools act on mouse-down alone and commit the edit
    /// themselves.
    /// </summary>
    private ControlGridLayout CreateButtonPanel()
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm == null)
        return null;

      var tabPanel = new TopRowButtonLayout
      {
        ItemPadding = new Padding(0),
      };

      var newLayerBtn = new ImageToolTipButton(
        Localization.LocalizeString("New Layer", 853),
        Localization.LocalizeString("New Layer with random color", 1090));

      newLayerBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.NewImage, DualBindingMode.TwoWay);
      newLayerBtn.MouseDown += OnMouseButtonDown;
      newLayerBtn.MouseUp += OnNewLayerMouseUp;
      newLayerBtn.UseOverlayIcon = true;

      tabPanel.Items.Add(newLayerBtn);

      var newSubLayerBtn = new ImageToolTipButton(
        Localization.LocalizeString("New Sublayer", 1091),
        Localization.LocalizeString("New Sublayer with random color", 1105));

      newSubLayerBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.NewSubLayerImage, DualBindingMode.TwoWay);
      newSubLayerBtn.BindDataContext(c => c.DisabledImage, (LayersPanelViewModel m) => m.NewSubLayerDisabledImage, DualBindingMode.TwoWay);
      // Enabled follows the view model's flag, so the sublayer button greys out and shows
      // NewSubLayerDisabledImage when the view model reports it cannot be used.
      newSubLayerBtn.BindDataContext(c => c.Enabled, (LayersPanelViewModel m) => m.NewSubLayerEnabled);
      newSubLayerBtn.MouseDown += OnMouseButtonDown;
      newSubLayerBtn.MouseUp += OnNewSubLayerMouseUp;

      tabPanel.Items.Add(newSubLayerBtn);

      // The delete, move, columns, tools and help tooltips come from view-model properties, not
      // from localized literals in this method.
      var deleteLayerBtn = new ImageToolTipButton(vm.DeleteTooltip);

      deleteLayerBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.DeleteImage, DualBindingMode.TwoWay);
      deleteLayerBtn.BindDataContext(c => c.DisabledImage, (LayersPanelViewModel m) => m.DeleteDisabledImage, DualBindingMode.TwoWay);
      deleteLayerBtn.BindDataContext(c => c.Enabled, (LayersPanelViewModel m) => m.DeleteEnabled);
      deleteLayerBtn.MouseDown += OnMouseButtonDown;
      deleteLayerBtn.MouseUp += OnLayerDeleteMouseUp;

      tabPanel.Items.Add(deleteLayerBtn);

      // This button is given an SVG resource id directly, and its Image is then also bound to
      // PurgeImage.
      var purgeLayersBtn = new ImageToolTipButton(Rhino.Resources.ResourceIds.UtilitiesPurgeUnusedBlockDefinitionsAndLayersSvg, null, vm.PurgeTooltip);

      purgeLayersBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.PurgeImage, DualBindingMode.TwoWay);
      purgeLayersBtn.MouseDown += OnMouseButtonDown;
      purgeLayersBtn.MouseUp += OnLayerPurgeMouseUp;

      tabPanel.Items.Add(purgeLayersBtn);

      var changeObjectLayerBtn = new ImageToolTipButton(
        Localization.LocalizeString("Change Object Layer", 1106),
        Localization.LocalizeString("Copy Objects to Layer", 1107));

      changeObjectLayerBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.ChangeObjectImage, DualBindingMode.TwoWay);
      changeObjectLayerBtn.BindDataContext(c => c.DisabledImage, (LayersPanelViewModel m) => m.ChangeObjectDisabledImage, DualBindingMode.TwoWay);
      changeObjectLayerBtn.BindDataContext(c => c.Enabled, (LayersPanelViewModel m) => m.ChangeObjectLayerEnabled);
      changeObjectLayerBtn.MouseDown += OnMouseButtonDown;
      changeObjectLayerBtn.MouseUp += OnChangeObjectLayerMouseUp;

      tabPanel.Items.Add(changeObjectLayerBtn);

      var moveLayerUpBtn = new ImageToolTipButton(vm.MoveUpTooltip);

      moveLayerUpBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.MoveUpImage, DualBindingMode.TwoWay);
      moveLayerUpBtn.BindDataContext(c => c.DisabledImage, (LayersPanelViewModel m) => m.MoveUpDisabledImage, DualBindingMode.TwoWay);
      moveLayerUpBtn.BindDataContext(c => c.Enabled, (LayersPanelViewModel m) => m.MoveUpEnabled);
      moveLayerUpBtn.MouseDown += OnMouseButtonDown;
      moveLayerUpBtn.MouseUp += OnLayerMoveUpMouseUp;
      tabPanel.Items.Add(moveLayerUpBtn);

      var moveLayerDownBtn = new ImageToolTipButton(vm.MoveDownTooltip);

      moveLayerDownBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.MoveDownImage, DualBindingMode.TwoWay);
      moveLayerDownBtn.BindDataContext(c => c.DisabledImage, (LayersPanelViewModel m) => m.MoveDownDisabledImage, DualBindingMode.TwoWay);
      moveLayerDownBtn.BindDataContext(c => c.Enabled, (LayersPanelViewModel m) => m.MoveDownEnabled);
      moveLayerDownBtn.MouseDown += OnMouseButtonDown;
      moveLayerDownBtn.MouseUp += OnLayerMoveDownMouseUp;
      tabPanel.Items.Add(moveLayerDownBtn);

      // Move Layer to Parent
      var moveLayerParentBtn = new ImageToolTipButton(vm.MoveParentTooltip);

      moveLayerParentBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.MoveParentImage, DualBindingMode.TwoWay);
      moveLayerParentBtn.BindDataContext(c => c.DisabledImage, (LayersPanelViewModel m) => m.MoveParentDisabledImage, DualBindingMode.TwoWay);
      moveLayerParentBtn.BindDataContext(c => c.Enabled, (LayersPanelViewModel m) => m.MoveParentEnabled);
      moveLayerParentBtn.MouseDown += OnMouseButtonDown;
      moveLayerParentBtn.MouseUp += OnLayerMoveParentMouseUp;
      tabPanel.Items.Add(moveLayerParentBtn);

      // Show Filters Menu
      var filterBtn = new ImageToolTipButton(
        Localization.LocalizeString("Filter", 1116));

      filterBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.FilterImage, DualBindingMode.TwoWay);
      // Unlike the action buttons, Filter, Columns and Tools have no MouseUp handler, so their
      // popups open as soon as the button is pressed.
      filterBtn.MouseDown += OnShowFiltersMenu;

      tabPanel.Items.Add(filterBtn);

      var columnsBtn = new ImageToolTipButton(vm.ColumnsToolip);
      columnsBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.ColumnsImage, DualBindingMode.TwoWay);
      columnsBtn.MouseDown += OnShowColumnsMenu;

      tabPanel.Items.Add(columnsBtn);

      var toolsBtn = new ImageToolTipButton(vm.ToolsTooltip);
      toolsBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.ToolsImage, DualBindingMode.TwoWay);
      toolsBtn.MouseDown += OnShowToolsMenu;

      tabPanel.Items.Add(toolsBtn);

      // Help
      var helpBtn = new ImageToolTipButton(Rhino.Resources.ResourceIds.Svg_namedItemHelpSvg, null, vm.HelpTooltip);

      helpBtn.BindDataContext(c => c.Image, (LayersPanelViewModel m) => m.HelpImage, DualBindingMode.TwoWay);
      helpBtn.MouseDown += OnMouseButtonDown;
      helpBtn.MouseUp += (s,e) =>
      {
        // This path differs in case from the one HelpUrl returns.
        RhinoHelp.Show("Commands/Layer.htm");
      };
      
      tabPanel.Items.Add(helpBtn);

      return tabPanel;
    }

    protected override void OnLostFocus(EventArgs args)
    {
      base.OnLostFocus(args);
    }

    /// <summary>
    /// Shared mouse-down handler. Committing here means a half-typed layer name is saved before the
    /// button's action changes or reads the grid.
    /// </summary>
    void OnMouseButtonDown(object sender, MouseEventArgs args)
    {
      if (m_grid.IsEditing)
      {
        m_grid.CommitEdit();
      }
    }

    void OnNewLayerMouseUp(object sender, MouseEventArgs args)
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm == null)
        return;

      // MouseButtons.Alternate is the secondary (usually right) button, and it is passed to the
      // view model as the is_menu flag.
      bool is_menu = args.Buttons == MouseButtons.Alternate;
      int index = -1;
      ITreeGridItem tgrid_item = m_grid.SelectedItem;

      // The new layer is placed relative to the selected layer when the selection is a LayerItem.
      // Otherwise null is passed and the view model chooses the position.
      if (tgrid_item != null && tgrid_item is LayerItem item)
        index = vm.CreateNewLayer(item.RhinoLayer, false, is_menu);
      else
        index = vm.CreateNewLayer(null, false, is_menu);

      // A negative index means no row was created. Otherwise the new row is put into edit on
      // column 0 so its name can be typed at once.
      if (index >= 0)
      {
        // Mac needs to set focus back to the grid temporarily for editing (looks like Eto issues.
        if (HostUtils.RunningOnOSX)
          m_grid.Focus();

        m_grid.BeginEdit(index, 0);
      }
    }

    void OnNewSubLayerMouseUp(object sender, MouseEventArgs args)
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm == null)
        return;

      bool is_menu = args.Buttons == MouseButtons.Alternate;
      ITreeGridItem tgrid_item = m_grid.SelectedItem;

      // With no LayerItem selected there is no parent for a sublayer, so the click does nothing.
      if (tgrid_item != null && tgrid_item is LayerItem item)
      {
        int index = vm.CreateNewLayer(item.RhinoLayer, true, is_menu);
        if (index >= 0)
        {
          // Unlike OnNewLayerMouseUp, this always focuses the grid before starting the edit, on
          // every platform.
          m_grid.Focus();
          m_grid.BeginEdit(index, 0);
        }
      }
    }
    void OnLayerMoveUpMouseUp(object sender, MouseEventArgs args)
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm != null)
      {
        // The selection is copied now, while the grid still shows it. The move itself is queued
        // with AsyncInvoke, so it runs after this mouse event has finished.
        vm.SetSelectedItem(m_grid.SelectedItem);
        vm.SetSelectedItems(m_grid.SelectedItems);

        Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.MoveLayerUpDown(true, false); });
      }
    }

    void OnLayerMoveDownMouseUp(object sender, MouseEventArgs args)
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm != null)
      {
        vm.SetSelectedItem(m_grid.SelectedItem);
        vm.SetSelectedItems(m_grid.SelectedItems);

        // Same flow as move up, with false selecting the downward direction.
        Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.MoveLayerUpDown(false, false); });
      }
    }

    void OnLayerMoveParentMouseUp(object sender, MouseEventArgs args)
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm != null)
      {
        vm.SetSelectedItem(m_grid.SelectedItem);
        vm.SetSelectedItems(m_grid.SelectedItems);

        // Moves the selection out to the parent level. The selection is copied first and the move
        // is queued, as in the other move handlers.
        Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.MoveLayerParent(false); });
      }
    }

    void OnLayerDeleteMouseUp(object sender, MouseEventArgs args)
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm != null)
      {
        vm.SetSelectedItem(m_grid.SelectedItem);
        vm.SetSelectedItems(m_grid.SelectedItems);

        // Deletion reads the selection just pushed to the view model. Because it is queued, any
        // delete prompt appears after the mouse-up has finished.
        Application.Instance.AsyncInvoke(() => { vm.DeleteLayer(); });
      }
    }

    void OnLayerPurgeMouseUp(object sender, MouseEventArgs args)
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm != null)
        vm.PurgeLayers();
    }

    void OnChangeObjectLayerMouseUp(object sender, MouseEventArgs args)
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm != null)
      {
        vm.SetSelectedItem(m_grid.SelectedItem);
        vm.SetSelectedItems(m_grid.SelectedItems);

        // A secondary-button release copies the objects to the layer instead of moving them. The
        // return keeps both actions from being queued.
        if (args.Buttons == MouseButtons.Alternate)
        {
          Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.CopyObjectsToLayer(); });
          return;
        }

        Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ChangeObjectLayer(); });
      }
    }

    void OnShowFiltersMenu(object sender, MouseEventArgs args)
    {
      if (m_grid.IsEditing)
        m_grid.CommitEdit();

      LayersPanelViewModel vm = ViewModel;
      if (vm == null)
        return;

      // The popup is anchored to the button that raised the event, so a sender of any other type
      // shows nothing.
      if (sender is not ImageButton btnSender) return;

      // (0, Height) in button coordinates is its bottom-left corner. For a button 24 high at
      // screen (100, 50), the popup opens at (100, 74), just below it.
      var pos = new PointF { X = 0, Y = btnSender.Height };
      var popupPos = btnSender.PointToScreen(pos);

      m_grid.ShowLayerFiltersPopUpForm(new Point(popupPos));
    }

    void OnShowColumnsMenu(object sender, MouseEventArgs args)
    {
      if (m_grid.IsEditing)
      {
        m_grid.CommitEdit();
      }

      LayersPanelViewModel vm = ViewModel;
      if (vm == null)
        return;

      if (sender is not ImageButton btnSender) return;

      var pos = new PointF { X = 0, Y = btnSender.Height };
      var popupPos = btnSender.PointToScreen(pos);

      // Same placement as the filters popup, here opening the column chooser.
      m_grid.ShowColumnHeaderPopUpForm(new Point(popupPos));
    }


    /// <summary>
    /// Builds a new context menu on every press. Each item's Enabled state is computed from the
    /// selection and document at that moment and does not change while the menu is open. Any
    /// exception while building or showing it is swallowed, so the press then shows nothing.
    /// </summary>
    void OnShowToolsMenu(object sender, MouseEventArgs args)
    {
      try
      {
        if (m_grid.IsEditing)
        {
          m_grid.CommitEdit();
        }

        LayersPanelViewModel vm = ViewModel;
        if (vm == null)
          return;

        if (sender is not ImageButton btnSender) return;

        // The selection is pushed before the info queries below, which report on what the view
        // model holds as selected.
        vm.SetSelectedItem(m_grid.SelectedItem);
        vm.SetSelectedItems(m_grid.SelectedItems);

        // Read once here and used only to enable the change and copy items.
        bool is_running = vm.IsCommandRunning;

        // get Object Info
        bool has_objects = vm.GetSelectedObjectInfo(out bool has_instance_def_sel, out bool has_in_instance_def_sel);

        // Get selected layers info
        int num_sel_layers = vm.GetSelectedLayerInfo(out int num_top_level_sel_layers, out int latest_sel_index, out int earliest_sel_index);

        // Check if document has sublayers
        bool doc_has_sublayers = vm.DocumentHasSubLayers;

        var layerStatesMenuItem = new ButtonMenuItem{ Text = Localization.LocalizeString("Layer States", 854) };
        layerStatesMenuItem.Enabled = true;
        layerStatesMenuItem.Click += (s, e) => { Eto.Forms.Application.Instance.AsyncInvoke(() => {vm.ShowLayerStatesPanel(); }); };

        // Select all menu button
        var selectAllMenuItem = new ButtonMenuItem{ Text = Localization.LocalizeString("Select All", 855)};
        selectAllMenuItem.Enabled = true;
        selectAllMenuItem.Click += (s, e) => { m_grid.SelectAll(); };

        // Sel objects on selected layer button
        var selObjectLayerMenuItem = new ButtonMenuItem{ Text = Localization.LocalizeString("Select Object Layers", 856)};
        // Enabled only when objects are selected, because the action selects the layers of those
        // objects.
        selObjectLayerMenuItem.Enabled = has_objects;
        selObjectLayerMenuItem.Click += (s, e) =>
          {
            // Layout is suspended while rows are cleared and reselected one by one, then resumed
            // once. A null or empty result leaves the grid with no selection.
            m_grid.SuspendLayout(); 
            m_grid.UnselectAll();
            var rows_of_layers_of_selected_objects = vm.SelectLayersOfSelectedObjects();
            if (rows_of_layers_of_selected_objects != null && rows_of_layers_of_selected_objects.Length > 0)
            {
              foreach (int row in rows_of_layers_of_selected_objects)
              {
                m_grid.SelectRow(row);
              }

              // Scrolls to the last returned row so at least one selected layer is visible.
              m_grid.ScrollToRow(rows_of_layers_of_selected_objects.Last<int>());
            }
            m_grid.ResumeLayout(); 

            // The grid's selection changed outside the view model, so it is pushed back
            // explicitly.
            vm.SetSelectedRows(m_grid.SelectedRows);
          };

        // Invert selection
        var invertSelectionMenuItem = new ButtonMenuItem{ Text = Localization.LocalizeString("Invert Selection", 857)};
        invertSelectionMenuItem.Enabled = true;
        invertSelectionMenuItem.Click += (s, e) =>
        {
          // The rows are copied before SelectAll, which changes SelectedRows. With rows 1 and 3
          // selected out of 0 to 4, SelectAll and then unselecting 1 and 3 leaves 0, 2 and 4.
          int[] rows = m_grid.SelectedRows.ToArray<int>();
          m_grid.SuspendLayout();
          m_grid.SelectAll();
          foreach (var row in rows)
          {
            m_grid.UnselectRow(row);
          }
          m_grid.ResumeLayout();

          vm.SetSelectedRows(m_grid.SelectedRows);
        };

        // Select objects button
        var selObjectMenuItem = new ButtonMenuItem{ Text = Localization.LocalizeString("Select Objects", 858)};
        selObjectMenuItem.Enabled = num_sel_layers > 0;
        selObjectMenuItem.Click += (s, e) => { Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.SelectLayerObjects(); }); };

        // Sel sublayer objects button
        var selSubLayerObjectMenuItem = new ButtonMenuItem{ Text = Localization.LocalizeString("Select Sublayer Objects", 859)};
        selSubLayerObjectMenuItem.Enabled = num_sel_layers > 0 && doc_has_sublayers;
        selSubLayerObjectMenuItem.Click += (s, e) => { Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.SelectSubLayerObjects(); }); };

        // Change object layer button
        var changeObjLayerMenuItem = new ButtonMenuItem{ Text = Localization.LocalizeString("Change Object Layer", 860)};
        // Needs exactly one selected layer, none of them top-level, some selected objects, no
        // instance definition in the object selection and no running command. Two selected layers
        // disable this item even when the copy item below is enabled.
        changeObjLayerMenuItem.Enabled = num_sel_layers == 1 && num_top_level_sel_layers == 0 && has_objects &&
                                         !has_instance_def_sel && !is_running;
        changeObjLayerMenuItem.Click += (s, e) => { Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ChangeObjectLayer(); }); };

        // Copy Objects to Layer button
        var copyObjLayerMenuItem = new ButtonMenuItem{Text = Localization.LocalizeString("Copy Objects to Layer", 861)};
        // Like change object layer, but any positive number of selected layers is allowed and
        // instance-definition objects are not excluded.
        copyObjLayerMenuItem.Enabled = num_sel_layers > 0 && num_top_level_sel_layers == 0 && has_objects && !is_running;
        copyObjLayerMenuItem.Click += (s, e) => { Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.CopyObjectsToLayer(); }); };

        // Expand all button
        var expandAllMenuItem = new ButtonMenuItem{ Text = Localization.LocalizeString("Expand All", 862)};
        // Expand and collapse are offered only when the document has at least one sublayer.
        expandAllMenuItem.Enabled = doc_has_sublayers;
        expandAllMenuItem.Click += (s, e) => { Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ExpandCollapseAllLayers(true); }); };

        // Collapse all button
        var collapseAllMenuItem = new ButtonMenuItem{ Text = Localization.LocalizeString("Collapse All", 863)};
        collapseAllMenuItem.Enabled = doc_has_sublayers;
        collapseAllMenuItem.Click += (s, e) => { Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ExpandCollapseAllLayers(false); }); };

        // Column Sort
        var columnSortMenuItem = new CheckMenuItem { Text = Localization.LocalizeString("Column Sort", 864), Checked = m_grid.ColumnSorting };
        columnSortMenuItem.Enabled = true;
        columnSortMenuItem.Click += (s, e) => { m_grid.ToggleAndSaveColumnSorting(); };

        var allLayersOnMenuItem = new ButtonMenuItem { Text = Localization.LocalizeString("All Layers On", 142) };
        allLayersOnMenuItem.Enabled = true;
        allLayersOnMenuItem.Click += (s, e) => { Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ShowAllLayers(); }); };

        ContextMenu contextMenu = new ContextMenu();
        contextMenu.Items.Add(layerStatesMenuItem);
        contextMenu.Items.Add(new SeparatorMenuItem());
        contextMenu.Items.Add(selectAllMenuItem);
        contextMenu.Items.Add(selObjectLayerMenuItem);
        contextMenu.Items.Add(invertSelectionMenuItem);
        contextMenu.Items.Add(new SeparatorMenuItem());
        contextMenu.Items.Add(selObjectMenuItem);
        contextMenu.Items.Add(selSubLayerObjectMenuItem);
        contextMenu.Items.Add(new SeparatorMenuItem());
        contextMenu.Items.Add(changeObjLayerMenuItem);
        contextMenu.Items.Add(copyObjLayerMenuItem);
        contextMenu.Items.Add(new SeparatorMenuItem());
        contextMenu.Items.Add(allLayersOnMenuItem);
        contextMenu.Items.Add(new SeparatorMenuItem());
        contextMenu.Items.Add(expandAllMenuItem);
        contextMenu.Items.Add(collapseAllMenuItem);
        contextMenu.Items.Add(new SeparatorMenuItem());
        contextMenu.Items.Add(columnSortMenuItem);

        var pos = new PointF { X = 0, Y = btnSender.Height };
        // Shown at the button's bottom-left corner, the same placement used for the filters and
        // columns popups.
        contextMenu.Show(btnSender, pos);
      }
      catch
      {
      }
    }

    private Control CreateSearchBox()
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm == null)
        return null;

      var box = new SearchBox
      {
        PlaceholderText = vm.SearchPlaceholder
      };

      // Text is bound by property name to the view model's FilterText. AfterDelay holds each
      // change for Settings.TextChangingEventsDelay, and true restarts the delay on every new
      // change, so filtering waits until typing pauses. A misspelled name would not be caught when
      // the code is compiled.
      box.BindDataContext(Binding.Property<string>("Text").AfterDelay(Settings.TextChangingEventsDelay, true), Binding.Property<string>("FilterText"), DualBindingMode.TwoWay);

      return box;
    }

    private Control CreateStatusBar()
    {
      LayersPanelViewModel vm = ViewModel;
      if (vm == null)
        return null;

      var label = new Label();
      // The label shows StatusBarMessage and updates whenever the view model raises a change for
      // it.
      label.TextBinding.BindDataContext((LayersPanelViewModel m) => m.StatusBarMessage);
      return label;
    }

    TableRow CreateTreeGridTableRow()
    {
      // The grid gets the view model directly, not only through DataContext. This assignment is
      // the only place m_grid is set.
      m_grid = new LayerTreeGridView(ViewModel);
      return new TableRow(m_grid) { ScaleHeight = true };
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // m_buttons is null until the layout is built. Setting ArrangeControls makes the button row
      // lay out its items again for the new width.
      if (m_buttons != null)
        m_buttons.ArrangeControls = true;
    }

    #region IHelp

    /// <summary>
    /// Gets the help url for the status bar.
    /// </summary>
    public string HelpUrl
    {
      get { return "commands/layer.htm"; }
    }

    #endregion

    #region IPanel

    /// <summary>
    /// Grid settings are saved only when the closing document is the one this panel's view model
    /// belongs to. Notices for other documents are ignored.
    /// </summary>
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
      if (ViewModel != null && ViewModel.DocumentSerialNumber == documentSerialNumber)
      {
        m_grid?.SaveSettings();
      }
    }

    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      Panels.GetPanels(PanelIds.Layers, doc);
    }

    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      // A panel built without a document gets its view model and its content when first shown.
      if (ViewModel == null)
      {
        var doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);

        ViewModel = doc?.RuntimeData.GetValue(typeof(LayersPanelViewModel),
          (rhinoDoc) => new LayersPanelViewModel(rhinoDoc.RuntimeSerialNumber));

        if (ViewModel == null)
          return;

        DataContext = ViewModel;
        Content = CreatePanelLayout();
      }
      
      // Reassigned on every show, including when the view model already existed, so bindings
      // resolve against this panel's view model again.
      DataContext = ViewModel;
    }

    /// <summary>
    /// The grid is unhooked and its DataStore cleared before base disposal, so the grid drops its
    /// hooks and rows while its owner is torn down.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (m_grid != null)
      {        
        m_grid.SetHooks(false);
        m_grid.DataStore = null;
      }
      
      base.Dispose(disposing);
    }

    #endregion

    protected override void OnMouseLeave(MouseEventArgs args)
    {
      base.OnMouseLeave(args);
      // if someone has called this.Focus() and this.HasFocus is true, we must reset the focus back to main window or
      // the wrong panel will be active
      if (HasFocus)
      {
        // While the grid is editing, showing a menu or running a dialog, focus is left on the
        // panel so that interaction is not interrupted.
        if (!m_grid.IsEditing && !m_grid.IsMenuing && !m_grid.IsDialoging)
          ViewModel?.SetFocusToRhinoMainWindow();
      }
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      try
      {
        // Only an idle grid that lacks focus is focused. Any exception here, such as one from a
        // grid not yet built, is ignored.
        if (!m_grid.HasFocus && !m_grid.IsEditing && !m_grid.IsMenuing && !m_grid.IsDialoging)
        {
          // Windows have problems editing grids without making the actual panel active
          // Mac needs treegrid focus
          if (HostUtils.RunningOnWindows)
            Focus();
          else
            m_grid.Focus();
        }
      }
      catch
      {
        /* do nothing */
      }
    }

    /// <summary>
    /// While a cell is being edited, key presses are left alone. Otherwise the D4 key creates a
    /// layer like the New Layer button, with is_menu false.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs args)
    {
      base.OnKeyDown(args);
      if (!m_grid.IsEditing)
      {
        if (args.IsKeyDown(Keys.D4))
        {
          // Marking the key handled stops it from being processed further once it has created a
          // layer.
          args.Handled = true;
          int i_index = -1;
          ITreeGridItem tgrid_item = m_grid.SelectedItem;

          if (tgrid_item != null && tgrid_item is LayerItem item)
            i_index = ViewModel.CreateNewLayer(item.RhinoLayer, false, false);
          else
            i_index = ViewModel.CreateNewLayer(null, false, false);

          // As with the button, a non-negative index puts the new row straight into name editing.
          // Here the grid is focused on every platform.
          if (i_index >= 0)
          {
            m_grid.Focus();

            m_grid.BeginEdit(i_index, 0);
          }
        }
      }
    }
  }
}
