/*
 * Builds a Windows Eto property page for selected clipping-plane objects that are section objects
 * or layouts. The page holds no state of its own: every control is bound to a
 * ClippingDrawingsObjectPropertiesViewModel built from the page host, and button clicks call the
 * view model's handler methods. NewHost registers the page with ShouldIncludePage as its
 * visibility test and a factory lambda that constructs the panel. UpdatePage then forwards each
 * selection change to the view model. The viewport tree draws each item with
 * ClippingDrawingsTableLayout, whose controls bind to the row's ClippingPlaneTreeGridItem.
 */
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.UI.Controls;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Panel that implements the object-properties page contract. Its DataContext is the view model,
  /// and the controls read and write only through bindings to that view model.
  /// </summary>
  class ClippingDrawingsObjectPropertiesPanel : Panel, IObjectPropertiesPage
  {
    /// <summary>
    /// Given to the angle spinner as its AlternateText. It is a literal string and is not passed
    /// through Localization like the other visible text.
    /// </summary>
    readonly string m_varies = "(varies)";
    /// <summary>
    /// The view model must be assigned before CreateUi runs. The tree grid's Bind call receives the
    /// ViewModel object itself at build time rather than resolving DataContext later.
    /// </summary>
    public ClippingDrawingsObjectPropertiesPanel(ObjectPropertiesPageHost host)
    {
      DataContext = new
        ClippingDrawingsObjectPropertiesViewModel(host);
      CreateUi();
    }

    /// <summary>
    /// Creates each control and binds it to a view model property. It then stacks an OptionsList of
    /// four sections above a viewport tree that takes the remaining height.
    /// </summary>
    void CreateUi()
    {
      Padding = new Padding(10);
      // One spacing value shared by every nested TableLayout, so rows line up across sections.
      var size = new Size(8, 8);

      var autoUpdateCheckbox = new CheckBox()
        .BindDataContext(c => c.Checked, (ClippingDrawingsObjectPropertiesViewModel m) => m.AutoUpdate);

      var inPlaceCheckbox = new CheckBox()
        .BindDataContext(c => c.Checked, (ClippingDrawingsObjectPropertiesViewModel m) => m.InPlace);

      // Angle spinner with plain numeric display instead of distance mode, a step of 1 and three
      // decimals. It and its "..." button are enabled together through AngleControlsEnabled.
      var angleNumeric = new NumericUpDownWithUnitParsing(true) { UseDistanceDisplayMode = false, Increment = 1, DecimalPlaces = 3, AlternateText = m_varies }
          .BindDataContext(c => c.Value, (ClippingDrawingsObjectPropertiesViewModel m) => m.Angle)
          .BindDataContext(c => c.Enabled, (ClippingDrawingsObjectPropertiesViewModel m) => m.AngleControlsEnabled);

      var angleButton = new Button() { Text = "...", Width = 18, ToolTip = Localization.LocalizeString("Set angle", 4364) }
        .BindDataContext(c => c.Enabled, (ClippingDrawingsObjectPropertiesViewModel m) => m.AngleControlsEnabled);

      // The handler calls into the view model, which is expected to do the picking and update the
      // bound Angle value.
      angleButton.Click += (_, _) => this.ViewModel.OnAngleClick();

      var angleTableLayout = new TableLayout() { Spacing = size };
      angleTableLayout.Rows.Add(
        new TableRow(
        new TableCell(angleNumeric, true),
        new TableCell(angleButton)));

      var labelDropDown = new DropDown()
        .BindDataContext(c => c.DataStore, (ClippingDrawingsObjectPropertiesViewModel m) => m.LabelOptions)
        .BindDataContext(c => c.SelectedIndex, (ClippingDrawingsObjectPropertiesViewModel m) => m.LabelOptionSelectedIndex);

      // Read-only label whose text comes from ReferencePointString. The point is changed only
      // through the button next to it.
      var referencePointLabel = new Label() { TextAlignment = TextAlignment.Center, BackgroundColor = ThemeSettings.Content.List.Enabled.Background }
        .BindDataContext(c => c.Text, (ClippingDrawingsObjectPropertiesViewModel m) => m.ReferencePointString);

      // Unlike the angle and target buttons, this button and the placement-point button have no
      // Enabled binding, so they stay clickable.
      var referencePointButton = new Button() { Text = "...", Width = 18 };

      referencePointButton.Click += (_, _) => this.ViewModel.OnReferencePointClick();

      var referencePointTableLayout = new TableLayout() { Spacing = size, Padding = new Padding(2, 0, 0, 0) };
      referencePointTableLayout.Rows.Add(
        new TableRow(
        new TableCell(referencePointLabel, true),
        new TableCell(referencePointButton)));

      var placementPointLabel = new Label() { TextAlignment = TextAlignment.Center, BackgroundColor = ThemeSettings.Content.List.Enabled.Background }
          .BindDataContext(c => c.Text, (ClippingDrawingsObjectPropertiesViewModel m) => m.PlacementPointString);

      var placementPointButton = new Button() { Text = "...", Width = 18 };

      placementPointButton.Click += (_, _) => this.ViewModel.OnPlacementPointClick();

      var placementPointTableLayout = new TableLayout() { Spacing = size, Padding = new Padding(2, 0, 0, 0) }; 
      placementPointTableLayout.Rows.Add(
        new TableRow(
        new TableCell(placementPointLabel, true),
        new TableCell(placementPointButton)));

      var propertiesDropDown = new DropDown()
        .BindDataContext(c => c.DataStore, (ClippingDrawingsObjectPropertiesViewModel m) => m.PropertiesOptions)
        .BindDataContext(c => c.SelectedIndex, (ClippingDrawingsObjectPropertiesViewModel m) => m.PropertiesOptionsSelectedIndex);

      // ThreeState lets the box show an indeterminate state as well as checked and unchecked.
      // Eto's Checked is a bool?, so CreateSectionHatch can carry null.
      var createHatchCheckbox = new CheckBox() { ThreeState = true}
          .BindDataContext(c => c.Checked, (ClippingDrawingsObjectPropertiesViewModel m) => m.CreateSectionHatch);

      var createSurfaceCheckbox = new CheckBox() { ThreeState = true}
          .BindDataContext(c => c.Checked, (ClippingDrawingsObjectPropertiesViewModel m) => m.CreateSectionSurface);

       var addBackgroundCheckbox = new CheckBox() { Text = Localization.LocalizeString("Add Background", 4340) }
          .BindDataContext(c => c.Checked, (ClippingDrawingsObjectPropertiesViewModel m) => m.AddBackground);

      // Tangents, Hidden, Silhouette and Projection all bind Enabled to BackgroundFeaturesEnabled,
      // so one view model property switches the whole background group on or off.
      var tangentsCheckbox = new CheckBox()
        .BindDataContext(c => c.Checked, (ClippingDrawingsObjectPropertiesViewModel m) => m.Tangents)
        .BindDataContext(c => c.Enabled, (ClippingDrawingsObjectPropertiesViewModel m) => m.BackgroundFeaturesEnabled);

      var hiddenCheckbox = new CheckBox()
        .BindDataContext(c => c.Checked, (ClippingDrawingsObjectPropertiesViewModel m) => m.Hidden)
        .BindDataContext(c => c.Enabled, (ClippingDrawingsObjectPropertiesViewModel m) => m.BackgroundFeaturesEnabled);

      var silhouetteCheckbox = new CheckBox()
        .BindDataContext(c => c.Checked, (ClippingDrawingsObjectPropertiesViewModel m) => m.Silhouette)
        .BindDataContext(c => c.Enabled, (ClippingDrawingsObjectPropertiesViewModel m) => m.BackgroundFeaturesEnabled);

      var projectionDropDown = new DropDown()
        .BindDataContext(c => c.DataStore, (ClippingDrawingsObjectPropertiesViewModel m) => m.ProjectionOptions)
        .BindDataContext(c => c.SelectedIndex, (ClippingDrawingsObjectPropertiesViewModel m) => m.ProjectionOptionsSelectedIndex)
        .BindDataContext(c => c.Enabled, (ClippingDrawingsObjectPropertiesViewModel m) => m.BackgroundFeaturesEnabled);

      // The target point label and its button both follow TargetPointEnabled, so the view model
      // can disable the pair separately from the rest of the background group.
      var targetPointLabel = new Label() { TextAlignment = TextAlignment.Center, BackgroundColor = ThemeSettings.Content.List.Enabled.Background }
          .BindDataContext(c => c.Text, (ClippingDrawingsObjectPropertiesViewModel m) => m.TargetPointString)
          .BindDataContext(c => c.Enabled, (ClippingDrawingsObjectPropertiesViewModel m) => m.TargetPointEnabled);

      var targetPointButton = new Button() { Text = "...", Width = 18 }
          .BindDataContext(c => c.Enabled, (ClippingDrawingsObjectPropertiesViewModel m) => m.TargetPointEnabled);

      targetPointButton.Click += (_, _) => this.ViewModel.OnTargetPointClick();

      var targetPointTableLayout = new TableLayout() { Spacing = size };
      targetPointTableLayout.Rows.Add(
        new TableRow(
        new TableCell(targetPointLabel, true),
        new TableCell(targetPointButton)));

      var isolateToViewportCheckbox = new CheckBox();

      var allViewportsButton = new Button() { Text = Localization.LocalizeString("All", 4360) };
      allViewportsButton.Click += (_, _) => this.ViewModel.OnAllViewportsClick();

      var noneViewportsButton = new Button() { Text = Localization.LocalizeString("None", 4361)};
      noneViewportsButton.Click += (_, _) => this.ViewModel.OnNoneViewportsClick();

      // The third, empty cell is set to expand and takes the spare width, which keeps the All and
      // None buttons packed at the left.
      var viewportsButtonsTableLayout = new TableLayout() { Spacing = size };
      viewportsButtonsTableLayout.Rows.Add(
        new TableRow(
        new TableCell(allViewportsButton),
        new TableCell(noneViewportsButton),
        new TableCell(null, true))
      );

      // OneWay binding: the grid follows TreeGridItemCollection when the view model replaces it
      // but never writes back. Per-item edits go through the cell's own bindings.
      var viewportsTreeGridView = new TreeGridView
      {
        ShowHeader = false,
        Border = BorderType.Line,
        GridLines = GridLines.None,
        AllowMultipleSelection = false,
      }.Bind(c => c.DataStore, this.ViewModel, m => m.TreeGridItemCollection, DualBindingMode.OneWay);

      // A single expanding column whose cells are ClippingDrawingsTableLayout instances. Editable
      // is set so the checkbox inside each cell can be toggled.
      viewportsTreeGridView.Columns.Add(new GridColumn
      {
        DataCell = CustomCell.Create<ClippingDrawingsTableLayout>(),
        Editable = true,
        Expand = true
      });

      var viewportstreeTableLayout = new TableLayout() { Spacing = size, Padding = new Padding(8, 0, 0, 0)};
      viewportstreeTableLayout.Rows.Add(new TableRow(
        new TableCell(viewportsButtonsTableLayout)));
      // ScaleHeight gives this row all the extra vertical space, so the tree grows with the panel
      // while the button row keeps its natural height.
      viewportstreeTableLayout.Rows.Add(new TableRow(
        new TableCell(viewportsTreeGridView))
      { ScaleHeight = true });

      var Layout = new TableLayout { Spacing = size };

      // Background sub-options are indented with leading spaces, which places them visually under
      // the unlabeled Add Background checkbox.
      var drawingsOptionsTableLayout = new OptionsList(true)
        .AddSection(Localization.LocalizeString("Drawing", 4341), ObjectPropertiesPage.ElementType.General)
          .AddSectionItem(Localization.LocalizeString("Auto-Update", 4342), autoUpdateCheckbox)
          .AddSectionItem(Localization.LocalizeString("In-Place", 4343), inPlaceCheckbox)
          .AddSectionItem(Localization.LocalizeString("Angle", 4344), angleTableLayout)
          .AddSectionItem(Localization.LocalizeString("Label", 4345), labelDropDown)
          .AddSectionItem(Localization.LocalizeString("Reference point", 4346), referencePointTableLayout)
          .AddSectionItem(Localization.LocalizeString("Placement point", 4347), placementPointTableLayout)
          .AddSectionItem(Localization.LocalizeString("Properties", 4348), propertiesDropDown)
        .AddSection(Localization.LocalizeString("Output", 4349), ObjectPropertiesPage.ElementType.General)
          .AddSectionItem(Localization.LocalizeString("Create section hatch", 4350), createHatchCheckbox)
          .AddSectionItem(Localization.LocalizeString("Create section surface", 4351), createSurfaceCheckbox)
        .AddSection(Localization.LocalizeString("Background", 4352), ObjectPropertiesPage.ElementType.General)
          .AddSectionItem(addBackgroundCheckbox)
          .AddSectionItem("       " + Localization.LocalizeString("Tangents", 4353), tangentsCheckbox)
          .AddSectionItem("       " + Localization.LocalizeString("Hidden", 4354), hiddenCheckbox)
          .AddSectionItem("       " + Localization.LocalizeString("Silhouette", 4355), silhouetteCheckbox)
          .AddSectionItem("       " + Localization.LocalizeString("Projection", 4356), projectionDropDown)
          .AddSectionItem("       " + Localization.LocalizeString("Target point", 4357), targetPointTableLayout)
        .AddSection(Localization.LocalizeString("Viewports", 4358), ObjectPropertiesPage.ElementType.General)
          .AddSectionItem(Localization.LocalizeString("Isolate to viewport", 4359), isolateToViewportCheckbox);

      // The options list sits at its natural height on top. The tree row below is the one that
      // scales.
      Layout.Rows.Add(new TableRow(
        new TableCell(drawingsOptionsTableLayout)));
      Layout.Rows.Add(new TableRow(
        new TableCell(viewportstreeTableLayout))
      { ScaleHeight = true });
      Content = Layout;
    }

    /// <summary>
    /// The page has no script behaviour and always reports Success.
    /// </summary>
    public Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      return Result.Success;
    }

    /// <summary>
    /// Selections without a clipping plane are ignored. The null-conditional call covers a
    /// DataContext that is not this view model type.
    /// </summary>
    public void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      if (!e.IncludesObjectsType(ObjectType.ClippingPlane))
        return;

      this.ViewModel?.OnUpdate(e);
    }

    /// <summary>
    /// Shows the page only if the selection contains a clipping plane and at least one object is a
    /// section object or a layout. For example, if the first object is neither and the second is a
    /// layout, the loop stops at the second and returns true. An empty Objects list returns false.
    /// </summary>
    static bool ShouldIncludePage(IObjectPropertiesPage sender, ObjectPropertiesPageEventArgs e)
    {
      if (!e.IncludesObjectsType(ObjectType.ClippingPlane))
        return false;

      var hasSectionObject = false;

      foreach (var rhinoObject in e.Objects)
      {
        // Both checks use the object's runtime serial number. The first match ends the search,
        // since one hit is enough.
        if (SectionToolsCall.IsSectionObject(rhinoObject.RuntimeSerialNumber))
        {
          hasSectionObject = true;
          break;
        }

        if(SectionToolsCall.IsLayout(rhinoObject.RuntimeSerialNumber))
        {
          hasSectionObject = true;
          break;
        }
      }

      return hasSectionObject;
    }

    /// <summary>
    /// Creates the host that registers this page: the localized title, a fixed unlocalized name,
    /// the icon, the page type, the inclusion test, and a factory that builds a new panel for the
    /// host.
    /// </summary>
    public static ObjectPropertiesPageHost NewHost()
    {
      return new ObjectPropertiesPageHost(
        Localization.LocalizeString("Clipping Drawing Properties", 4362),
        "Clipping Drawing Properties",
        Resources.ResourceIds.Svg_Clipping2dDrawingSvg,
        PropertyPageType.Section,
        -1,
        ShouldIncludePage, host =>
        {
          return new ClippingDrawingsObjectPropertiesPanel(host);
        });
    }

    /// <summary>
    /// The as-cast yields null when DataContext holds anything other than the view model, which is
    /// why UpdatePage uses a null-conditional call.
    /// </summary>
    ClippingDrawingsObjectPropertiesViewModel ViewModel => DataContext as ClippingDrawingsObjectPropertiesViewModel;
  }

  /// <summary>
  /// Content of one viewport tree cell. Its DataContext is the row's ClippingPlaneTreeGridItem, so
  /// every binding here reads that item.
  /// </summary>
  class ClippingDrawingsTableLayout : TableLayout
  {
    public ClippingDrawingsTableLayout()
    {
      Spacing = new Size(4, 8);

      // The selection checkbox is hidden on parent rows, so only child rows can be ticked.
      var isSelectedCheckBox = new CheckBox()
          .BindDataContext(c => c.Checked, (ClippingPlaneTreeGridItem m) => m.IsSelected)
          .BindDataContext(c => c.Visible, (ClippingPlaneTreeGridItem m) => !m.IsParent);

      var viewportImageView = new ImageView()
          .BindDataContext(c => c.Image, (ClippingPlaneTreeGridItem m) => m.Image);

      var viewNameLabel = new Label { TextAlignment = TextAlignment.Left, Wrap = WrapMode.None}
          .BindDataContext(c => c.Text, (ClippingPlaneTreeGridItem m) => m.ViewName);

      // The active marker shows only when DetailIsActive is true.
      var activeImageView = new ImageView()
          .BindDataContext(c => c.Image, (ClippingPlaneTreeGridItem m) => m.ActiveImage)
          .BindDataContext(c => c.Visible, (ClippingPlaneTreeGridItem m) => m.DetailIsActive);

      // One row holding checkbox, icon and name. Only the name cell expands, so long names take
      // the spare width without wrapping.
      Rows.Add(new TableRow(
          new TableCell(isSelectedCheckBox),
          new TableCell(viewportImageView),
          new TableCell(viewNameLabel, true)));
    }
  }
}
