/*
 * Builds the print dialog's destination-options panel as nested Eto TableLayouts and returns it as
 * a single Panel. Most controls take their values, choices, visibility and enabled state from
 * PrintOptionsViewModel through data-context bindings, so the view model drives what shows at any
 * moment. The showPrinterDestinations flag picks between two assemblies. With it set, the panel
 * adds a printer list, image-size fields, copies and a properties button. Without it, only sheet
 * size, orientation, output type and color appear. Two unit dropdown handlers reset the decimal
 * places and step size of their paired numeric fields, and the method writes to the shared
 * ViewModel member at its start and, in printer mode, at its end.
 */
using System;
using System.Drawing;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Padding = Eto.Drawing.Padding;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms.ViewModels;
using Rhino.UI.ObjectProperties;

namespace Rhino.UI.Forms
{
  partial class PrintInterfaceTable : TableLayout
  {
    /// <summary>
    /// Creates a new, independent control tree on every call. None of the BindDataContext bindings
    /// resolve until an ancestor's DataContext is a PrintOptionsViewModel, and this method never
    /// sets one. Each control ends up under at most one parent, because Eto allows a control only a
    /// single container.
    /// </summary>
    static Panel DestinationOptionsPanel(bool showPrinterDestinations)
    {
      // The mode flag goes onto the view model before any control is built, so the view model
      // holds the same mode as the layout this call assembles.
      ViewModel.ShowHardwareDestinationControls = showPrinterDestinations;

      var spacing = new Eto.Drawing.Size(8, 8);
      var padding = new Padding(0, 4, 0, 4);

      // Printer picker: it lists PrinterDescriptions and keeps its selection in
      // PrinterSelectedIndex. Only the printer-mode root places it in the layout.
      var mru_list = new DropDown().BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.PrinterDescriptions);
      mru_list.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.PrinterSelectedIndex);

      var ns_img_width_label = new Label { Text = Localization.LocalizeString("Width", 737) };
      var ns_img_height_label = new Label { Text = Localization.LocalizeString("Height", 762) };
      var mru_list_label = new Label { Text = Localization.LocalizeString("Resolution", 763) };

      // Starts at 2 decimal places, but the units handler below replaces this with 0 or the
      // document precision whenever the unit selection changes.
      var ns_img_height = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 2, Increment = 0.1, MinValue = 0.1, Width = 65, WantReturn = true, ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging }
        .BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.ImageHeight);
      var ns_img_width = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 2, Increment = 0.1, MinValue = 0.1, Width = 65, WantReturn = true, ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging }
        .BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.ImageWidth);

      var dd_resolution_presets = new DropDown().BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.ResolutionPresets);
      dd_resolution_presets.BindDataContext(c => c.SelectedIndex, (PrintOptionsViewModel m) => m.ResolutionPresetsSelectedIndex);

      var dd_image_size_units = new DropDown().BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.CustomPaperSizeUnitList);
      dd_image_size_units.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.ImageUnitsSelectedIndex);
      // Keeps the width and height fields' display precision in step with the chosen image unit.
      dd_image_size_units.SelectedIndexChanged += (sender, args) =>
      {
        // Eto reports -1 when nothing is selected, for example while the data store is being
        // replaced, so there is no unit to adapt to.
        if (dd_image_size_units.SelectedIndex < 0)
          return;

        var doc_precision = GetStepperPrecision();
        // The last entry of the shared unit list is treated as "unitless". With a five-entry list,
        // index 4 switches both fields to whole numbers with a step of 1, and indexes 0 to 3 use
        // the document precision with a 0.1 step. The index is read from the view model, not from
        // the dropdown.
        if (ViewModel.ImageUnitsSelectedIndex == ViewModel.CustomPaperSizeUnitList.Count() - 1)
        {
          // Unitless
          ns_img_width.DecimalPlaces = 0;
          ns_img_width.Increment = 1;
          ns_img_height.DecimalPlaces = 0;
          ns_img_height.Increment = 1;
        }
        else
        {
          // Assignments are skipped when both fields already show the document precision, so
          // switching between two real units leaves the fields untouched.
          if (ns_img_width.DecimalPlaces != doc_precision || ns_img_height.DecimalPlaces != doc_precision)
          {
            ns_img_width.DecimalPlaces = doc_precision;
            ns_img_width.Increment = 0.1;
            ns_img_height.DecimalPlaces = doc_precision;
            ns_img_height.Increment = 0.1;
          }
        }
      };

      // Image resolution entry, at least 1 with one decimal place. It is used only inside
      // image_panel.
      var ns_image_resolution = new NumericUpDownWithUnitParsing(true) { MinValue = 1, DecimalPlaces = 1, WantReturn = true, ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging };
      ns_image_resolution.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.ImageResolution);
      // Shares ResolutionDots and ResolutionDotsSelectedIndex with resolution_dots_dropdown
      // further down, so both dropdowns reflect the same view-model choice.
      var dd_image_dpi_or_ppi = new DropDown()
        .BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.ResolutionDots)
        .BindDataContext(c => c.SelectedIndex, (PrintOptionsViewModel m) => m.ResolutionDotsSelectedIndex);

      var unit_image_panel = new TableLayout { Spacing = spacing }
        .WithRow(ns_img_width, dd_image_size_units);
      var img_owidth_panel = new TableLayout { Spacing = spacing }
        .WithRow(ns_img_height, new TableCell());
      var image_unit_panel = new TableLayout { Spacing = spacing }
        .WithRow(dd_resolution_presets);
      var image_resolution_panel = new TableLayout { Spacing = spacing }
        .WithRow(ns_image_resolution, dd_image_dpi_or_ppi);

      // Image-destination block. The "Resolution" label sits beside the presets dropdown, and the
      // null first cell of the last row puts the numeric resolution field under that dropdown
      // without a label of its own. The whole block appears only while
      // ShowDestinationImageControls is true.
      var image_panel = new TableLayout { Spacing = spacing, Padding = padding }
        .WithRow(ns_img_width_label, unit_image_panel)
        .WithRow(ns_img_height_label, img_owidth_panel)
        .WithRow(mru_list_label, image_unit_panel)
        .WithRow(null, image_resolution_panel)
        .BindDataContext((TableLayout c) => c.Visible, (PrintOptionsViewModel m) => m.ShowDestinationImageControls);

      var scale_to_layout_page_size_button = new CheckBox
      {
        Text = Localization.LocalizeString("Use layout page size", 765),
      }.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.UseLayoutSizeForPdfPageSize);

      // Enabled and visible are bound to separate properties. The visibility path runs through
      // SelectedPrinter, so the checkbox shows only when that printer reports IsRhinoPdf.
      scale_to_layout_page_size_button
        .BindDataContext(_ => _.Enabled, (PrintOptionsViewModel m) => m.EnableUseLayoutSizeControls)
        .BindDataContext(_ => _.Visible, (PrintOptionsViewModel m) => m.SelectedPrinter.IsRhinoPdf);

      var page_size_label = new Label { Text = Localization.LocalizeString("Size", 785), VerticalAlignment = VerticalAlignment.Center };
      // The page-size list, its enabled state and the custom size fields below all read from
      // SelectedPrinter, so they follow whichever printer the view model currently holds.
      var mru_page_sizes = new DropDown().BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.SelectedPrinter.PageDescriptions);
      mru_page_sizes.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.SelectedPrinter.EnablePaperSize);
      mru_page_sizes.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.PageSizeSelectedIndex);

      var manage_custom_page_sizes_button = new Button { Text = Localization.LocalizeString("Manage...", 4947) };
      manage_custom_page_sizes_button.ToolTip = Localization.LocalizeString("Manage custom page collection", 4948);
      // Opening the custom sheet-size manager is left entirely to the view model.
      manage_custom_page_sizes_button.Click += (_, _) => { ViewModel.OpenManageCustomSheetSizes(); };
      manage_custom_page_sizes_button.BindDataContext(_ => _.Visible, (PrintOptionsViewModel m) => m.ShowManageCustomSheetSizesButton);

      var page_size_panel = new TableLayout { Spacing = new Eto.Drawing.Size(6, 0) }
        .WithRow(mru_page_sizes, manage_custom_page_sizes_button);

      var ns_custom_width = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 1, Increment = 0.1, MinValue = 0.01, Width = 65, WantReturn = true, ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging }
        .BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.CustomPaperWidthBinding);
      ns_custom_width.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.SelectedPrinter.EnablePaperSize);

      var x_label = new Label { Text = Localization.LocalizeString("x", 1595) };
      var ns_custom_height = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 1, Increment = 0.1, MinValue = 0.1, Width = 65, WantReturn = true, ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging }
        .BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.CustomPaperHeightBinding);
      ns_custom_height.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.SelectedPrinter.EnablePaperSize);

      var custom_page_size_units = new DropDown().BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.CustomPaperSizeUnitList);
      custom_page_size_units.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.CustomPaperSizeUnitsSelectedIndex);
      custom_page_size_units.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.SelectedPrinter.EnablePaperSize);
      // Same unitless-versus-document-precision rule as the image units handler. This one has no
      // index guard or precision comparison, so it reassigns both fields on every change.
      custom_page_size_units.SelectedIndexChanged += (sender, args) =>
      {
        var doc_precision = GetStepperPrecision();
        if (ViewModel.CustomPaperSizeUnitsSelectedIndex == ViewModel.CustomPaperSizeUnitList.Count() - 1)
        {
          // Unitless
          ns_custom_width.DecimalPlaces = 0;
          ns_custom_width.Increment = 1;
          ns_custom_height.DecimalPlaces = 0;
          ns_custom_height.Increment = 1;
        }
        else
        {
          ns_custom_width.DecimalPlaces = doc_precision;
          ns_custom_width.Increment = 0.1;
          ns_custom_height.DecimalPlaces = doc_precision;
          ns_custom_height.Increment = 0.1;
        }
      };

      // A single row reading width × height units, shown only while ShowCustomPaperSizeControls is
      // true.
      var custom_page_size_panel = new TableLayout { Spacing = spacing, Padding = new Padding(0, 6) }
        .WithRow(ns_custom_width, x_label, ns_custom_height, custom_page_size_units)
        .BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.ShowCustomPaperSizeControls);

      var sheet_size_panel = new TableLayout { Spacing = new Eto.Drawing.Size(10, 5), Padding = new Padding(0, 0) }
        .WithRow(page_size_label, page_size_panel)
        .WithRow(null, custom_page_size_panel)
        .WithRow(null, scale_to_layout_page_size_button);

      // Only in printer mode does the sheet block hide along with
      // ShowNonImageRelatedDestinationOptions. In the other mode it stays visible.
      if (showPrinterDestinations)
        sheet_size_panel.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.ShowNonImageRelatedDestinationOptions);

      var resolution_label = new Label { Text = Localization.LocalizeString("Resolution", 786), VerticalAlignment = VerticalAlignment.Center };
      var ns_resolution = new NumericUpDownWithUnitParsing(true) { MinValue = 1, DecimalPlaces = 1, WantReturn = true, ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging };
      ns_resolution.ValueBinding.BindDataContext((PrintOptionsViewModel m) => m.Resolution);
      var resolution_dots_dropdown = new DropDown().BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.ResolutionDots);
      resolution_dots_dropdown.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.ResolutionDotsSelectedIndex);
      var resolution_panel = new TableLayout { Spacing = new Eto.Drawing.Size(10, 10) }
        .WithRow(ns_resolution, resolution_dots_dropdown);
      resolution_panel.BindDataContext((TableLayout c) => c.Visible, (PrintOptionsViewModel m) => m.SelectedPrinter.ShowResolutionControls);
      resolution_label.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.SelectedPrinter.ShowResolutionControls);

      // Appended after the visibility binding, so the resolution row hides with the rest of the
      // sheet block. The label and the fields also hide on their own through
      // ShowResolutionControls.
      sheet_size_panel.WithRow(resolution_label, resolution_panel);

      var print_destination_panel = new TableLayout { Spacing = new Eto.Drawing.Size(0, 10) };

      // In printer mode, sheet_size_panel is wrapped here. Otherwise this layout stays empty and
      // unused, and the non-printer root places sheet_size_panel directly, because one control
      // cannot sit in two parents.
      if (showPrinterDestinations)
      {
        print_destination_panel.WithRow(sheet_size_panel);
        print_destination_panel.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.ShowNonImageRelatedDestinationOptions);

      }

      // Visible per the selected printer, but it only enters the layout in the Windows
      // printer-mode branch below.
      var printer_properties_button = new Button { Text = Localization.LocalizeString("Properties", 3138) };
      printer_properties_button.Click += (sender, args) => { ViewModel.ShowHardwareProperties(); };
      printer_properties_button.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.SelectedPrinter.ShowHardwarePropertiesButton);

      var orientation_label = new Label { TextAlignment = TextAlignment.Left, Text = Localization.LocalizeString("Orientation", 787) };

      var portrait_radio = new RadioButton
      {
        Text = Localization.LocalizeString("Portrait", 1593),
      };
      portrait_radio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.Portrait);
      portrait_radio.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.EnableOrientationControls);

      // Passing portrait_radio as the controller puts both radios in one group, so checking one
      // unchecks the other. Both are bound to separate Portrait and LandScape properties.
      var landscape_radio = new RadioButton(portrait_radio)
      {
        Text = Localization.LocalizeString("Landscape", 1594),
      };
      landscape_radio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.LandScape);
      landscape_radio.BindDataContext(c => c.Enabled, (PrintOptionsViewModel m) => m.EnableOrientationControls);

      var orientation_panel = new TableLayout { Padding = new Padding(0, 0, 0, 0), Spacing = new Eto.Drawing.Size(0, 5) };
      // There are three first-row shapes. Without printers, the portrait radio stands alone. On
      // Windows, a null cell acts as a stretching spacer that pushes the properties button right.
      // On other platforms, the spacer is kept but the button is not added.
      if (!showPrinterDestinations)
      {
        orientation_panel.WithRow(portrait_radio);
      }
      else if (HostUtils.RunningOnWindows)
      {
        orientation_panel.WithRow(portrait_radio, null, printer_properties_button);
      }
      else
      {
        orientation_panel.WithRow(portrait_radio, null);
      }

      orientation_panel.WithRow(landscape_radio);

      var orientation_panel2 = new TableLayout { Spacing = new Eto.Drawing.Size(0, 5) };
      orientation_panel2.Rows.Add(orientation_label);
      orientation_panel2.Rows.Add(orientation_panel);
      // Label and radios are grouped so that ShowPortraitOrLandscapeControls hides them together.
      orientation_panel2.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.ShowPortraitOrLandscapeControls);

      // GroupGap top padding separates this group from the sheet block. Its visibility uses the
      // same flag as the sheet block, including in non-printer mode.
      var print_options_panel = new TableLayout { Padding = new Padding(0, GroupGap, 0, 0) };
      print_options_panel.Rows.Add(orientation_panel2);
      print_options_panel.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.ShowNonImageRelatedDestinationOptions);

      var copies_and_properties_panel = new TableLayout { Spacing = new Eto.Drawing.Size(10, 6), Padding = new Padding(0, 5, 0, 0) };

      if (showPrinterDestinations)
      {
        var copies_label = new Label { Text = Localization.LocalizeString("Copies", 788) };
        // Whole numbers only, from 1 up to int.MaxValue. Copies share their visibility with the
        // hardware properties button, so both appear for the same printers.
        var copies = new NumericUpDownWithUnitParsing(true) { MinValue = 1, MaxValue = 2147483647, DecimalPlaces = 0, Width = 50 }
          .BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.Copies);
        copies_and_properties_panel.WithRow(copies_label, copies, null);
        copies_and_properties_panel.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.SelectedPrinter.ShowHardwarePropertiesButton);

        print_options_panel.Rows.Add(copies_and_properties_panel);
      }

      var pageOutputLabel = new Label { TextAlignment = TextAlignment.Left, Text = Localization.LocalizeString("Output type", 789) };
      pageOutputLabel.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.ShowRasterVectorControls);

      var vectorRadio = new RadioButton
      {
        Text = Localization.LocalizeString("Vector output", 790),
      };
      vectorRadio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.VectorOutput);

      var rasterRadio = new RadioButton(vectorRadio)
      {
        Text = Localization.LocalizeString("Raster output", 924),
      };
      // Joined to vectorRadio's group. Its checked state is bound to the negation of VectorOutput,
      // so one view-model flag drives both radios.
      rasterRadio.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => !m.VectorOutput);

      var pageOutputPanel = new TableLayout { Padding = new Padding(0, 0, 0, 0), Spacing = new Eto.Drawing.Size(0, 5) };
      pageOutputPanel.WithRow(vectorRadio);
      pageOutputPanel.WithRow(rasterRadio);
      pageOutputPanel.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.ShowRasterVectorControls);

      var pageOutputPanel2 = new TableLayout { Spacing = new Eto.Drawing.Size(0, 5), Padding = new Padding(0, GroupGap, 0, 0) };
      pageOutputPanel2.WithRow(pageOutputLabel);
      pageOutputPanel2.WithRow(pageOutputPanel);
      // The output-type group hides with the other non-image destination options. Its inner label
      // and radios also hide on ShowRasterVectorControls.
      pageOutputPanel2.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.ShowNonImageRelatedDestinationOptions);

      var outputColorLabel = new Label { TextAlignment = TextAlignment.Left, Text = Localization.LocalizeString("Output color", 1303) };
      var printColorRadio = new RadioButton
      {
        Text = Localization.LocalizeString("Print color", 1557),
      };
      // The control side of each color binding is wrapped in AfterDelay with 0.5 seconds, so
      // Checked changes reach PrintColor, DisplayColor or BlackAndWhite only after that delay.
      printColorRadio.BindDataContext(Binding.Property((RadioButton c) => c.Checked).AfterDelay(0.5, true),
         Binding.Property((PrintOptionsViewModel m) => m.PrintColor));

      // Constructed with printColorRadio as controller, as is the black-and-white radio, making
      // the three color choices mutually exclusive.
      var displayColorRadio = new RadioButton(printColorRadio)
      {
        Text = Localization.LocalizeString("Display color", 1592),
      };
      displayColorRadio.BindDataContext(Binding.Property((RadioButton c) => c.Checked).AfterDelay(0.5, true),
        Binding.Property((PrintOptionsViewModel m) => m.DisplayColor));

      var blackWhiteRadio = new RadioButton(printColorRadio)
      {
        Text = Localization.LocalizeString("Black and white", 1596),
      };
      blackWhiteRadio.BindDataContext(Binding.Property((RadioButton c) => c.Checked).AfterDelay(0.5, true),
        Binding.Property((PrintOptionsViewModel m) => m.BlackAndWhite));

      var print_color_layout_panel = new TableLayout { Padding = new Padding(0, 0, 0, 0), Spacing = new Eto.Drawing.Size(0, 5) };
      print_color_layout_panel.WithRow(printColorRadio);
      print_color_layout_panel.WithRow(displayColorRadio);
      print_color_layout_panel.WithRow(blackWhiteRadio);

      // The color group has no visibility binding, so it shows in both modes whenever the panel
      // does.
      var print_color_panel = new TableLayout { Spacing = new Eto.Drawing.Size(0, 5), Padding = new Padding(0, GroupGap, 0, 0) };
      print_color_panel.WithRow(outputColorLabel);
      print_color_panel.WithRow(print_color_layout_panel);

      Panel root;
      // The printer-mode root stacks the printer list, the image block, the wrapped sheet block,
      // orientation with copies, output type and color, in that order.
      if (showPrinterDestinations)
      {
        root = new Panel();
        root.Content = new TableLayout
        {
          Spacing = new Eto.Drawing.Size(0, 5),
          Padding = new Padding(0, 2, 0, 0)
        }
        .WithRow(mru_list)
        .WithRow(image_panel)
        .WithRow(print_destination_panel)
        .WithRow(print_options_panel)
        .WithRow(pageOutputPanel2)
        .WithRow(print_color_panel);

        // Runs after the layout is built. When the selected printer shows image controls, the view
        // model's printer selection is set to index 1.
        if (ViewModel.SelectedPrinter.ShowImageControls)
          ViewModel.PrinterSelectedIndex = 1;
      }
      else
      {
        // The non-printer root has no printer list, image block, copies or properties button, and
        // its sheet block carries no visibility binding.
        root = new Panel();
        root.Content = new TableLayout
        {
          Spacing = new Eto.Drawing.Size(0, 6)
        }
        .WithRow(sheet_size_panel)
        .WithRow(print_options_panel)
        .WithRow(pageOutputPanel2)
        .WithRow(print_color_panel);
      }

      return root;
    }
  }
}
