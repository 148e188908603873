/*
 * Builds the object properties page for clipping planes: an Eto panel whose controls bind through
 * DataContext to a ClippingPlaneObjectPropertiesViewModel created in the private constructor.
 * NewHost registers the page with its host, passing ShouldIncludePage as the filter and a lambda
 * that constructs the panel. The host then calls UpdatePage, which forwards to the view model only
 * when the selection contains clip planes, and RunScript runs the command-line form of the same
 * settings. CreateUi sends control events to view model methods and stacks a property grid, a tree
 * of clipped views, and Reset and Match buttons.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ViewModels;
using Rhino.UI.Controls;
using Rhino.Display;

using Button = Eto.Forms.Button;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// The constructor is private, so the factory lambda passed in NewHost is the only way an
  /// instance is created.
  /// </summary>
  class ClippingPlaneObjectPropertiesPanel : Panel, IObjectPropertiesPage
  {
    /// <summary>
    /// Runs the dash-prefixed command with echo on and reports Success without inspecting what the
    /// command did.
    /// </summary>
    public Commands.Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      Rhino.RhinoApp.RunScript("-_ClippingPlaneProperties", echo: true);
      return Commands.Result.Success;
    }

    public void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      // Updates for selections without clipping planes are dropped here; the null-conditional
      // skips the call if DataContext holds no view model.
      if (!e.IncludesObjectsType(Rhino.DocObjects.ObjectType.ClipPlane))
        return;
      ViewModel?.OnUpdate(e);
    }

    private static bool ShouldIncludePage(IObjectPropertiesPage sender, ObjectPropertiesPageEventArgs e)
    {
      // The panel's own view model holds the picking state; before the panel exists nothing is
      // being picked.
      var vm = (sender as ClippingPlaneObjectPropertiesPanel)?.ViewModel;
      // The OR keeps the page included while picking is active, even when the current selection
      // holds no clipping plane.
      return (vm?.IsObjectPickingActive ?? false) || e.IncludesObjectsType(Rhino.DocObjects.ObjectType.ClipPlane);
    }

    public static ObjectPropertiesPageHost NewHost()
    {
      // The localized title, the plain title, an empty string, the page type, 502, the filter and
      // the panel factory are passed in the host's constructor order.
      return new ObjectPropertiesPageHost(
        Localization.LocalizeString("Clipping Plane Properties", 459),
        "Clipping Plane Properties",
        string.Empty,
        PropertyPageType.ClippingPlane,
        502,
        ShouldIncludePage,
        host => new ClippingPlaneObjectPropertiesPanel(host));
    }

    /// <summary>
    /// Yields null whenever DataContext holds some other type; handlers that use ?. tolerate that,
    /// others dereference it directly.
    /// </summary>
    private ClippingPlaneObjectPropertiesViewModel ViewModel => DataContext as ClippingPlaneObjectPropertiesViewModel;

    private ClippingPlaneObjectPropertiesPanel(ObjectPropertiesPageHost host)
    {
      // DataContext must be set before CreateUi, because the tree grid binding there reads
      // ViewModel directly rather than going through DataContext.
      DataContext = new ClippingPlaneObjectPropertiesViewModel(host);
      CreateUi();
    }

    private void CreateUi()
    {
      Padding = new Padding(10);

      var flip_button = new Eto.Forms.Button { Text = Localization.LocalizeString("Flip Direction", 462) };
      // Most controls bind Enabled to PanelEnabled; the object and layer buttons use
      // SelectObjectsEnabled instead, and depth_control uses DepthControlEnabled.
      flip_button.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);
      flip_button.Click += (_, _) => ViewModel?.FlipDirectionClick();

      var txt_name = new Eto.Forms.TextBox { ShowBorder = true };
      // The binding is kept in a variable so the focus handlers below can switch its mode.
      var txt_binding = BindableExtensions.BindDataContext(txt_name, c => c.Text, (ClippingPlaneObjectPropertiesViewModel m) => m.NameAttribute);
      txt_name.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);
      // Only Backspace and Enter get special handling; every other key, Delete included, falls
      // through to default text editing.
      txt_name.KeyDown += (sender, args) =>
      {
        if (args.Key == Eto.Forms.Keys.Delete)
          return;
        if (args.Key != Eto.Forms.Keys.Backspace && args.Key != Eto.Forms.Keys.Enter)
          return;

        if (args.Key == Eto.Forms.Keys.Backspace)
        {
          // Check if the first character is one of the following; () [] {}.
          if (txt_name.Text != null)
          {
            char[] bracketChars = new char[6] { '(', ')', '[', ']', '{', '}' };
            // For example, Backspace on "(Left)" clears the whole field and sets Handled so the
            // default one-character deletion does not also run; an empty string fails the Length
            // check and skips this branch.
            if (txt_name.Text.Length > 0 && System.Array.IndexOf(bracketChars, txt_name.Text[0]) >= 0)
            {
              txt_name.Text = string.Empty;
              txt_name.Focus();
              args.Handled = true;
              return;
            }
          }

          // Without a leading bracket the current text is written to the view model, and Handled
          // stays false so normal Backspace editing still proceeds.
          ViewModel.NameAttribute = txt_name.Text;
          return;
        }

        // Enter moves focus to the main window, taking it away from the text box; the LostFocus
        // handler then commits the name.
        RhinoApp.SetFocusToMainWindow();
      };
      // While the box has focus the binding is Manual, so view model changes cannot overwrite text
      // the user is still typing.
      txt_name.GotFocus += (sender, args) => txt_binding.Mode = Eto.Forms.DualBindingMode.Manual;
      // On leaving, the typed name is committed first, then TwoWay mode is restored and the
      // binding is refreshed so the box shows the view model's resulting value.
      txt_name.LostFocus += (sender, args) => { 
        ViewModel.NameAttribute = txt_name.Text;
        txt_binding.Mode = Eto.Forms.DualBindingMode.TwoWay;
        txt_binding.Update(BindingUpdateMode.Destination);
      };

      var dd_label_style = new DropDown();
      dd_label_style.BindDataContext(c => c.DataStore, (ClippingPlaneObjectPropertiesViewModel m) => m.NameLabelStyleList);
      dd_label_style.BindDataContext(c => c.SelectedIndex, (ClippingPlaneObjectPropertiesViewModel m) => m.NameLabelStyleSelectedIndex);
      dd_label_style.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);

      var dd_annotation_style = new DropDown();
      dd_annotation_style.BindDataContext(c => c.DataStore, (ClippingPlaneObjectPropertiesViewModel m) => m.DimStyleNameList);
      dd_annotation_style.BindDataContext(c => c.SelectedIndex, (ClippingPlaneObjectPropertiesViewModel m) => m.DimStyleSelectedIndex);
      dd_annotation_style.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);

      var cb_depth = new CheckBox();
      cb_depth.BindDataContext(c => c.Checked, (ClippingPlaneObjectPropertiesViewModel m) => m.DepthEnabled);
      cb_depth.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);

      // Depth accepts 0 up to double.MaxValue with at most five decimals, commits only when
      // editing finishes, and shows the "(varies)" text when DepthVaries is true.
      var depth_control = new NumericUpDownWithUnitParsing(true)
      {
        UseDistanceDisplayMode = false,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging,
        HideAlternateTextWhenValueChanges = true,
        Increment = 0.1,
        MinValue = 0.0,
        MaxValue = double.MaxValue,
        MaximumDecimalPlaces = 5,
        AlternateText = Localization.LocalizeString("(varies)", 2903)
      };
      depth_control.BindDataContext(c => c.Value, (ClippingPlaneObjectPropertiesViewModel m) => m.Depth);
      depth_control.BindDataContext(c => c.IsAlternateTextVisible, (ClippingPlaneObjectPropertiesViewModel m) => m.DepthVaries);
      depth_control.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.DepthControlEnabled);
      // The step size follows DepthIncrement, which the Backspace handler below recomputes from
      // the current Depth via SetIncrement.
      depth_control.BindDataContext(c => c.Increment, (ClippingPlaneObjectPropertiesViewModel m) => m.DepthIncrement);
      depth_control.AlternateTextColor = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.TextDisabled).ToEto();
      depth_control.KeyUp += (sender, args) =>
      {
        if (args.Key == Keys.Backspace)
        {
          // This doesn't work as intended totally... but neither did it in the MFC UI
          // kept it in to be a 100%-port of the MFC UI
          ViewModel.DepthIncrement = ViewModel.SetIncrement(ViewModel.Depth);
        }
      };


      var sectionDropDown = new DropDown();
      sectionDropDown.BindDataContext(c => c.DataStore, (ClippingPlaneObjectPropertiesViewModel m) => m.SectionSourceItems);
      sectionDropDown.BindDataContext(c => c.SelectedIndex, (ClippingPlaneObjectPropertiesViewModel m) => m.SectionSourceSelectedIndex);
      sectionDropDown.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);
      // AsyncInvoke queues ClosedSectionDropDown on the UI thread, so it runs after the close
      // event has finished rather than inside it.
      sectionDropDown.DropDownClosed += (_, _) => Application.Instance.AsyncInvoke(() => ViewModel?.ClosedSectionDropDown());

      // Clipping Participation
      var dd = new DropDown();
      dd.BindDataContext(c => c.DataStore, (ClippingPlaneObjectPropertiesViewModel m) => m.ClipParticipationList);
      dd.BindDataContext(c => c.SelectedIndex, (ClippingPlaneObjectPropertiesViewModel m) => m.ClippingParticipationSelectedIndex);
      dd.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);

      // Top Row Of clip planes objects
      var clipPlaneObjectsButton = new Button();
      clipPlaneObjectsButton.BindDataContext(c => c.Text, (ClippingPlaneObjectPropertiesViewModel m) => m.ObjectsButtonText);
      clipPlaneObjectsButton.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.SelectObjectsEnabled);
      // Add and delete for objects and for layers call separate view model methods; all four
      // buttons share SelectObjectsEnabled.
      clipPlaneObjectsButton.Click += (_, _) => ViewModel.AddObjects();

      var clipPlaneObjectsDelButton = new ImageButton();
      clipPlaneObjectsDelButton.BindDataContext(c => c.Image, (ClippingPlaneObjectPropertiesViewModel m) => m.DeleteObjectsButton);
      clipPlaneObjectsDelButton.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.SelectObjectsEnabled);
      clipPlaneObjectsDelButton.Click += (_, _) => ViewModel.DeleteClippedObjectList();
      // Only the text button's cell scales horizontally, so the image button beside it keeps its
      // natural width.
      var objectsTableLayout = new TableLayout
      {
        Rows =
        {
          new TableRow(
            new TableCell(clipPlaneObjectsButton, true),
            new TableCell(clipPlaneObjectsDelButton)
            )
        }
      };

      // Top Row Of clip plane layers
      var clipPlaneLayersButton = new Button();
      clipPlaneLayersButton.BindDataContext(c => c.Text, (ClippingPlaneObjectPropertiesViewModel m) => m.LayersButtonText);
      clipPlaneLayersButton.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.SelectObjectsEnabled);
      clipPlaneLayersButton.Click += (_, _) => ViewModel.AddLayers();

      var clipPlaneLayersDelButton = new ImageButton();
      clipPlaneLayersDelButton.BindDataContext(c => c.Image, (ClippingPlaneObjectPropertiesViewModel m) => m.DeleteLayersButton);
      clipPlaneLayersDelButton.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.SelectObjectsEnabled);
      clipPlaneLayersDelButton.Click += (_, _) => ViewModel.DeleteClippedLayersList();
      var layerTableLayout = new TableLayout
      {
        Rows =
        {
          new TableRow(
            new TableCell(clipPlaneLayersButton, true),
            new TableCell(clipPlaneLayersDelButton)
            )
        }
      };

      var tree_grid_view = new Eto.Forms.TreeGridView()
      {
        ShowHeader = false,
        Border = BorderType.Line,
        GridLines = GridLines.None,
        AllowMultipleSelection = false,
      };
      // Unlike the other controls, the tree binds to the ViewModel instance present at this point,
      // not through DataContext, so replacing DataContext later does not rebind it.
      tree_grid_view.Bind(c => c.DataStore, ViewModel, m => m.TreeGridItemCollection);
      tree_grid_view.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);
      // The single editable column draws each row with a ClippingPlaneGridTable custom cell.
      tree_grid_view.Columns.Add(new GridColumn
      {
        DataCell = Eto.Forms.CustomCell.Create<ClippingPlaneGridTable>(),
        Editable = true,
        Expand = true,
      });

      // Double-clicking activates the view the item refers to; the three flags are tested
      // independently, so an item with several flags triggers each activation in order.
      tree_grid_view.CellDoubleClick += (_, args) =>
      {
        try
        {
          if (ViewModel == null)
            return;

          // A click on empty space yields no cell item and is ignored.
          var pagePreviewItem = tree_grid_view.GetCellAt(args.Location)?.Item as ClippingPlaneTreeGridItem;
          if (pagePreviewItem == null)
            return;

          // If a top level item is clicked then we need to set the modelspace or the pagespace to active first.
          if (pagePreviewItem.IsModelSpaceView)
          {
            ViewModel.SetActiveModelView(pagePreviewItem.ViewId);
          }
          if (pagePreviewItem.IsLayoutView)
          {
            ViewModel.SetActivePageView(pagePreviewItem.LayoutSerialNumber);
          }

          if (pagePreviewItem.IsDetail)
          {
            ViewModel.SetActiveDetailView(pagePreviewItem);
          }

        }
        catch { }
      };

      // Hovering drives detail highlighting and redraws the views on every mouse move over a row.
      tree_grid_view.MouseMove += (_, args) =>
      {
        try
        {
          var pagePreviewItem = tree_grid_view.GetCellAt(args.Location)?.Item as ClippingPlaneTreeGridItem;
          if (pagePreviewItem == null)
            return;

          if (ViewModel?.Document == null)
            return;

          // Hovering a non-detail row clears the highlight on every detail of every page view.
          if (!pagePreviewItem.IsDetail)
          {
            // We need to mark all detail views as not highlighted first.
            foreach (var view in ViewModel.Document.Views.GetPageViews())
            {
              foreach (var detail in view.GetDetailViews())
              {
                detail.Highlight(false);
              }
            }
            ViewModel.Document.Views.Redraw();
          }
          else
          {
            // A detail row highlights only the matching detail inside its parent page and
            // unhighlights its siblings; if the parent is not found as a page view, nothing
            // changes.
            var parentView = ViewModel.Document.Views.Find(pagePreviewItem.ParentViewId) as Rhino.Display.RhinoPageView;
            if (parentView == null)
              return;

            foreach (var detail in parentView.GetDetailViews())
            {
              var highlighted = detail.Id == pagePreviewItem.ViewId;
              detail.Highlight(highlighted);
            }

            ViewModel.Document.Views.Redraw();
          }
        }
        catch { }
      };

      // On macOS the tree gets a fixed height of 100.
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
        tree_grid_view.Height = 100;

      // The reset button
      var reset_btn = new Eto.Forms.Button { Text = Localization.LocalizeString("Reset Views", 460) };
      reset_btn.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);
      reset_btn.Click += (_, _) => ViewModel.ResetViews();

      // The match button
      var match_btn = new Eto.Forms.Button { Text = Localization.LocalizeString("Match", 2913) };
      match_btn.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);
      match_btn.Click += (_, _) => ViewModel.Match();

      // A single non-collapsible property panel with grid lines holds the name, label, style,
      // depth and clipping participation rows.
      var panel = new PropertyPanelControl(false)
      {
        Collapsible = false,
        ShowGridLines = true,
      };
      panel.BindDataContext(c => c.Enabled, (ClippingPlaneObjectPropertiesViewModel m) => m.PanelEnabled);

      panel.AddHeaderRow(Localization.LocalizeString("Clipping Plane", 3027));
      panel.AddRow(Localization.LocalizeString("Name", 3028), txt_name, 1);
      panel.AddRow(Localization.LocalizeString("Label", 2188), dd_label_style, 1);
      panel.AddRow(Localization.LocalizeString("Annotation Style", 3246), dd_annotation_style, 1);
      panel.AddRow(Localization.LocalizeString("Custom Depth", 3029), cb_depth, 1);

      // The depth row has no fixed caption; its label text, and the depth control's tooltip,
      // follow DepthLabel from the view model.
      panel.AddRow(string.Empty, depth_control, 1)
        .BindDataContext(c => c.Text, (ClippingPlaneObjectPropertiesViewModel m) => m.DepthLabel);
      depth_control.BindDataContext(c => c.ToolTip, (ClippingPlaneObjectPropertiesViewModel m) => m.DepthLabel);

      panel.AddRow(Localization.LocalizeString("Section Style", 3009), sectionDropDown, 1);
      // Full rows span both columns, for controls that have no caption of their own.
      panel.AddFullRow(flip_button, 1, 0);

      panel.AddHeaderRow(Localization.LocalizeString("Objects Clipped", 3081));
      panel.AddFullRow(dd, 1, 0);
      panel.AddFullRow(objectsTableLayout, 1, 0);
      panel.AddFullRow(layerTableLayout, 1, 0);

      panel.AddHeaderRow(Localization.LocalizeString("Views Clipped", 3010));

      // Only the tree row has ScaleHeight, so it takes any extra vertical space while the panel
      // and buttons keep their natural heights.
      var layout = new TableLayout()
      {
        Spacing = new Size(10, 10),
        Rows =
        {
          new TableRow(new TableCell(panel, false)),
          new TableRow(new TableCell(tree_grid_view, false)){ScaleHeight = true},
          new TableRow(new TableCell(reset_btn, false)),
          new TableRow(new TableCell(match_btn, false)),
        }
      };

      Content = layout;
    }
  }
}
