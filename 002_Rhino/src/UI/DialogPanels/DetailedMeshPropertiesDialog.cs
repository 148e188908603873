/*
 * Builds a resizable command dialog that edits a document's detailed polygon-mesh settings. The
 * dialog's constructor sizes its existing buttons, then sets its content to a nested panel. That
 * panel creates a MeshPropertiesViewModel for the document and adds two buttons to the dialog's
 * button row. It then builds a table of numeric fields, check boxes and a SubD slider, and finally
 * sets its DataContext so the bindings attach. The NURBS fields and check boxes use Eto
 * data-context bindings, while the slider is wired by hand to SubDDivisionLevel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Eto.Forms;
using Rhino.Geometry;
using Rhino.Runtime;
using Drawing = Eto.Drawing;

namespace Rhino.UI.DialogPanels
{
  public class DetailedMeshPropertiesDialog : Forms.CommandDialog
  {
    public DetailedMeshPropertiesDialog(RhinoDoc doc)
    {
      Title = Localization.LocalizeString("Polygon Mesh Detailed Settings", 704);
      Resizable = true;

      // Content is not assigned yet, so this loop only reaches buttons the base dialog already
      // holds; the buttons the panel adds later keep their own width.
      foreach (var button in Children.OfType<Button>())
        button.Width = 60;

      // The dialog's Children are passed so the panel can find the button row and append to it.
      Content = new MeshPropertiesPanelDetailed(doc, Children);
    }

    /// <summary>
    /// Builds a single-row table of three 24x24 image buttons (new, delete and update preset),
    /// spaced 8 pixels apart; only the new-preset button uses an overlay icon.
    /// </summary>
    TableLayout CreatePresetToolbarUi()
    {
      var NewPlotButton = new UI.Controls.ImageButton
      {
        // Tooltips require localization labels.
        ToolTip = Localization.LocalizeString("New preset", 3098),
        Image = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(Rhino.Resources.ResourceIds.NewPng, new Drawing.Size(24, 24)),
        UseOverlayIcon = true
      };

      var DeletePlotButton = new UI.Controls.ImageButton
      {
        // Tooltips require localization labels.
        ToolTip = Localization.LocalizeString("Delete preset", 3099),
        Image = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemDeleteHotSvg, new Drawing.Size(24, 24)),
      };

      var RefreshButton = new UI.Controls.ImageButton
      {
        ToolTip = Localization.LocalizeString("Update preset", 3100),
        Image = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(Rhino.Resources.ResourceIds.RefreshSvg, new Drawing.Size(24, 24))
      };

      TableLayout tableLayout = new TableLayout
      {
        Spacing = new Drawing.Size(8, 8),
        Padding = new Drawing.Padding(0, 0)
      };

      tableLayout.Rows.Add(new TableRow(
        new TableCell(NewPlotButton),
        new TableCell(DeletePlotButton),
        new TableCell(RefreshButton))
      );

      return tableLayout;
    }

    [Guid("148CC0F7-69BD-437B-BCCE-149DF71AD05F")]
    public class MeshPropertiesPanelDetailed : Panel
    {
      /// <summary>
      /// DataContext is set to this value once, in the constructor, so assigning a different view
      /// model afterwards does not rebind the controls.
      /// </summary>
      public MeshPropertiesViewModel ViewModel { get; set; }

      public MeshPropertiesPanelDetailed(RhinoDoc doc, IEnumerable<Control> dialogControls)
      {
        // The view model must exist before the UI is built, because the slider's initial value is
        // read from ViewModel.MeshingParameters. DataContext is assigned last, after every binding
        // has been declared.
        ViewModel = new MeshPropertiesViewModel(doc);
        CreateDetailedMeshButtonRow(dialogControls);
        Content = CreateDetailedMeshPropertiesUi();
        DataContext = ViewModel;
      }

      TableLayout CreateDetailedMeshPropertiesUi()
      {
        // Combines the OnEnterOrLoseFocus and WhenDoneChanging update modes; every numeric field
        // below shares this mode.
        var mode = Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus | Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging;
        // Density ranges from 0 to 1 with one decimal and a step of 0.1, so one increment takes
        // 0.5 to 0.6.
        var density = new Controls.NumericUpDownWithUnitParsing(true)
        {
          MinValue = 0,
          MaxValue = 1,
          DecimalPlaces = 1,
          Increment = 0.1,
          ValueUpdateMode = mode,
          WantReturn = true,
        };
        density.BindDataContext(c => c.Value, (MeshPropertiesViewModel m) => m.Density);

        // Maximum angle is limited to 0 to 180, shown with one decimal and accepting up to two.
        var maximumAngle = new Controls.NumericUpDownWithUnitParsing(true)
        {
          MinValue = 0,
          MaxValue = 180,
          DecimalPlaces = 1,
          MaximumDecimalPlaces = 2,
          ValueUpdateMode = mode,
          WantReturn = true,
        };
        maximumAngle.BindDataContext(c => c.Value, (MeshPropertiesViewModel m) => m.MaximumAngle);

        // Aspect ratio, maximum edge length and edge-to-surface distance have a floor of zero and
        // no practical upper limit.
        var maximumAspectRatio = new Controls.NumericUpDownWithUnitParsing(true)
        {
          MinValue = 0,
          MaxValue = double.MaxValue,
          DecimalPlaces = 1,
          ValueUpdateMode = mode,
          WantReturn = true,
        };
        maximumAspectRatio.BindDataContext(c => c.Value, (MeshPropertiesViewModel m) => m.MaximumAspectRatio);

        // Minimum edge length shows four decimals and steps by 0.0001, so it can be set to small
        // values such as 0.0005.
        var minimumEdgeLength = new Controls.NumericUpDownWithUnitParsing(true)
        {
          MinValue = 0,
          MaxValue = double.MaxValue,
          DecimalPlaces = 4,
          Increment = 0.0001,
          ValueUpdateMode = mode,
          WantReturn = true,
        };
        minimumEdgeLength.BindDataContext(c => c.Value, (MeshPropertiesViewModel m) => m.MinimumEdgeLength);

        var maximumEdgeLength = new Controls.NumericUpDownWithUnitParsing(true)
        {
          MinValue = 0,
          MaxValue = double.MaxValue,
          DecimalPlaces = 1,
          ValueUpdateMode = mode,
          WantReturn = true,
        };
        maximumEdgeLength.BindDataContext(c => c.Value, (MeshPropertiesViewModel m) => m.MaximumEdgeLength);

        var maxDistanceEdgeToSrf = new Controls.NumericUpDownWithUnitParsing(true)
        {
          MinValue = 0,
          MaxValue = double.MaxValue,
          DecimalPlaces = 1,
          ValueUpdateMode = mode,
          WantReturn = true,
        };
        maxDistanceEdgeToSrf.BindDataContext(c => c.Value, (MeshPropertiesViewModel m) => m.MaximumDistanceEdgeToSrf);

        // Grid quads are whole numbers from 0 up to int.MaxValue (2147483647), with no decimals
        // allowed.
        var minimumInitialGridQuads = new Controls.NumericUpDownWithUnitParsing(true)
        {
          MinValue = 0,
          MaxValue = 2147483647,
          DecimalPlaces = 0,
          MaximumDecimalPlaces = 0,
          ValueUpdateMode = mode,
          WantReturn = true,
        };
        minimumInitialGridQuads.BindDataContext(c => c.Value, (MeshPropertiesViewModel m) => m.MinimumInitialGridQuads);

        // labels
        var densityLabel = Localization.LocalizeString("Density:", 1479);
        var maxAngleLabel = Localization.LocalizeString("Maximum angle:", 1574);
        var maxAspectRatioLabel = Localization.LocalizeString("Maximum aspect ratio:", 2923);
        var minEdgeLengthLabel = Localization.LocalizeString("Minimum edge length:", 3085);
        var maxEdgeLengthLabel = Localization.LocalizeString("Maximum edge length:", 3086);
        var maxDistanceEdgeToSrfLabel = Localization.LocalizeString("Maximum distance, edge to surface:", 3087);
        var minInitialGridQuadLabel = Localization.LocalizeString("Minimum initial grid quads:", 3088);
        
        // Section headers and field labels all come from localized strings.
        var nurbsLabelSeparator = new Controls.LabelSeparator { Text = Localization.LocalizeString("NURBS Meshing Parameters", 3089) };
        var densityL = new Label { Text = densityLabel };
        var maxAngleL = new Label { Text = maxAngleLabel };
        var maxAspectRatioL = new Label { Text = maxAspectRatioLabel };
        var minEdgeLengthL = new Label { Text = minEdgeLengthLabel };
        var maxEdgeLengthL = new Label { Text = maxEdgeLengthLabel };
        var maxDistanceEdgeToSrfL = new Label { Text = maxDistanceEdgeToSrfLabel };
        var minInitialGridQuadL = new Label { Text = minInitialGridQuadLabel };
        var refineMeshCheckBox = new CheckBox { Text = Localization.LocalizeString("Refine mesh", 3090) };
        refineMeshCheckBox.BindDataContext(c => c.Checked, (MeshPropertiesViewModel m) => m.RefineMesh);
        var jaggedSeamsCheckBox = new CheckBox { Text = Localization.LocalizeString("Jagged seams", 3091) };
        jaggedSeamsCheckBox.BindDataContext(c => c.Checked, (MeshPropertiesViewModel m) => m.JaggedSeams);
        var simplePlanesCheckBox = new CheckBox { Text = Localization.LocalizeString("Simple planes", 3092) };
        simplePlanesCheckBox.BindDataContext(c => c.Checked, (MeshPropertiesViewModel m) => m.SimplePlanes);
        var packTexturesCheckBox = new CheckBox { Text = Localization.LocalizeString("Pack textures", 3093) };
        packTexturesCheckBox.BindDataContext(c => c.Checked, (MeshPropertiesViewModel m) => m.PackTextures);
        var subDMeshingLabelSeparator = new Controls.LabelSeparator { Text = Localization.LocalizeString("SubD meshing parameters", 3094) };

        // The slider covers whole numbers from 0 to 5. Its starting value is the SubD display
        // density that the view model's display parameters report for SubD.Empty.
        var displayDensitySlider = new Controls.Slider(this, false)
        {
          Decimals = 0,
          DrawTextLabels = true,
        };
        displayDensitySlider.SetMinMax(0, 5);
        displayDensitySlider.Value1 = ViewModel.MeshingParameters.SubDDisplayParameters().DisplayDensity(SubD.Empty);
        // The handler writes to the view model only when the slider has a value and the changed
        // property is Value1. In that case the value is truncated to int, so 3.0 sets level 3; any
        // other property change reassigns the current level unchanged.
        displayDensitySlider.PropertyChanged += (s, e) =>
        {
          if (s is Controls.Slider slider && slider.Value1.HasValue)
            ViewModel.SubDDivisionLevel = e.PropertyName == nameof(slider.Value1) ? (int)slider.Value1.Value : ViewModel.SubDDivisionLevel;
        };

        var subDDivisionLevelLabel = new Label { Text = Localization.LocalizeString("Subdivision level:", 3095), VerticalAlignment = VerticalAlignment.Center };


        // Each row holds a label and a field, followed by an empty scaling cell that takes up
        // extra width so the fields stay at their natural size on the left.
        var nurbsParamsLayout = new TableLayout
        {
          Spacing = new Drawing.Size(24, 8),
          Padding = new Drawing.Padding(8, 2),
          Rows =
          {
            new TableRow(densityL, density, new TableCell(null, true)),
            new TableRow(maxAngleL, maximumAngle, new TableCell(null, true)),
            new TableRow(maxAspectRatioL, maximumAspectRatio, new TableCell(null, true)),
            new TableRow(minEdgeLengthL, minimumEdgeLength, new TableCell(null, true)),
            new TableRow(maxEdgeLengthL, maximumEdgeLength, new TableCell(null, true)),
            new TableRow(maxDistanceEdgeToSrfL, maxDistanceEdgeToSrf, new TableCell(null, true)),
            new TableRow(minInitialGridQuadL, minimumInitialGridQuads, new TableCell(null, true)),
          }
        };

        // Jagged seams and pack textures share a row. The empty non-scaling cells on the other
        // rows keep the check boxes aligned in two columns.
        var checkBoxesLayout = new TableLayout
        {
          Spacing = new Drawing.Size(12, 8),
          Padding = new Drawing.Padding(8, 2),
          Rows =
          {
            new TableRow(refineMeshCheckBox, new TableCell(null, false), new TableCell(null, true)),
            new TableRow(jaggedSeamsCheckBox, packTexturesCheckBox, new TableCell(null, true)),
            new TableRow(simplePlanesCheckBox, new TableCell(null, false), new TableCell(null, true)),
          }
        };

        // The 18-pixel vertical padding lines the subdivision label up with the slider next to it.
        var subDCheckboxLayout = new TableLayout
        {
          Spacing = new Drawing.Size(12, 8),
          Padding = new Drawing.Padding(0, 18),
          Rows =
          {
            new TableRow(new TableCell(subDDivisionLevelLabel, true)),
          }
        };

        var subDSliderCheckboxLayout = new TableLayout
        {
          Spacing = new Drawing.Size(12, 8),
          Padding = new Drawing.Padding(0, 0),
          Rows =
          {
            new TableRow(new TableCell(displayDensitySlider, true)),
          }
        };

        var subDLayout = new TableLayout
        {
          Spacing = new Drawing.Size(12, 8),
          Padding = new Drawing.Padding(8, 2),
          Rows =
          {
            new TableRow(subDCheckboxLayout, subDSliderCheckboxLayout),
          }
        };

        // Set Content in this TableLayout
        var parametersLayout = new TableLayout
        {
          Spacing = new Drawing.Size(8, 8),
          Padding = new Drawing.Padding(0, 0),
          Rows =
          {
            new TableRow(new TableCell(nurbsLabelSeparator, true)),
            new TableRow(new TableCell(nurbsParamsLayout, true)),
            new TableRow(new TableCell(new Controls.LabelSeparator(), true)),
            new TableRow(new TableCell(checkBoxesLayout, true)),
            new TableRow(new TableCell(null, true)),
            new TableRow(new TableCell(subDMeshingLabelSeparator, true)),
            new TableRow(new TableCell(subDLayout, true)),
            new TableRow { ScaleHeight = true }
          }
        };

        return parametersLayout;
      }

      /// <summary>
      /// Locates the button row by taking the first Button among the dialog controls and its parent
      /// TableLayout, then that layout's first row. If any step yields null, the method returns
      /// without adding anything; otherwise Preview and Simple Controls are appended to the end of
      /// the row.
      /// </summary>
      void CreateDetailedMeshButtonRow(IEnumerable<Control> dialogControls)
      {
        // extract pre-existing button layout
        var layout = dialogControls?.OfType<Button>().FirstOrDefault()?.Parent as TableLayout;
        // There is only one row
        var row = layout?.Rows.FirstOrDefault();

        if (row is null)
          return;

        var PreviewButton = new Button { Text = Localization.LocalizeString("Preview", 3096) };
        var SimpleControlsButton = new Button { Text = Localization.LocalizeString("Simple Controls...", 3097) };

        row.Cells.Add(new TableCell(PreviewButton));
        row.Cells.Add(new TableCell(SimpleControlsButton));
      }
    }
  }
}
