/*
 * Builds the Eto layout of the print options dialog: a borderless scrolling column of five
 * collapsible option sections on the left and a preview control on the right. The constructor
 * creates one PrintOptionsViewModel, stores it in the static ViewModel property and sets it as the
 * body's DataContext. Every control built by the static panel methods then binds to that view
 * model by property name through BindDataContext, without holding a reference to it. The order of
 * these steps matters, because MarginsAndPositionsOptionsPanel reads the static ViewModel directly
 * for its two button commands, so ViewModel must be assigned before PrintOptionsTable runs. Event
 * handlers that need the view model look it up at run time from a control's DataContext and do
 * nothing if that is not a PrintOptionsViewModel.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Forms.ViewModels;
using Rhino.Display;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// Presentation layer for Print Options Dialog
  /// </summary>
  internal class MainBody : TableLayout
  {
    /// <summary>
    /// Holds the view model shared by the static panel builders. Each MainBody constructor replaces
    /// it, and the command buttons take whichever instance it holds at the moment their panel is
    /// built.
    /// </summary>
    public static PrintOptionsViewModel ViewModel { get; set; }
    /// <summary>
    /// Bottom padding in pixels under each option group and sub-row, giving an even gap before the
    /// next group.
    /// </summary>
    private const int BOTTOM_TBL_PADDING = 6;
    /// <summary>
    /// Top padding in pixels above the resolution row and the radio-button lists. It is used
    /// together with BOTTOM_TBL_PADDING.
    /// </summary>
    private const int TOP_TBL_PADDING = 4;

    private readonly Size m_spacing_size = new Size(4, 4);

    /// <summary>
    /// Builds the whole dialog body for the document identified by documentRuntimeSerialNumber.
    /// Both that number and settings are passed on to the view model, and the serial number also
    /// goes to the preview.
    /// </summary>
    public MainBody(uint documentRuntimeSerialNumber, PersistentSettings settings)
    {
      // Must come before the PrintOptionsTable call below. The margins panel reads ViewModel for
      // its button commands, so it has to hold this instance by then.
      ViewModel = new PrintOptionsViewModel(documentRuntimeSerialNumber, settings);

      // The controls built below get no DataContext of their own, so in Eto they inherit this one
      // once they are added under MainBody. Every binding expression in this class is typed
      // against PrintOptionsViewModel and resolves against this object.
      DataContext = ViewModel;

      Padding = 0;
      Spacing = new Size(10, 10);
      BackgroundColor = Color.FromArgb(251);
      Width = 400;

      // Puts the option sections in a borderless scroller so the column can grow taller than the
      // dialog. The padding leaves 10 pixels on the right and bottom of the scrolled content.
      var leftSideScrollable = new Scrollable
      {
        Content = PrintOptionsTable(),
        Border = BorderType.None,
        Padding = new Padding(0, 0, 10, 10)
      };

      // The preview gets every value that affects the drawn page through data-context bindings.
      // Changes made in the option controls therefore reach it through the shared view model, not
      // through direct links between controls.
      var previewDrawable = new DrawPreview();
      previewDrawable.BindDataContext(c => c.PaperSize, (PrintOptionsViewModel m) => m.PaperSize);
      previewDrawable.BindDataContext(c => c.PaperUnits, (PrintOptionsViewModel m) => m.PaperUnits);
      // Uses the same Portrait flag that the Portrait radio button in the Destination section
      // edits.
      previewDrawable.BindDataContext(c => c.PortraitOrientation, (PrintOptionsViewModel m) => m.Portrait);
      previewDrawable.BindDataContext(c => c.CustomPaperSize, (PrintOptionsViewModel m) => m.CustomPaperSize);
      previewDrawable.BindDataContext(c => c.Vcs, (PrintOptionsViewModel m) => m.Vcs);
      previewDrawable.BindDataContext(c => c.Image, (PrintOptionsViewModel m) => m.PrintPreviewImage);
      previewDrawable.BindDataContext(c => c.UseCustomPaperSize, (PrintOptionsViewModel m) => m.UseCustomPaperSize);
      // FileNameLocation follows FilenameTextOptionsSelectedIndex, the same index the Filename
      // drop-down in VisibilityOptionsPanel writes. A choice made there is therefore passed on to
      // the preview.
      previewDrawable.BindDataContext(c => c.FileNameLocation, (PrintOptionsViewModel m) => m.FilenameTextOptionsSelectedIndex);

      // Assigned once rather than bound; the value is the constructor argument and does not change
      // for this body.
      previewDrawable.DocumentSerialNumber = documentRuntimeSerialNumber;


      // Given the same ViewModel instance as the body's DataContext, explicitly.
      var rightSideScrollable = new Scrollable { DataContext = ViewModel, Content = previewDrawable };
      // Only the right cell is scaled. The left column takes the width its content needs (an inner
      // table fixed at 333 pixels plus padding), and the preview fills all remaining width.
      Rows.Add(new TableRow(new TableCell(leftSideScrollable), new TableCell(rightSideScrollable, true)));
    }

    /// <summary>
    /// Stacks the five option sections as expanders, each wrapping one panel built by the methods
    /// below. Each expander's Expanded state is bound to its own view-model property, so opening or
    /// closing a section is recorded there, and a value set there opens or closes it.
    /// </summary>
    private static TableLayout PrintOptionsTable()
    {
      var destinationTable = new Expander
      {
        Header = Localization.LocalizeString("Destination", 1587),
        Content = DestinationOptionsPanel(),
      };
      destinationTable.BindDataContext(c => c.Expanded,
        (PrintOptionsViewModel m) => m.DestinationSettingsExpanderExpandedState);

      var viewAndOutputScaleTable = new Expander
      {
        Header = Localization.LocalizeString("View and Output Scale", 1588),
        Content = ViewAndOutputScaleOptionsPanel()
      };
      viewAndOutputScaleTable.BindDataContext(c => c.Expanded,
        (PrintOptionsViewModel m) => m.ViewAndOutputScaleExpanderExpandedState);

      var marginsAndPositionTable = new Expander
      {
        Header = Localization.LocalizeString("Margins and Position", 1589),
        Content = MarginsAndPositionsOptionsPanel(),
      };
      marginsAndPositionTable.BindDataContext(c => c.Expanded,
        (PrintOptionsViewModel m) => m.MarginsandPositionExpanderExpandedState);

      var linetypesAndWidthTable = new Expander
      {
        Header = Localization.LocalizeString("Linetypes and Line Widths", 1590),
        Content = LineTypesAndLineWidthsOptionsPanel()
      };
      linetypesAndWidthTable.BindDataContext(c => c.Expanded,
        (PrintOptionsViewModel m) => m.LinetypesAndLineWidthsExpanderExpandedState);

      var visibilityTable = new Expander
      {
        Header = Localization.LocalizeString("Visibility", 1591),
        Content = VisibilityOptionsPanel(),
      };
      visibilityTable.BindDataContext(c => c.Expanded,
        (PrintOptionsViewModel m) => m.VisibilityExpanderExpandedState);

      // The sections appear top to bottom in this order. Rows accepts controls directly, turning
      // each into a one-cell row, and the 15-pixel vertical spacing separates the sections.
      var table = new TableLayout
      {
        Padding = 0,
        Spacing = new Size(0, 15),
        Width = 333,
        Rows =
        {
          destinationTable,
          viewAndOutputScaleTable,
          marginsAndPositionTable,
          linetypesAndWidthTable,
          visibilityTable,
        }
      };

      return table;
    }

    /// <summary>
    /// Builds the Destination section as six stacked rows: page size, custom size, resolution,
    /// orientation, output type and output color. The custom-size row and the orientation block
    /// show or hide themselves from view-model flags, so the section's height can change while the
    /// dialog is open.
    /// </summary>
    private static Panel DestinationOptionsPanel()
    {
      var lblSize = new Label { Text = Localization.LocalizeString("Size:", 1592), VerticalAlignment = VerticalAlignment.Center };

      var ddPageSize = new DropDown();
      // The list and the chosen position are separate view-model properties. The drop-down shows
      // PageSizes and writes the user's pick back as an index into that list.
      ddPageSize.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.PageSizes);
      ddPageSize.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.PageSizeSelectedIndex);

      var sizePnls = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(0, 0, 0, BOTTOM_TBL_PADDING)
      };

      sizePnls.Rows.Add(new TableRow(new TableCell(lblSize), new TableCell(ddPageSize, true)));

      // The width and height steppers share the same settings: one decimal place, 0.1 steps and a
      // minimum of 1. The smallest custom page is therefore 1 x 1 in whatever unit ddUnits
      // selects, and one click moves 10.0 to 10.1.
      var numWidthInput = new NumericStepper
      {
        DecimalPlaces = 1,
        Increment = .1,
        MinValue = 1,
        Width = 65,
      };
      numWidthInput.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.CustomPaperWidth);

      var customSizeSeparator = new Label
      {
        Text = Localization.LocalizeString("x", 1595)
      };

      var numHeightInput = new NumericStepper
      {
        DecimalPlaces = 1,
        Increment = .1,
        MinValue = 1,
        Width = 65,
      };
      numHeightInput.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.CustomPaperHeight);

      var ddUnits = new DropDown();
      ddUnits.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.CustomPaperSizeUnitList);
      ddUnits.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.CustomPaperSizeUnitsSelectedIndex);

      // Indented 30 pixels on the left, under the size row above it.
      var customSizePnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(30, 0, 0, BOTTOM_TBL_PADDING)
      };
      customSizePnl.Rows.Add(new TableRow(
          new TableCell(numWidthInput),
          new TableCell(customSizeSeparator),
          new TableCell(numHeightInput),
          new TableCell(ddUnits, true)
      ));
      // The whole custom-size row, with both steppers, the "x" label and the unit list, is shown
      // only while ShowCustomPaperSizeControls is true.
      customSizePnl.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.ShowCustomPaperSizeControls);

      var lblResolution = new Label
      {
        Text = Localization.LocalizeString("Resolution:", 1596),
        VerticalAlignment = VerticalAlignment.Center
      };

      // Minimum 1 with one decimal place; Increment keeps its default. The number is read together
      // with the unit picked in ddResolution beside it.
      var inputResolution = new NumericStepper
      {
        MinValue = 1,
        DecimalPlaces = 1
      };

      inputResolution.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.Resolution);
      var ddResolution = new DropDown();
      ddResolution.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.ResolutionDots);
      ddResolution.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.ResolutionDotsSelectedIndex);

      var pnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(0, TOP_TBL_PADDING, 0, BOTTOM_TBL_PADDING)
      };
      pnl.Rows.Add(new TableRow(new TableCell(lblResolution), new TableCell(inputResolution), new TableCell(ddResolution, true)));

      var orientationSeparator = new LabelSeparator { Text = Localization.LocalizeString("Orientation", 924) };

      // Portrait and Landscape form one exclusive group because the landscape button takes this
      // one as its controller. Each button is still bound to its own flag, Portrait or Landscape.
      var portraitRadioButton = new RadioButton
      {
        Text = Localization.LocalizeString("Portrait", 1593),
      };

      portraitRadioButton.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.Portrait);

      // Passing portraitRadioButton to the constructor puts both buttons in the same group, so
      // checking one clears the other.
      var landscapeRadioButton = new RadioButton(portraitRadioButton)
      {
        Text = Localization.LocalizeString("Landscape", 1594),
      };
      landscapeRadioButton.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.Landscape);

      var orientationPnl = new TableLayout
      {
        Spacing = new Size(10, 6),
      };

      var radioBtnPnl = new TableLayout
      {
        Padding = new Padding(10, TOP_TBL_PADDING, 0, BOTTOM_TBL_PADDING),
      };
      radioBtnPnl.Rows.Add(new TableRow(new TableCell(portraitRadioButton)));
      radioBtnPnl.Rows.Add(new TableRow(new TableCell(landscapeRadioButton)));
      // The Orientation separator and both radio buttons hide together whenever
      // ShowPortraitOrLandscapeControls is false.
      orientationPnl.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.ShowPortraitOrLandscapeControls);

      orientationPnl.Rows.Add(orientationSeparator);
      orientationPnl.Rows.Add(radioBtnPnl);

      var outputTypeSeparator = new LabelSeparator { Text = Localization.LocalizeString("Output Type", 1597) };
      var vectorRadioBtn = new RadioButton
      {
        Text = Localization.LocalizeString("Vector Output", 1598),
      };
      vectorRadioBtn.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.VectorOutput);

      // Joins vectorRadioBtn's group, so vector and raster output are mutually exclusive. The view
      // model sees the choice as the two flags VectorOutput and RasterOutput.
      var rasterRadioBtn = new RadioButton(vectorRadioBtn)
      {
        Text = Localization.LocalizeString("Raster Output", 1599),
      };
      rasterRadioBtn.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.RasterOutput);

      var outputTypePnl = new TableLayout
      {
        Spacing = new Size(10, 6)
      };

      outputTypePnl.Rows.Add(new TableRow(new TableCell(outputTypeSeparator, true)));
      var outputTypeRadioPnl = new TableLayout
      {
        Padding = new Padding(10, TOP_TBL_PADDING, 0, BOTTOM_TBL_PADDING)
      };
      outputTypeRadioPnl.Rows.Add(new TableRow(new TableCell(vectorRadioBtn)));
      outputTypeRadioPnl.Rows.Add(new TableRow(new TableCell(rasterRadioBtn)));
      // The radio list is indented 10 pixels under the separator by its own padding.
      outputTypePnl.Rows.Add(new TableRow(outputTypeRadioPnl));

      var outputColorSeparator = new LabelSeparator { Text = Localization.LocalizeString("Output Color", 1600) };

      // Leads a three-button group: display color and black and white both name this button as
      // their controller. The view model receives the choice as three booleans, PrintColor,
      // DisplayColor and BlackAndWhite.
      var printColorRadioBtn = new RadioButton
      {
        Text = Localization.LocalizeString("Print Color", 1601),
      };

      printColorRadioBtn.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.PrintColor);

      var displayColorRadioBtn = new RadioButton(printColorRadioBtn)
      {
        Text = @"Display Color",
      };

      displayColorRadioBtn.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.DisplayColor);

      var blackWhiteColorRadioBtn = new RadioButton(printColorRadioBtn)
      {
        Text = Localization.LocalizeString("Black and White", 1602),
      };

      blackWhiteColorRadioBtn.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.BlackAndWhite);

      var outputColorPnl = new TableLayout
      {
        Spacing = new Size(10, 6)
      };

      outputColorPnl.Rows.Add(new TableRow(new TableCell(outputColorSeparator, true)));

      var outputColorRadioPnl = new TableLayout
      {
        Padding = new Padding(10, TOP_TBL_PADDING, 0, BOTTOM_TBL_PADDING)
      };

      outputColorRadioPnl.Rows.Add(new TableRow(new TableCell(printColorRadioBtn)));
      outputColorRadioPnl.Rows.Add(new TableRow(new TableCell(displayColorRadioBtn)));
      outputColorRadioPnl.Rows.Add(new TableRow(new TableCell(blackWhiteColorRadioBtn)));
      outputColorPnl.Rows.Add(new TableRow(outputColorRadioPnl));

      // Every sub-panel cell is scaled, so each row stretches to the section width. The 5-pixel
      // left padding sets the whole block in from the expander edge.
      var rightPnl = new Panel();
      var pnlTable = new TableLayout
      {
        Spacing = new Size(10, 0),
        Padding = new Padding(5, 0, 0, 0),
      };

      pnlTable.Rows.Add(new TableRow(new TableCell(sizePnls, true)));
      pnlTable.Rows.Add(new TableRow(new TableCell(customSizePnl, true)));
      pnlTable.Rows.Add(new TableRow(new TableCell(pnl, true)));
      pnlTable.Rows.Add(new TableRow(new TableCell(orientationPnl, true)));
      pnlTable.Rows.Add(new TableRow(new TableCell(outputTypePnl, true)));
      pnlTable.Rows.Add(new TableRow(new TableCell(outputColorPnl, true)));
      rightPnl.Content = pnlTable;

      return rightPnl;
    }

    /// <summary>
    /// Builds the View and Output Scale section. The first radio group picks what to print: the
    /// current view or layout chosen in a drop-down, layouts named in a text box, or all layouts. A
    /// second group picks the area inside the view: viewport, extents or window. A scale pair then
    /// relates a length on paper to a length in the model. Two event handlers reach the view model
    /// through a control's DataContext at run time; everything else is bindings.
    /// </summary>
    private static Panel ViewAndOutputScaleOptionsPanel()
    {
      var viewAndOutputScalePnl = new Panel();

      // Has no text; the viewport drop-down sits beside it in the same row. It is the group
      // controller for the Multiple Layouts and All Layouts buttons.
      var rdoCurrentView = new RadioButton();

      rdoCurrentView.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.UseViewport);

      var dd_viewport_selection = new DropDown();

      // The names come from ViewAndLayoutNames, and the pick is written back as SelectedViewIndex.
      dd_viewport_selection.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.ViewAndLayoutNames);
      dd_viewport_selection.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.SelectedViewIndex);

      // Leads a second, separate group with Extents and Window. This area choice is therefore
      // independent of the current-view and layouts group.
      var rdo_viewport = new RadioButton
      {
        Text = Localization.LocalizeString("Viewport", 1603),
      };

      rdo_viewport.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.Viewport);

      var rdoExtents = new RadioButton(rdo_viewport)
      {
        Text = Localization.LocalizeString("Extents", 1604),
      };

      rdoExtents.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.Extents);

      var rdoWindow = new RadioButton(rdo_viewport)
      {
        Text = Localization.LocalizeString("Window", 1605),
      };

      rdoWindow.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.Window);

      var btnScreenPickButton = new Button
      {
        Text = Localization.LocalizeString("Set...", 1606)
      };
      // When Set is clicked, the section panel and a callback are handed to
      // EtoExtensions.PushPickButton. The callback goes through GetPrintWindow, which takes the
      // view model from that panel's DataContext rather than from the static ViewModel.
      btnScreenPickButton.Click += (sender, e) =>
      {
        EtoExtensions.PushPickButton(viewAndOutputScalePnl, new EventHandler<EventArgs>(delegate (object s, EventArgs e2)
        {
          GetPrintWindow(ref viewAndOutputScalePnl);
          return;
        }));
        return;
      };

      // Runs whenever the viewport list closes, even if the pick did not change. If Window mode is
      // on, it switches the view model to Viewport. For example, closing the list after a window
      // was set leaves Viewport checked. If the drop-down has no PrintOptionsViewModel context, or
      // Window is already off, nothing changes.
      dd_viewport_selection.DropDownClosed += (sender, args) =>
      {
        if (!(dd_viewport_selection.DataContext is PrintOptionsViewModel vm))
        {
          return;
        }

        if (!vm.Window)
        {
          return;
        }

        vm.Viewport = true;
      };

      // Shifts the Set button 6 pixels right of the Window radio button.
      var pickBtnPnl = new TableLayout
      {
        Padding = new Padding(6, 0, 0, 0)
      };
      pickBtnPnl.Rows.Add(new TableRow(new TableCell(btnScreenPickButton)));

      // Indents the viewport, extents and window buttons 25 pixels under the current-view row.
      var rdoWindowPnl = new TableLayout()
      {
        Spacing = new Size(20, 10),
        Padding = new Padding(25, 0, 0, 0)
      };

      rdoWindowPnl.Rows.Add(new TableRow(new TableCell(rdo_viewport)));
      rdoWindowPnl.Rows.Add(new TableRow(new TableCell(rdoExtents)));
      // The null third cell is an empty column. Because no column here is scaled, Eto gives the
      // spare width to that last column, so the Set button stays at its natural size beside the
      // Window radio button.
      rdoWindowPnl.Rows.Add(new TableRow(new TableCell(rdoWindow), new TableCell(pickBtnPnl), null));

      // Shares rdoCurrentView's group, so choosing Multiple Layouts clears the current-view choice
      // and All Layouts.
      var rdoMultipleLayouts = new RadioButton(rdoCurrentView)
      {
        Text = Localization.LocalizeString("Multiple Layouts", 1607),
      };

      rdoMultipleLayouts.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.MultipleLayouts);

      var rdoAllLayouts = new RadioButton(rdoCurrentView)
      {
        Text = @"All Layouts",
      };

      rdoAllLayouts.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.AllLayouts);

      var multi_layout_edit_box = new TextBox();

      // The text typed here goes to MultipleLayoutsText; this code does not parse or check it.
      multi_layout_edit_box.BindDataContext(c => c.Text, (PrintOptionsViewModel m) => m.MultipleLayoutsText);

      var currentViewOptionPnl = new TableLayout
      {
        Spacing = new Size(4, 10)
      };

      currentViewOptionPnl.Rows.Add(new TableRow(new TableCell(rdoCurrentView), new TableCell(dd_viewport_selection, true)));

      var multipleLayoutsOptionPanel = new TableLayout
      {
        Spacing = new Size(10, 10)
      };
      multipleLayoutsOptionPanel.Rows.Add(new TableRow(new TableCell(rdoMultipleLayouts), new TableCell(multi_layout_edit_box)));

      // The Enabled state of both layout rows follows the DisableLayouts value. When that property
      // is true the rows can be used; when it is false they are greyed out.
      multipleLayoutsOptionPanel.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.DisableLayouts);

      var allLayoutsOptionPanel = new TableLayout
      {
        Spacing = new Size(10, 10)
      };

      allLayoutsOptionPanel.Rows.Add(new TableRow(new TableCell(rdoAllLayouts)));
      allLayoutsOptionPanel.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.DisableLayouts);
      var scaleSeparator = new LabelSeparator();
      // The separator has no fixed text. Its label comes from ScaleExpanderText, so the view model
      // can change it.
      scaleSeparator.BindDataContext(c => c.Text, (PrintOptionsViewModel m) => m.ScaleExpanderText);

      var dd = new DropDown();
      // Shows only the values of PlotScaleList's key-value pairs; the keys are not displayed.
      dd.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.PlotScaleList.Select(kvp => kvp.Value));
      // The selection is set once to index 1, the second entry, instead of being bound. Later
      // picks in this drop-down are not passed to the view model by any code here.
      dd.SelectedIndex = 1;

      var lblOnPaper = new Label
      {
        Text = Localization.LocalizeString("On Paper", 1608),
        VerticalAlignment = VerticalAlignment.Center,
      };

      // Uses NumericStepper defaults for limits, step and decimals. Only the value is bound to
      // OnPaperValue.
      var numOnPaperValue = new NumericStepper();

      numOnPaperValue.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.OnPaperValue);

      var ddOnPaperUnits = new DropDown();
      ddOnPaperUnits.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.PaperUnitStrings);
      ddOnPaperUnits.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.PaperUnitsSelectedIndex);

      var lblEqual = new Label
      {
        Text = Localization.LocalizeString("=", 1609),
        VerticalAlignment = VerticalAlignment.Center
      };

      var lblInModel = new Label
      {
        Text = Localization.LocalizeString("In Model", 1610),
        VerticalAlignment = VerticalAlignment.Center
      };

      // Like the on-paper stepper, this keeps the default limits and is bound only to
      // InModelValue. The two values together with their unit drop-downs make the scale ratio.
      var numInModelValue = new NumericStepper();

      numInModelValue.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.InModelValue);

      var ddInModelUnits = new DropDown();
      ddInModelUnits.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.ModelUnitSystemVm);
      ddInModelUnits.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.ModelUnitSystemSelectedIndex);

      // Holds the "=" label 20 pixels in from the left of its column.
      var equalSign = new TableLayout
      {
        Spacing = new Size(0, 0),
        Padding = new Padding(20, 0, 0, 0)
      };
      equalSign.Rows.Add(new TableRow(new TableCell(lblEqual)));
      var ddOnPaperPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };

      ddOnPaperPnl.Rows.Add(new TableRow(new TableCell(dd, true)));

      // A four-column grid of label, empty spacer cell, value and unit. The middle row holds only
      // the equals sign, in the first column, between the on-paper row and the in-model row.
      var orPnl = new TableLayout
      {
        Spacing = new Size(10, 5),
        Padding = new Padding(25, 0, 0, 0)
      };

      orPnl.Rows.Add(new TableRow(new TableCell(lblOnPaper), new TableCell(null), new TableCell(numOnPaperValue), new TableCell(ddOnPaperUnits)));
      orPnl.Rows.Add(new TableRow(new TableCell(equalSign)));
      orPnl.Rows.Add(new TableRow(new TableCell(lblInModel), new TableCell(null), new TableCell(numInModelValue), new TableCell(ddInModelUnits)));

      // Sets the order of the section from top to bottom: current view, area choice, multiple
      // layouts, all layouts, the scale separator, the scale list, then the paper and model
      // values.
      var scalePnl = new TableLayout
      {
        Spacing = new Size(0, 10)
      };

      scalePnl.Rows.Add(currentViewOptionPnl);
      scalePnl.Rows.Add(rdoWindowPnl);
      scalePnl.Rows.Add(multipleLayoutsOptionPanel);
      scalePnl.Rows.Add(allLayoutsOptionPanel);
      scalePnl.Rows.Add(scaleSeparator);
      scalePnl.Rows.Add(ddOnPaperPnl);
      scalePnl.Rows.Add(orPnl);
      viewAndOutputScalePnl.Content = scalePnl;

      return viewAndOutputScalePnl;
    }

    /// <summary>
    /// Takes the view model from the given panel's DataContext. If that is null or another type,
    /// the method returns without doing anything; otherwise it calls the view model's
    /// GetPrintWindow.
    /// </summary>
    private static void GetPrintWindow(ref Panel pl)
    {
      if (!(pl.DataContext is PrintOptionsViewModel vm))
      {
        return;
      }

      vm.GetPrintWindow();
    }

    /// <summary>
    /// Builds the Margins and Position section: a margin preset list, the margin editing control
    /// supplied by the view model, two match buttons, then the centering checkbox and the offset
    /// controls.
    /// </summary>
    private static Panel MarginsAndPositionsOptionsPanel()
    {
      var ddMarginSelection = new DropDown();

      ddMarginSelection.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.MarginsSelectionList);
      ddMarginSelection.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.MarginsListSelectedIndex);

      var marginsTable = new Panel();
      // The panel's Content is bound to GetMarginTable, so the view model supplies the actual
      // margin editor control. When that property changes, the bound Content is replaced; this
      // code never builds the editor itself.
      marginsTable.BindDataContext(c => c.Content, (PrintOptionsViewModel m) => m.GetMarginTable);

      // The command is read from the static ViewModel at build time, not through a binding. The
      // button stays tied to the instance the constructor stored.
      var btnMatchViewportAspectRatio = new Button
      {
        Text = Localization.LocalizeString("Match viewport aspect ratio", 1611),
        Command = ViewModel.MatchViewPortAspectRatioCmd
      };

      var btnMatchMaxPrintableArea = new Button
      {
        Text = Localization.LocalizeString("Match maximum printable area", 1612),
        Command = ViewModel.MatchMaximumPrintableAreaCmd
      };

      var separator = new LabelSeparator { Text = Localization.LocalizeString("Position", 1613) };

      var chkCentered = new CheckBox
      {
        Text = @"Centered"
      };

      chkCentered.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.CenteredCheckBox);

      var offSetLbl = new Label
      {
        Text = Localization.LocalizeString("Offset From:", 1614),
        VerticalAlignment = VerticalAlignment.Center
      };
      var ddOffSetSelector = new DropDown();
      ddOffSetSelector.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.OffsetXyFromSelectionList);
      // Both the list and the selected index are bound through the property form of
      // BindDataContext, on DataStore and SelectedIndex.
      ddOffSetSelector.BindDataContext(c => c.SelectedIndex, (PrintOptionsViewModel m) => m.OffsetXyFromSelectedIndex);

      var x_offSetLbl = new Label
      {
        Text = Localization.LocalizeString("X=", 1615),
        VerticalAlignment = VerticalAlignment.Center
      };

      var x_offSetInput = new NumericStepper
      {
        Width = 60
      };

      x_offSetInput.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.OffsetX);

      var y_offSetLbl = new Label
      {
        Text = Localization.LocalizeString("Y=", 1616),
        VerticalAlignment = VerticalAlignment.Center
      };

      // Despite its name, this stepper edits the Y offset: it is bound to OffsetY.
      var x_offSetInput2 = new NumericStepper
      {
        Width = 60
      };

      x_offSetInput2.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.OffsetY);

      var ddOffSetUnits = new DropDown();
      ddOffSetUnits.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.OffsetXyUnitSelectionList);
      ddOffSetUnits.BindDataContext(c => c.SelectedIndex, (PrintOptionsViewModel m) => m.OffsetXyUnitSelectedIndex);

      var marginSelectionPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };

      marginSelectionPnl.Rows.Add(new TableRow(new TableCell(ddMarginSelection, true)));

      var matchButtonsPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };
      matchButtonsPnl.Rows.Add(new TableRow(new TableCell(btnMatchViewportAspectRatio, true)));
      matchButtonsPnl.Rows.Add(new TableRow(new TableCell(btnMatchMaxPrintableArea, true)));

      var sepPnl = new TableLayout();

      sepPnl.Rows.Add(new TableRow(new TableCell(separator, true)));

      var posPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(10, 0, 0, 0)
      };

      posPnl.Rows.Add(new TableRow(new TableCell(chkCentered, false)));

      var offsetFromPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };


      offsetFromPnl.Rows.Add(
        new TableRow(new TableCell(offSetLbl), new TableCell(ddOffSetSelector, true)));

      // The Offset From row and the X/Y value row both take Enabled from OffsetValuesEnabled, so
      // they grey out and come back together.
      offsetFromPnl.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.OffsetValuesEnabled);

      var offsetValuesPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };

      // Only the unit drop-down is scaled. The labels and the two 60-pixel steppers keep fixed
      // widths, and the unit list takes the rest of the row.
      offsetValuesPnl.Rows.Add(new TableRow(new TableCell(x_offSetLbl), new TableCell(x_offSetInput), new TableCell(y_offSetLbl),
        new TableCell(x_offSetInput2), new TableCell(ddOffSetUnits, true)));

      offsetValuesPnl.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.OffsetValuesEnabled);

      posPnl.Rows.Add(new TableRow(new TableCell(offsetFromPnl, true)));
      posPnl.Rows.Add(new TableRow(new TableCell(offsetValuesPnl, true)));

      // Despite their names, rightPnl and leftPnl are stacked as rows below: the margin controls
      // sit above the position controls.
      var rightPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(20, 0, 0, 0)
      };

      rightPnl.Rows.Add(new TableRow(new TableCell(marginSelectionPnl, true)));
      rightPnl.Rows.Add(new TableRow(new TableCell(marginsTable, true)));
      rightPnl.Rows.Add(new TableRow(new TableCell(matchButtonsPnl, true)));

      var leftPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(10, 0, 0, 0)
      };

      leftPnl.Rows.Add(new TableRow(new TableCell(sepPnl, true)));
      leftPnl.Rows.Add(new TableRow(new TableCell(posPnl, true)));

      var pnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };

      pnl.Rows.Add(new TableRow(new TableCell(rightPnl, true)));
      pnl.Rows.Add(new TableRow(new TableCell(leftPnl, true)));

      // Wrapped in a Panel so the expander receives the same container type as the other sections.
      return new Panel { Content = pnl };
    }

    /// <summary>
    /// Builds the Linetypes and Line Widths section. It has a two-button linetype choice, each
    /// button with a dimmed explanatory note, then a line width scale and default width, then sizes
    /// for objects that do not scale.
    /// </summary>
    private static Panel LineTypesAndLineWidthsOptionsPanel()
    {
      var linetypeSeparator = new LabelSeparator()
      {
        Text = Localization.LocalizeString("Linetype", 1617)
      };

      var patternRadioButton = new RadioButton
      {
        Text = Localization.LocalizeString("Match patten definition", 1618)
      };

      // Bound to MatchPaternDefinition, the view-model property name as written. The viewport
      // button below joins this button's group, so the two linetype modes exclude each other.
      patternRadioButton.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.MatchPaternDefinition);

      // Disabled so it draws as dimmed note text. Word wrap together with its panel's right
      // padding (20 here, 60 for the viewport note) limits how wide the note can run before it
      // breaks to a new line.
      var patternLabel = new Label
      {
        Text = Localization.LocalizeString("(Pattern lengths on paper match pattern definition)", 1619),
        Wrap = WrapMode.Word,
        Enabled = false,
        VerticalAlignment = VerticalAlignment.Center
      };

      var viewportRadioButton = new RadioButton(patternRadioButton)
      {
        Text = Localization.LocalizeString("Match viewport display", 1620)
      };

      viewportRadioButton.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.MatchViewportDisplay);

      var viewportLabel = new Label()
      {
        Text = Localization.LocalizeString("(Line patterns on paper look the same as in the model viewport)", 1621),
        Wrap = WrapMode.Word,
        Enabled = false,
        VerticalAlignment = VerticalAlignment.Center
      };

      var lineWidthSeparator = new LabelSeparator()
      {
        Text = Localization.LocalizeString("Line Width", 1622)
      };

      var scaleLabel = new Label
      {
        Text = Localization.LocalizeString("Scale by", 1623),
        VerticalAlignment = VerticalAlignment.Center
      };

      // Two decimal places with 0.1 steps, so one click takes 1.00 to 1.10.
      var scaleStepper = new NumericStepper
      {
        DecimalPlaces = 2,
        Increment = .1
      };
      scaleStepper.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.Scale);

      var defaultLineWidth = new Label
      {
        Text = Localization.LocalizeString("Default line width", 1624),
        VerticalAlignment = VerticalAlignment.Center
      };

      var ddDefaultMilliMeterValues = new DropDown();
      // Lists the keys of DefaultLineWidth's pairs. The selected position goes to
      // DefaultLineWidthSelectedIndex, not a width value.
      ddDefaultMilliMeterValues.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.DefaultLineWidth.Select(s => s.Key));
      ddDefaultMilliMeterValues.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.DefaultLineWidthSelectedIndex);

      var nonScaleObjSeparator = new LabelSeparator()
      {
        Text = @"Non-scaling objects"
      };

      var pointObjsLbl = new Label()
      {
        Text = Localization.LocalizeString("Point Objects", 1625),
        VerticalAlignment = VerticalAlignment.Center
      };
      // Uses the same two-decimal, 0.1-step settings as the line width scale; the "mm" label added
      // in its row gives the unit.
      var pointObjs = new NumericStepper()
      {
        DecimalPlaces = 2,
        Increment = .1
      };
      pointObjs.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.PointObjects);

      var arrowHeadSizeLbl = new Label()
      {
        Text = Localization.LocalizeString("Arrowhead size", 1626),
        VerticalAlignment = VerticalAlignment.Center
      };
      var arrowHeadSize = new NumericStepper()
      {
        DecimalPlaces = 2,
        Increment = .1
      };
      arrowHeadSize.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.ArrowHeadSize);

      var textDotFontSizeLbl = new Label()
      {
        Text = Localization.LocalizeString("Text dot font size", 1627),
        VerticalAlignment = VerticalAlignment.Center
      };

      var ddTextDotFontSize = new DropDown();
      // Items come from TextDotFontSize, and the pick is written back as
      // TextDotFontSizeSelectedIndex.
      ddTextDotFontSize.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.TextDotFontSize);
      ddTextDotFontSize.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.TextDotFontSizeSelectedIndex);

      // Despite its name, this "mm" label is placed in the default line width row, after that
      // drop-down. The text dot font size row gets no unit label.
      var ddTextDotFontSizeUnits = new Label()
      {
        Text = Localization.LocalizeString("mm", 1628),
        VerticalAlignment = VerticalAlignment.Bottom
      };

      var linetypeRadioButtonPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };

      linetypeRadioButtonPnl.Rows.Add(
        new TableRow(new TableCell(linetypeSeparator, true)));

      var patternRadioPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(15, 0, 0, 0),
      };
      patternRadioPnl.Rows.Add(new TableRow(new TableCell(patternRadioButton)));

      // Indents the note 35 pixels, 20 more than the radio button above it, so the note sits under
      // the button's text.
      var patternLabelPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(35, 0, 20, 0)
      };
      patternLabelPnl.Rows.Add(new TableRow(new TableCell(patternLabel)));

      var viewportRadioPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(15, 0, 0, 0)
      };

      viewportRadioPnl.Rows.Add(new TableRow(new TableCell(viewportRadioButton)));

      var viewportLabelPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(35, 0, 60, 0)
      };

      viewportLabelPnl.Rows.Add(new TableRow(new TableCell(viewportLabel)));

      var linetypePnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(0, 0, 0, 0)
      };

      linetypePnl.Rows.Add(new TableRow(new TableCell(linetypeRadioButtonPnl, true)));
      linetypePnl.Rows.Add(new TableRow(new TableCell(patternRadioPnl, true)));
      linetypePnl.Rows.Add(new TableRow(new TableCell(patternLabelPnl, true)));
      linetypePnl.Rows.Add(new TableRow(new TableCell(viewportRadioPnl, true)));
      linetypePnl.Rows.Add(new TableRow(new TableCell(viewportLabelPnl, true)));


      var lineWidthSeparatorPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };
      lineWidthSeparatorPnl.Rows.Add(new TableRow(new TableCell(lineWidthSeparator, true)));

      var scaleVlalueSelectorPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(20, 0, 20, 0)
      };
      scaleVlalueSelectorPnl.Rows.Add(new TableRow(new TableCell(scaleLabel), new TableCell(scaleStepper, true)));
      // Three cells: label, a scaled drop-down, and the trailing unit label aligned to the bottom.
      scaleVlalueSelectorPnl.Rows.Add(new TableRow(new TableCell(defaultLineWidth), new TableCell(ddDefaultMilliMeterValues, true), new TableCell(ddTextDotFontSizeUnits)));

      var lineWidthPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };
      lineWidthPnl.Rows.Add(new TableRow(new TableCell(lineWidthSeparatorPnl, true)));
      lineWidthPnl.Rows.Add(new TableRow(new TableCell(scaleVlalueSelectorPnl, true)));

      var nonScaleObjsSeparatorPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };
      nonScaleObjsSeparatorPnl.Rows.Add(new TableRow(new TableCell(nonScaleObjSeparator, true)));

      var nonScaleObjsPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(20, 0, 0, 0)
      };
      // The point and arrowhead rows each create their own new "mm" label, because a control can
      // have only one parent.
      nonScaleObjsPnl.Rows.Add(new TableRow(new TableCell(pointObjsLbl), new TableCell(pointObjs, true), new TableCell(new Label { Text = Localization.LocalizeString("mm", 1629), VerticalAlignment = VerticalAlignment.Bottom })));
      nonScaleObjsPnl.Rows.Add(new TableRow(new TableCell(arrowHeadSizeLbl), new TableCell(arrowHeadSize, true), new TableCell(new Label { Text = Localization.LocalizeString("mm", 1630), VerticalAlignment = VerticalAlignment.Bottom })));
      nonScaleObjsPnl.Rows.Add(new TableRow(new TableCell(textDotFontSizeLbl), new TableCell(ddTextDotFontSize, true)));

      var nonScaleObjsOuterPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };
      nonScaleObjsOuterPnl.Rows.Add(new TableRow(new TableCell(nonScaleObjsSeparatorPnl, true)));
      nonScaleObjsOuterPnl.Rows.Add(new TableRow(new TableCell(nonScaleObjsPnl, true)));

      var rightPnl = new TableLayout()
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(10, 0, 0, 0)
      };

      // Stacks the linetype block, the line width block and the non-scaling block in that order,
      // 10 pixels in from the left.
      rightPnl.Rows.Add(new TableRow(new TableCell(linetypePnl, true)));
      rightPnl.Rows.Add(new TableRow(new TableCell(lineWidthPnl, true)));
      rightPnl.Rows.Add(new TableRow(new TableCell(nonScaleObjsOuterPnl, true)));


      return new Panel { Content = rightPnl };
    }

    /// <summary>
    /// Builds the Visibility section: ten Show checkboxes, each bound to one view-model flag, and
    /// two text drop-downs, Notes and Filename. Both drop-downs use the TextOptions list but keep
    /// separate selected indexes.
    /// </summary>
    private static Panel VisibilityOptionsPanel()
    {
      var showSeparator = new LabelSeparator { Text = Localization.LocalizeString("Show", 1631) };

      var chkBackGroundColor = new CheckBox { Text = Localization.LocalizeString("Background Color", 1632) };
      // Each checkbox is bound through CheckedBinding, so checking or clearing it sets the
      // matching view-model flag directly.
      chkBackGroundColor.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.BackgroundColor);

      var chkBackgroundBitmap = new CheckBox { Text = @"Background Bitmap" };
      chkBackgroundBitmap.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.BackgroundBitmap);

      var chkWallpaper = new CheckBox { Text = Localization.LocalizeString("Wallpaper", 1633) };
      chkWallpaper.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.Wallpaper);

      var chkLights = new CheckBox { Text = Localization.LocalizeString("Lights", 1634) };
      chkLights.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.Lights);

      var chkClipPlanes = new CheckBox { Text = Localization.LocalizeString("Clipping Planes", 1635) };
      chkClipPlanes.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.ClippingPlanes);

      var chkSelectedObjects = new CheckBox { Text = Localization.LocalizeString("Only Selected Objects", 1636) };
      chkSelectedObjects.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.OnlySelectedObjects);

      var chkLockedObjects = new CheckBox { Text = Localization.LocalizeString("Locked Objects", 1637) };
      chkLockedObjects.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.LockedObjects);

      var chkGrid = new CheckBox { Text = @"Grid" };
      chkGrid.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.Grid);

      var chkGridAxes = new CheckBox { Text = @"Grid Axes" };
      chkGridAxes.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.GridAxes);

      var chkMargins = new CheckBox { Text = @"Margins" };
      chkMargins.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.Margins);

      var TextSeparator = new LabelSeparator { Text = Localization.LocalizeString("Text", 1638) };

      var notesLbl = new Label { Text = Localization.LocalizeString("Notes", 1639), VerticalAlignment = VerticalAlignment.Center };

      var ddTextOptionsNotes = new DropDown();
      // Notes and Filename share the same TextOptions item list. The notes pick is stored in
      // NotesTextOptionsSelectedIndex, independent of the filename pick.
      ddTextOptionsNotes.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.TextOptions);
      ddTextOptionsNotes.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.NotesTextOptionsSelectedIndex);

      var filenameLbl = new Label { Text = Localization.LocalizeString("Filename", 1640), VerticalAlignment = VerticalAlignment.Center };
      var ddTextOptionsFilename = new DropDown();
      ddTextOptionsFilename.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.TextOptions);
      // FilenameTextOptionsSelectedIndex is also bound to the preview's FileNameLocation in the
      // constructor, so this choice is passed to the preview as well.
      ddTextOptionsFilename.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.FilenameTextOptionsSelectedIndex);

      var ShowSeparatorPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(10, 0, 0, 0)
      };

      ShowSeparatorPnl.Rows.Add(new TableRow(new TableCell(showSeparator, true)));

      // Indents the checkboxes 35 pixels, 25 more than the Show separator above them.
      var ShowPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(35, 0, 0, 0)
      };

      // The checkboxes appear in this order, one per row, each stretched to the panel width.
      ShowPnl.Rows.Add(new TableRow(new TableCell(chkBackGroundColor, true)));
      ShowPnl.Rows.Add(new TableRow(new TableCell(chkBackgroundBitmap, true)));
      ShowPnl.Rows.Add(new TableRow(new TableCell(chkWallpaper, true)));
      ShowPnl.Rows.Add(new TableRow(new TableCell(chkLights, true)));
      ShowPnl.Rows.Add(new TableRow(new TableCell(chkClipPlanes, true)));
      ShowPnl.Rows.Add(new TableRow(new TableCell(chkSelectedObjects, true)));
      ShowPnl.Rows.Add(new TableRow(new TableCell(chkLockedObjects, true)));
      ShowPnl.Rows.Add(new TableRow(new TableCell(chkGrid, true)));
      ShowPnl.Rows.Add(new TableRow(new TableCell(chkGridAxes, true)));
      ShowPnl.Rows.Add(new TableRow(new TableCell(chkMargins, true)));

      var TextPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(10, 0, 0, 0)
      };

      TextPnl.Rows.Add(new TableRow(new TableCell(TextSeparator, true)));

      var TextContentPnl = new TableLayout
      {
        Spacing = new Size(10, 10),
        Padding = new Padding(35, 0, 30, 0)
      };
      // The labels keep their natural width and the drop-downs take the rest. The 30-pixel right
      // padding keeps the drop-downs short of the section edge.
      TextContentPnl.Rows.Add(new TableRow(new TableCell(notesLbl, false), new TableCell(ddTextOptionsNotes, true)));
      TextContentPnl.Rows.Add(new TableRow(new TableCell(filenameLbl, false), new TableCell(ddTextOptionsFilename, true)));

      var rightPnl = new TableLayout
      {
        Spacing = new Size(10, 10)
      };

      rightPnl.Rows.Add(new TableRow(new TableCell(ShowSeparatorPnl, true)));
      rightPnl.Rows.Add(new TableRow(new TableCell(ShowPnl, true)));
      rightPnl.Rows.Add(new TableRow(new TableCell(TextPnl, true)));
      rightPnl.Rows.Add(new TableRow(new TableCell(TextContentPnl, true)));
      // A scaled empty last row takes any leftover height, so the rows above keep their natural
      // size instead of stretching.
      rightPnl.Rows.Add(new TableRow(new TableCell(null, true)));

      return new Panel
      {
        Content = rightPnl
      };
    }

  }
}
