/*
 * Builds a dockable panel that lists a document's page layouts in a tree grid, with a toolbar, a
 * search box and a status line, and shows details of the selection in a collapsible lower area
 * under a vertical splitter. The view model lives in the document's runtime data, created there on
 * first request. If the document can't be resolved at construction, the panel stays empty until
 * PanelShown builds it. HookUp subscribes to the view model's events, and each of them re-runs
 * UpdateLowerBody; unload and dispose remove those subscriptions and turn off the highlight
 * conduit. UpdateLowerBody picks a layout, detail or detail-properties panel for the selection,
 * and ApplyLowerBodyPosition sizes the splitter's fixed lower pane, keeping the height the user
 * dragged it to.
 */
using HostUtils = Rhino.Runtime.HostUtils;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Rhino.Display;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Runtime;
using Eto.Forms;
using Eto.Drawing;
using Eto;
using Rhino.Resources;
using System.Collections.Generic;
using Rhino.UI.ObjectProperties;
using Rhino.DocObjects;

#pragma warning disable 0168 // ignore unused variable warnings

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// PanelId returns this class's GUID, which comes from this attribute, so changing it changes the
  /// panel's id.
  /// </summary>
  [Guid("562BDA2A-184F-4B22-9607-79D992F28557")]
  public class LayoutsPanel : Panel, IPanel, IHelp
  {
    public string HelpUrl { get { return "commands/layouts.htm"; } }

    public static System.Guid PanelId
    {
      get { return typeof(LayoutsPanel).GUID; }
    }

    /// <summary>
    /// Stays null when the document serial number doesn't resolve to a document, which is why every
    /// handler checks it first.
    /// </summary>
    LayoutsPanelViewModel ViewModel { get; set; }

    /// <summary>
    /// Created in CreateBodySplitter; it is null until the panel layout has been built.
    /// </summary>
    LayoutTreeGridView Grid { get; set; }

    // minimum grid height, minimum and default lower body heights
    const int m_grid_minimum_height = 100;
    /// <summary>
    /// Smallest height for an open lower body; drags below it snap back to this value.
    /// </summary>
    const int m_lower_body_minimum_height = 80;
    /// <summary>
    /// Used when the lower body's content reports no usable preferred height (below the minimum, or
    /// measuring throws).
    /// </summary>
    const int m_lower_body_default_height = 280;

    Splitter m_splitter;
    Scrollable m_lower_body;
    /// <summary>
    /// The three lower-body panels are created on first use and reused for later selections.
    /// </summary>
    LayoutViewPanel m_layout_view_panel;
    DetailPropertiesPanel m_detail_panel;
    DetailViewPanel m_detail_view_panel;

    /// <summary>
    /// True while the lower body shows a panel; false collapses the lower pane to zero height.
    /// </summary>
    bool m_lower_body_open;
    /// <summary>
    /// Set while this code changes RelativePosition itself, so OnSplitterPositionChanged ignores
    /// those changes instead of recording them as user drags.
    /// </summary>
    bool m_setting_position;
    /// <summary>
    /// Ensures the first non-zero splitter size applies the position once, even when the body is
    /// open.
    /// </summary>
    bool m_initial_apply_done;
    /// <summary>
    /// Pixel height the user last dragged the open body to; -1 means none yet, so the preferred
    /// content height is used.
    /// </summary>
    int m_open_lower_body_height = -1;

    public LayoutsPanel(uint documentSerialNumber)
    {
      var rhinoDoc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      // GetValue keys the view model by its type and calls the factory only when the document has
      // none yet.
      ViewModel = rhinoDoc?.RuntimeData.GetValue(typeof(LayoutsPanelViewModel), rhinoDoc => new LayoutsPanelViewModel(rhinoDoc.RuntimeSerialNumber)) as LayoutsPanelViewModel;
      if (ViewModel == null)
        return;

      DataContext = ViewModel;
      Content = CreatePanelLayout();
    }

    /// <summary>
    /// Four rows; only the splitter row scales, so extra height goes to the grid and lower body.
    /// </summary>
    TableLayout CreatePanelLayout()
    {
      var buttonPanel = CreateButtonPanel();
      var search = CreateSearchBox();
      var splitter = CreateBodySplitter();
      var statusBar = CreateStatusBar();

      var layout = new RhinoPanelTableLayout();

      layout.Rows.Add(new TableRow(new TableCell(buttonPanel, true)));
      layout.Rows.Add(new TableRow(new TableCell(search, true)));
      layout.Rows.Add(new TableRow(new TableCell(splitter, true)) { ScaleHeight = true });
      layout.Rows.Add(new TableRow(new TableCell(statusBar, true)));

      return layout;
    }

    /// <summary>
    /// Every button commits a pending grid edit on mouse down and runs its action on mouse up.
    /// Enabled states are bound through the DataContext, so they follow view model properties such
    /// as OneItemSelected and MoveUpEnabled.
    /// </summary>
    Panel CreateButtonPanel()
    {
      var viewModel = ViewModel;
      if (viewModel == null)
        return null;

      var layout = new TopRowButtonLayout
      {
        ItemPadding = new Padding(0),
        CenterAlign = false
      };

      var newButton = new ImageToolTipButton(ResourceIds.Svg_Layouts16x16Svg, null, LayoutsPanelViewModel.NewTooltip, null)
      {
        UseOverlayIcon = true
      };
      newButton.MouseDown += OnButtonMouseDown;
      newButton.MouseUp += OnNewLayoutButtonMouseUp;
      layout.Items.Add(newButton);

      var copyButton = new ImageToolTipButton(ResourceIds.Svg_CopyLayout16x16Svg, ResourceIds.Svg_CopyLayout16x16GraySvg, LayoutsPanelViewModel.CopyTooltip);
      copyButton.BindDataContext(c => c.Enabled, (LayoutsPanelViewModel m) => m.OneItemSelected);
      copyButton.MouseDown += OnButtonMouseDown;
      copyButton.MouseUp += OnCopyLayoutButtonMouseUp;
      layout.Items.Add(copyButton);

      var newDetailButton = new ImageToolTipButton(ResourceIds.Svg_AddDetailView16x16Svg, ResourceIds.Svg_AddDetailView16x16GraySvg, LayoutsPanelViewModel.NewDetailTooltip, null);
      newDetailButton.BindDataContext(c => c.Enabled, (LayoutsPanelViewModel m) => m.PageViewIsActiveView);
      newDetailButton.MouseDown += OnButtonMouseDown;
      newDetailButton.MouseUp += OnNewDetailButtonMouseUp;
      layout.Items.Add(newDetailButton);

      var newGroupButton = new ImageToolTipButton(ResourceIds.Svg_LayoutGroups16x16Svg, null, LayoutsPanelViewModel.NewLayoutGroupTooltip)
      {
        UseOverlayIcon = true
      };
      newGroupButton.MouseDown += OnButtonMouseDown;
      newGroupButton.MouseUp += OnNewGroupButtonMouseUp;
      layout.Items.Add(newGroupButton);

      var deleteButton = new ImageToolTipButton(ResourceIds.Svg_namedItemDeleteHotSvg, ResourceIds.Svg_namedItemDeleteGraySvg, LayoutsPanelViewModel.DeleteTooltip);
      deleteButton.BindDataContext(c => c.Enabled, (LayoutsPanelViewModel m) => m.DeletedEnabled);
      deleteButton.MouseDown += OnButtonMouseDown;
      deleteButton.MouseUp += OnDeleteButtonMouseUp;
      layout.Items.Add(deleteButton);

      var moveUpButton = new ImageToolTipButton(ResourceIds.Svg_namedItemUpHotSvg, ResourceIds.Svg_namedItemUpGraySvg, LayoutsPanelViewModel.MoveUpTooltip);
      moveUpButton.BindDataContext(c => c.Enabled, (LayoutsPanelViewModel m) => m.MoveUpEnabled);
      moveUpButton.MouseDown += OnButtonMouseDown;
      moveUpButton.MouseUp += OnMoveUpButtonMouseUp;
      layout.Items.Add(moveUpButton);

      var moveDownButton = new ImageToolTipButton(ResourceIds.Svg_namedItemDownHotSvg, ResourceIds.Svg_namedItemDownGraySvg, LayoutsPanelViewModel.MoveDownTooltip);
      moveDownButton.BindDataContext(c => c.Enabled, (LayoutsPanelViewModel m) => m.MoveDownEnabled);
      moveDownButton.MouseDown += OnButtonMouseDown;
      moveDownButton.MouseUp += OnMoveDownButtonMouseUp;
      layout.Items.Add(moveDownButton);

      var propertiesButton = new ImageToolTipButton(ResourceIds.Svg_LayoutProperties16x16Svg, ResourceIds.Svg_LayoutProperties16x16GraySvg, LayoutsPanelViewModel.PropertiesTooltip);
      propertiesButton.BindDataContext(c => c.Enabled, (LayoutsPanelViewModel m) => m.OnePageItemSelected);
      propertiesButton.MouseDown += OnButtonMouseDown;
      propertiesButton.MouseUp += OnPropertiesButtonMouseUp;
      layout.Items.Add(propertiesButton);

      var printButton = new ImageToolTipButton(ResourceIds.Svg_Print16x16Svg, null, LayoutsPanelViewModel.PrintTooltip);
      printButton.MouseDown += OnButtonMouseDown;
      printButton.MouseUp += OnPrintButtonMouseUp;
      layout.Items.Add(printButton);

      // The second tooltip advertises export because a right click on this button runs the export
      // command (see OnImportLayoutsButtonMouseUp).
      var importButton = new ImageToolTipButton(ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, null, LayoutsPanelViewModel.ImportTooltip, LayoutsPanelViewModel.ExportTooltip);
      importButton.MouseDown += OnButtonMouseDown;
      importButton.MouseUp += OnImportLayoutsButtonMouseUp;
      layout.Items.Add(importButton);

      var helpButton = new ImageToolTipButton(ResourceIds.Svg_namedItemHelpSvg, null, LayoutsPanelViewModel.HelpTooltip, null);
      helpButton.MouseDown += OnButtonMouseDown;
      helpButton.MouseUp += OnHelpButtonMouseUp;
      layout.Items.Add(helpButton);

      return layout;
    }

    SearchBox CreateSearchBox()
    {
      var viewModel = ViewModel;
      if (viewModel == null)
        return null;

      var search = new SearchBox { PlaceholderText = LayoutsPanelViewModel.SearchPlaceholder };
      // Text reaches FilterText only after the typing delay from Settings, which keeps filtering
      // from running on every keystroke; two-way so view model changes show in the box.
      search.BindDataContext(Binding.Property((SearchBox s) => s.Text).AfterDelay(Settings.TextChangingEventsDelay, true),
        Binding.Property((LayoutsPanelViewModel m) => m.FilterText), DualBindingMode.TwoWay);

      return search;
    }

    Label CreateStatusBar()
    {
      var viewModel = ViewModel;
      if (viewModel == null)
        return null;

      var label = new Label();
      label.TextBinding.BindDataContext((LayoutsPanelViewModel m) => m.StatusBarMessage, DualBindingMode.TwoWay);

      return label;
    }

    /// <summary>
    /// MouseDown fires before MouseUp, so a cell edit in progress is committed before the button's
    /// action reads the view model.
    /// </summary>
    void OnButtonMouseDown(object sender, MouseEventArgs args)
    {
      // Commit the text edits.
      if (Grid != null && Grid.IsEditing)
      {
        Grid.CommitEdit();
      }
    }

    void OnNewLayoutButtonMouseUp(object sender, MouseEventArgs args)
    {
      ViewModel?.CreateNewPageView();
    }

    void OnCopyLayoutButtonMouseUp(object sender, MouseEventArgs args)
    {
      var viewModel = ViewModel;
      if(viewModel != null)
      {
        // the grid only creates 1 row, so this looks a little silly.
        var newRow = viewModel.CopyPageLayout();
        if (newRow >= 0)
        {
          Grid.Focus();
          // Selects the copy and opens column 0 for editing so the user can rename it immediately.
          Grid.SelectedRows = new int[] { newRow };
          Grid.BeginEdit(newRow, 0);
        }
      }
    }

    void OnNewDetailButtonMouseUp(object sender, MouseEventArgs args)
    {
      ViewModel?.CreateNewDetail();
    }

    void OnNewGroupButtonMouseUp(object sender, MouseEventArgs args)
    {
      var viewModel = ViewModel;
      if(viewModel != null)
      {
        // A selected group becomes the parent of the new group; any other selection, or none,
        // creates a top-level group. A non-negative row opens the new group's name for editing.
        int row = -1;
        var selectedItem = Grid.SelectedItem;
        if (selectedItem != null)
        {
          if (selectedItem is GroupItem group)
            row = viewModel.CreateNewPageViewGroup(group.PageGroup);
          else
            row = viewModel.CreateNewPageViewGroup(null);
        }
        else //an empty grid
        {
          row = viewModel.CreateNewPageViewGroup(null);
        }

        if (row >= 0)
        {
          Grid.Focus();
          Grid.BeginEdit(row, 0);
        }
      }
    }

    void OnDeleteButtonMouseUp(object sender, MouseEventArgs args)
    {
      ViewModel?.DeleteLayoutItems();
    }

    void OnMoveUpButtonMouseUp(object sender, MouseEventArgs args)
    {
      ViewModel?.MoveLayoutItemsUpDown(true, false);
    }

    void OnMoveDownButtonMouseUp(object sender, MouseEventArgs args)
    {
      ViewModel?.MoveLayoutItemsUpDown(false, false);
    }

    void OnPropertiesButtonMouseUp(object sender, MouseEventArgs args)
    {
      ViewModel?.ChangePageViewProperties();
    }

    void OnPrintButtonMouseUp(object sender, MouseEventArgs args)
    {
      ViewModel?.PrintPageViews();
    }

    /// <summary>
    /// Primary click imports layouts and alternate click runs the _ExportLayout command; other
    /// buttons do nothing.
    /// </summary>
    void OnImportLayoutsButtonMouseUp(object sender, MouseEventArgs args)
    {
      if (args.Buttons == MouseButtons.Primary)
      {
        ViewModel?.ImportPageViews();
      }
      else if (args.Buttons == MouseButtons.Alternate)
      {
        RhinoApp.RunScript("_ExportLayout", false);
      }
    }

    void OnHelpButtonMouseUp(object sender, MouseEventArgs args)
    {
      ViewModel?.Help();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      HookUp();
    }

    /// <summary>
    /// Sets the grid hooks and the view model's handlers, then lays out the lower body: on load, and
    /// when PanelShown creates the view model of a panel that is already loaded.
    /// </summary>
    void HookUp()
    {
      if (Grid != null)
      {
        Grid.SetHooks(true);
      }
      var viewModel = ViewModel;
      if (viewModel != null)
      {
        // Removing before adding keeps a handler from being attached twice when HookUp runs from
        // both OnLoad and PanelShown.
        viewModel.PropertyChanged -= OnViewModelPropertyChanged;
        viewModel.PropertyChanged += OnViewModelPropertyChanged;
        viewModel.ReloadDataRequired -= OnViewModelReloadData;
        viewModel.ReloadDataRequired += OnViewModelReloadData;
        viewModel.ReloadItemRequired -= OnViewModelReloadItem;
        viewModel.ReloadItemRequired += OnViewModelReloadItem;
      }

      // Applies the position after layout is resolved
      // Will hide the body if there is nothing to display.
      UpdateLowerBody();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      if (Grid != null)
      {
        // On macOS the grid settings are also saved on unload, in addition to PanelClosing and
        // PanelHidden.
        if (HostUtils.RunningOnOSX)
        {
          Grid.SaveSettings();
        }
        Grid.SetHooks(false);
      }

      var viewModel = ViewModel;
      if (viewModel != null)
      {
        viewModel.PropertyChanged -= OnViewModelPropertyChanged;
        viewModel.ReloadDataRequired -= OnViewModelReloadData;
        viewModel.ReloadItemRequired -= OnViewModelReloadItem;
        // Turns off highlighting of the selection in views once the panel is gone.
        viewModel.HightlightConduit.Enabled = false;
      }
    }

    /// <summary>
    /// Closing and hiding both persist the grid settings so they survive the panel being shown
    /// again.
    /// </summary>
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
      if (Grid != null)
      {
        Grid.SaveSettings();
      }
    }

    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      if (Grid != null)
      {
        Grid.SaveSettings();
      }
    }

    /// <summary>
    /// Retries building the panel when construction found no document. HookUp runs here only if the
    /// panel is already loaded; otherwise OnLoad will run it.
    /// </summary>
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      if (ViewModel == null)
      {
        var rhinoDoc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
        ViewModel = rhinoDoc?.RuntimeData.GetValue(typeof(LayoutsPanelViewModel), rhinoDoc => new LayoutsPanelViewModel(rhinoDoc.RuntimeSerialNumber)) as LayoutsPanelViewModel;
        if (ViewModel == null)
          return;

        DataContext = ViewModel;
        Content = CreatePanelLayout();
        if (Loaded)
          HookUp();
      }

      // The DataContext is reassigned on every show, including when the view model already
      // existed.
      DataContext = ViewModel;
    }

    /// <summary>
    /// Releases the same hooks and subscriptions as OnUnLoad; the grid's data store is cleared even
    /// on the finalizer path.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (Grid != null)
        {
          Grid.SetHooks(false);
        }
        var viewModel = ViewModel;
        if (viewModel != null)
        {
          viewModel.PropertyChanged -= OnViewModelPropertyChanged;
          viewModel.ReloadDataRequired -= OnViewModelReloadData;
          viewModel.ReloadItemRequired -= OnViewModelReloadItem;
          viewModel.HightlightConduit.Enabled = false;
        }
      }
      if (Grid != null)
        Grid.DataStore = null;

      base.Dispose(disposing);
    }

    // Grid on top, details of the selected layout or detail views on bottom
    Splitter CreateBodySplitter()
    {
      // The grid is bound to the view model and fills the upper pane.
      Grid = new(ViewModel);

      m_lower_body = new Scrollable
      {
        Border = BorderType.None
      };

      // With Panel2 fixed, RelativePosition is the lower pane's height in pixels, so 0 collapses
      // it and resizing the panel changes only the grid's height. Panel2MinimumSize 0 is what
      // allows the full collapse.
      m_splitter = new Splitter
      {
        Orientation = Orientation.Vertical,
        FixedPanel = SplitterFixedPanel.Panel2,
        Panel1 = Grid,
        Panel2 = m_lower_body,
        Panel1MinimumSize = m_grid_minimum_height,
        Panel2MinimumSize = 0,
      };

      m_splitter.SizeChanged += OnSplitterSizeChanged;
      m_splitter.PositionChanged += OnSplitterPositionChanged;

      return m_splitter;
    }

    /// <summary>
    /// An open body gets the saved drag height, or the content's preferred height, clamped between
    /// the minimum and the space left above the grid's minimum. With a total of 500 and a preferred
    /// 150, max_body is 400 and the target is 150; with a total of 150, max_body is 50, raised to
    /// 80, so the target becomes 80.
    /// </summary>
    void ApplyLowerBodyPosition()
    {
      if (m_splitter == null)
        return;

      int total_height = m_splitter.Height;
      // Before the layout is resolved the height is 0; OnSplitterSizeChanged calls again once it
      // is known.
      if (total_height <= 0)
        return;

      double target;
      if (m_lower_body_open)
      {
        target = m_open_lower_body_height > 0 ? m_open_lower_body_height : PreferredLowerBodyHeight();

        double max_body = total_height - m_grid_minimum_height;
        // When the splitter is too short for both minimums, the body minimum wins over the grid
        // minimum.
        if (max_body < m_lower_body_minimum_height)
          max_body = m_lower_body_minimum_height;

        if (target < m_lower_body_minimum_height)
          target = m_lower_body_minimum_height;
        if (target > max_body)
          target = max_body;
      }
      else
      {
        target = 0;
      }

      m_setting_position = true;
      try
      {
        m_splitter.RelativePosition = target;
      }
      finally
      {
        m_setting_position = false;
      }
    }

    /// <summary>
    /// Measures the content's preferred height plus 4 pixels. For example, content of 60 gives 64,
    /// which is below 80, so 280 is returned instead of the minimum.
    /// </summary>
    int PreferredLowerBodyHeight()
    {
      var child = m_lower_body?.Content;
      if (child != null)
      {
        try
        {
          int preferred = (int)child.GetPreferredSize().Height + 4;
          if (preferred >= m_lower_body_minimum_height)
            return preferred;
        }
        catch
        {
          // fall through to default
        }
      }
      return m_lower_body_default_height;
    }

    /// <summary>
    /// After the first apply, resizes only reapply while collapsed, so an open body keeps its pixel
    /// height and the grid absorbs the change.
    /// </summary>
    void OnSplitterSizeChanged(object sender, EventArgs e)
    {
      if (m_splitter == null || m_splitter.Height <= 0)
        return;

      if (!m_initial_apply_done)
      {
        m_initial_apply_done = true;
        ApplyLowerBodyPosition();
        return;
      }

      // Reapply so the body stays collapsed
      // (panel 2 collapsed = RelativePosition 0).
      if (!m_lower_body_open)
      {
        ApplyLowerBodyPosition();
      }
    }

    /// <summary>
    /// Records user drags of an open body. A drag to 50 is pushed back to 80, and 80 is stored as
    /// the open height.
    /// </summary>
    void OnSplitterPositionChanged(object sender, EventArgs e)
    {
      if (m_setting_position || m_splitter == null)
        return;
      if (!m_lower_body_open)
        return;

      // The cast truncates fractional positions before comparing to the minimum.
      int position = (int)m_splitter.RelativePosition;
      if (position < m_lower_body_minimum_height)
      {
        m_setting_position = true;
        try
        {
          m_splitter.RelativePosition = m_lower_body_minimum_height;
        }
        finally
        {
          m_setting_position = false;
        }
        m_open_lower_body_height = m_lower_body_minimum_height;
        return;
      }

      m_open_lower_body_height = position;
    }

    /// <summary>
    /// Checks the selection in order: one page with a live view shows the layout panel; one active
    /// detail shows the detail view panel; otherwise an all-detail selection shows the properties
    /// panel. A mixed or empty selection, or one whose view or objects can't be found, collapses
    /// the body.
    /// </summary>
    void UpdateLowerBody()
    {
      var viewModel = ViewModel;
      if (viewModel == null || m_lower_body == null)
        return;

      // A null SelectedItems is treated as an empty selection.
      var selectedItems = viewModel.SelectedItems?.ToList() ?? new List<object>();
      uint docSerial = viewModel.DocumentSerialNumber;

      // Layout view
      if (selectedItems.Count == 1 && selectedItems[0] is PageItem page)
      {
        var pageView = RhinoView.FromRuntimeSerialNumber(page.PageViewSerialNumber) as RhinoPageView;
        if (pageView != null)
        {
          if (m_layout_view_panel == null)
            m_layout_view_panel = new LayoutViewPanel();

          m_layout_view_panel.UpdateSelection(docSerial, pageView);
          ShowLowerBodyPanel(m_layout_view_panel);
          return;
        }
      }

      // Detail view
      if (selectedItems.Count == 1 && selectedItems[0] is DetailItem detail && detail.IsActive)
      {
        var detailObject = detail.DetailObject;
        if (detailObject != null)
        {
          if (m_detail_view_panel == null)
            m_detail_view_panel = new DetailViewPanel();

          m_detail_view_panel.UpdateSelection(docSerial, detailObject);
          ShowLowerBodyPanel(m_detail_view_panel);
          return;
        }
      }

      // Object properties
      if (selectedItems.Count > 0 && selectedItems.All(x => x is DetailItem))
      {
        var detailObjects = selectedItems
          .OfType<DetailItem>()
          .Select(x => x.DetailObject)
          .Where(x => x != null)
          .Cast<RhinoObject>()
          .ToArray();

        if (detailObjects.Length > 0)
        {
          if (m_detail_panel == null)
            m_detail_panel = new DetailPropertiesPanel();

          m_detail_panel.UpdateSelectedObjects(docSerial, detailObjects);
          ShowLowerBodyPanel(m_detail_panel);
          return;
        }
      }

      // Nothing to show: the content is cleared and the lower pane collapses to 0.
      m_lower_body.Content = null;
      m_lower_body_open = false;
      ApplyLowerBodyPosition();
    }

    /// <summary>
    /// The content is set before ApplyLowerBodyPosition so that PreferredLowerBodyHeight measures
    /// the new panel when no drag height is saved.
    /// </summary>
    void ShowLowerBodyPanel(Control panel)
    {
      m_lower_body.Content = panel;
      m_lower_body_open = true;
      ApplyLowerBodyPosition();
    }

    void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only selection changes affect the lower body; other property changes are ignored here.
      if (e.PropertyName != "SelectedItems")
        return;

      UpdateLowerBody();
    }

    /// <summary>
    /// Reloads can change or remove the selected items, so the lower body is rebuilt; the event
    /// arguments aren't used.
    /// </summary>
    void OnViewModelReloadData(LayoutsPanelViewModel.ReloadDataEventArgs args)
    {
      UpdateLowerBody();
    }

    void OnViewModelReloadItem(LayoutsPanelViewModel.ReloadItemEventArgs args)
    {
      UpdateLowerBody();
    }
  }
}
