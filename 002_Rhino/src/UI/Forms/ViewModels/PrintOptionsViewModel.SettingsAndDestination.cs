/*
 * Holds the destination and persisted-settings part of the print options view model. The
 * constructor builds the list of output destinations and then restores the last session's choices
 * from PersistentSettings; SaveSettings writes them back under the same keys. Update points the
 * model at a document and lists its views. Most destination properties pass straight through to
 * the selected PrinterDefinition. Every change that alters the printed page ends in
 * InvalidatePreview, so the preview redraws. Properties that are derived from the printer are
 * re-announced together by RaiseDestinationChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Eto.Forms;
using Rhino.Display;
using Rhino.FileIO;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;

namespace Rhino.UI.Forms.ViewModels
{
  /// <summary>
  /// View model of the print, PDF and SVG dialogs: destination, sheet, view and scale, margins,
  /// line widths, visibility and the layouts to print. Every value that changes the output raises
  /// PreviewImageSerialNumber, which the preview watches; BuildViewCaptureSettings turns the values
  /// into the host's capture settings.
  /// </summary>
  internal partial class PrintOptionsViewModel : ViewModel
  {
    /// <summary>
    /// The settings store passed to the constructor.
    /// </summary>
    private readonly PersistentSettings m_settings;
    /// <summary>
    /// Index 0 is always Rhino PDF. When printers are shown, index 1 is Image file and the host's
    /// printers follow. The persisted PrinterIndex is a position in this list, so its meaning
    /// depends on showPrinters.
    /// </summary>
    private readonly List<PrinterDefinition> m_printers = new List<PrinterDefinition>();
    /// <summary>
    /// Kept within 0..Count-1 by the clamp in LoadSettings and the guard in PrinterSelectedIndex.
    /// The list always holds the PDF entry, so SelectedPrinter can always index it.
    /// </summary>
    private int m_printer_index;

    /// <summary>Units offered for custom sheet, image size and offsets; the last one is unitless (pixels).</summary>
    private static readonly UnitSystem[] g_size_units = { UnitSystem.Millimeters, UnitSystem.Centimeters, UnitSystem.Inches, UnitSystem.None };
    /// <summary>
    /// Entry 0 is a value of 0, which the list shows as "Custom". Presets are matched by exact
    /// value with Array.IndexOf, so 150 gives index 2 and 200 gives -1.
    /// </summary>
    private static readonly double[] g_resolution_presets = { 0, 72, 150, 300, 600 };
    private static readonly double[] g_default_line_widths = { 0.1, 0.13, 0.18, 0.25, 0.35, 0.5, 0.7, 1.0 };

    /// <param name="settings">Where the dialog keeps its choices between sessions.</param>
    /// <param name="showPrinters">True for the print dialog: the hardware printers are listed after
    /// the PDF and image destinations. The export dialogs only write PDF or vector pages.</param>
    public PrintOptionsViewModel(PersistentSettings settings, bool showPrinters)
    {
      m_settings = settings;
      // The PDF destination is added whatever showPrinters is, so the list is never empty.
      // InvalidatePreview is handed to each definition so it can request a redraw.
      var pdf = new PrinterDefinition(LOC.STR("Rhino PDF"), settings, InvalidatePreview) { IsRhinoPdf = true, EnablePaperSize = true, ShowResolutionControls = true };
      m_printers.Add(pdf);
      ShowHardwareDestinationControls = showPrinters;
      if (showPrinters)
      {
        // Only the print dialog offers image output.
        m_printers.Add(new PrinterDefinition(LOC.STR("Image file"), settings, InvalidatePreview) { ShowImageControls = true });
        // Hardware printers are listed in the order the host reports them.
        foreach (var name in HostUtils.GetPrinterNames())
          m_printers.Add(new PrinterDefinition(name, settings, InvalidatePreview) { EnablePaperSize = true, ShowHardwarePropertiesButton = true });
      }
      // This runs last because it clamps the index against the full list and then writes into
      // SelectedPrinter.
      LoadSettings(settings);
    }

    /// <summary>The older layout (MainBody) builds the model for one document at once.</summary>
    public PrintOptionsViewModel(uint documentRuntimeSerialNumber, PersistentSettings settings)
      : this(settings, true)
    {
      // Passes false, so the selected-objects-only option stays as it was loaded.
      Update(documentRuntimeSerialNumber, settings, false);
    }

    public uint DocumentSerialNumber { get; private set; }
    /// <summary>
    /// Resolved again on every read. Update treats a null result as "no document" and lists no
    /// views.
    /// </summary>
    private RhinoDoc Doc => RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);

    #region settings
    private void LoadSettings(PersistentSettings s)
    {
      if (s == null)
        return;
      // Clamp example: a stored 7 with three destinations gives 2, and -1 gives 0. The clamp must
      // run before the next lines read SelectedPrinter.
      m_printer_index = Math.Max(0, Math.Min(s.GetInteger("PrinterIndex", 0), m_printers.Count - 1));
      // Orientation and sheet index are stored on the selected printer, not in fields of this
      // class.
      SelectedPrinter.IsPortraitOrientation = s.GetBool("Portrait", true);
      SelectedPrinter.SelectedPageIndex = s.GetInteger("PageSizeIndex", 0);
      m_vector_output = s.GetBool("VectorOutput", true);
      // The stored integer is cast straight to the enum, with no range check.
      m_color_mode = (ViewCaptureSettings.ColorMode)s.GetInteger("ColorMode", (int)ViewCaptureSettings.ColorMode.PrintColor);
      m_resolution = s.GetDouble("Resolution", 300);
      m_image_resolution = s.GetDouble("ImageResolution", 72);
      // A resolution that is not a preset gives IndexOf -1, and Max turns that into 0 ("Custom").
      // For example, 72 gives index 1.
      m_resolution_preset_index = Math.Max(0, Array.IndexOf(g_resolution_presets, m_image_resolution));
      m_image_width = s.GetDouble("ImageWidth", 1920);
      m_image_height = s.GetDouble("ImageHeight", 1080);
      // The default is the last unit index, which is UnitSystem.None and is shown as Pixels.
      m_image_units_index = s.GetInteger("ImageUnits", g_size_units.Length - 1);
      // The defaults 210 × 297 with unit index 0 (millimeters) are the same values as the Custom
      // entry in RhinoPdfPageSizes.
      m_custom_width = s.GetDouble("CustomWidth", 210);
      m_custom_height = s.GetDouble("CustomHeight", 297);
      m_custom_units_index = s.GetInteger("CustomUnits", 0);
      m_use_layout_size = s.GetBool("UseLayoutSize", true);
      m_margin_left = s.GetDouble("MarginLeft", 0);
      m_margin_top = s.GetDouble("MarginTop", 0);
      m_margin_right = s.GetDouble("MarginRight", 0);
      m_margin_bottom = s.GetDouble("MarginBottom", 0);
      m_centered = s.GetBool("Centered", true);
      m_scale_to_fit = s.GetBool("ScaleToFit", true);
      m_line_width_scale = s.GetDouble("LineWidthScale", 1);
      m_default_line_width_index = s.GetInteger("DefaultLineWidth", 2);
      m_match_pattern_definition = s.GetBool("MatchPatternDefinition", true);
      m_background_color = s.GetBool("DrawBackground", false);
      m_locked_objects = s.GetBool("DrawLockedObjects", true);
      m_notes_location = s.GetInteger("NotesLocation", 0);
      m_filename_location = s.GetInteger("FilenameLocation", 0);
      m_destination_expanded = s.GetBool("DestinationExpanded", true);
      m_view_expanded = s.GetBool("ViewExpanded", true);
      m_margins_expanded = s.GetBool("MarginsExpanded", false);
      m_linetypes_expanded = s.GetBool("LinetypesExpanded", false);
      m_visibility_expanded = s.GetBool("VisibilityExpanded", false);
      m_printer_details_expanded = s.GetBool("PrinterDetailsExpanded", false);
      m_show_print_log = s.GetBool("ShowPrintLog", false);
    }

    /// <summary>
    /// Uses exactly the keys that LoadSettings reads, so a new setting needs a line in both
    /// methods. Orientation and sheet index are read back from the selected printer.
    /// </summary>
    public void SaveSettings(PersistentSettings s)
    {
      if (s == null)
        return;
      s.SetInteger("PrinterIndex", m_printer_index);
      s.SetBool("Portrait", Portrait);
      s.SetInteger("PageSizeIndex", PageSizeSelectedIndex);
      s.SetBool("VectorOutput", m_vector_output);
      s.SetInteger("ColorMode", (int)m_color_mode);
      s.SetDouble("Resolution", m_resolution);
      s.SetDouble("ImageResolution", m_image_resolution);
      s.SetDouble("ImageWidth", m_image_width);
      s.SetDouble("ImageHeight", m_image_height);
      s.SetInteger("ImageUnits", m_image_units_index);
      s.SetDouble("CustomWidth", m_custom_width);
      s.SetDouble("CustomHeight", m_custom_height);
      s.SetInteger("CustomUnits", m_custom_units_index);
      s.SetBool("UseLayoutSize", m_use_layout_size);
      s.SetDouble("MarginLeft", m_margin_left);
      s.SetDouble("MarginTop", m_margin_top);
      s.SetDouble("MarginRight", m_margin_right);
      s.SetDouble("MarginBottom", m_margin_bottom);
      s.SetBool("Centered", m_centered);
      s.SetBool("ScaleToFit", m_scale_to_fit);
      s.SetDouble("LineWidthScale", m_line_width_scale);
      s.SetInteger("DefaultLineWidth", m_default_line_width_index);
      s.SetBool("MatchPatternDefinition", m_match_pattern_definition);
      s.SetBool("DrawBackground", m_background_color);
      s.SetBool("DrawLockedObjects", m_locked_objects);
      s.SetInteger("NotesLocation", m_notes_location);
      s.SetInteger("FilenameLocation", m_filename_location);
      s.SetBool("DestinationExpanded", m_destination_expanded);
      s.SetBool("ViewExpanded", m_view_expanded);
      s.SetBool("MarginsExpanded", m_margins_expanded);
      s.SetBool("LinetypesExpanded", m_linetypes_expanded);
      s.SetBool("VisibilityExpanded", m_visibility_expanded);
      s.SetBool("PrinterDetailsExpanded", m_printer_details_expanded);
      s.SetBool("ShowPrintLog", m_show_print_log);
    }

    /// <summary>
    /// Points the model at a document: lists its views and layouts and selects the active view.
    /// </summary>
    public void Update(uint documentRuntimeSerialNumber, PersistentSettings settings, bool forceSelectedObjectsOnly)
    {
      DocumentSerialNumber = documentRuntimeSerialNumber;
      var doc = Doc;
      var names = new List<ImageListItem>();
      // The list is rebuilt in the same order as names, so a position in ViewAndLayoutNames is
      // also a position in m_views.
      m_views.Clear();
      if (doc != null)
      {
        foreach (var view in doc.Views)
        {
          m_views.Add(view);
          var page = view as RhinoPageView;
          // Layouts show their page name and other views show their main viewport name. Tag
          // carries the view's runtime serial number.
          names.Add(new ImageListItem { Text = page != null ? page.PageName : view.MainViewport.Name, Tag = view.RuntimeSerialNumber });
        }
      }
      ViewAndLayoutNames = names;
      // IndexOf gives -1 when there is no document or the active view is not in the list.
      int active = doc == null ? -1 : m_views.IndexOf(doc.Views.ActiveView);
      m_selected_view_index = active < 0 ? (m_views.Any() ? 0 : -1) : active;
      // Only ever forces the option on; false leaves the current choice untouched.
      if (forceSelectedObjectsOnly)
        OnlySelectedObjects = true;
      RaisePropertyChanged(nameof(SelectedViewIndex));
      // This depends on the selected view, which may just have changed.
      RaisePropertyChanged(nameof(EnableUseLayoutSizeControls));
      InvalidatePreview();
    }

    /// <summary>The dialog closed without Cancel: the printer takes the chosen sheet, and the
    /// Layouts panel's selection is used up.</summary>
    public void OnClose()
    {
      // Hands the chosen sheet and orientation to the printer.
      SelectedPrinter.UpdateActivePrinter();
      // Clearing this means a later opening does not reuse the Layouts panel's selection.
      LayoutsPanelSelections = null;
    }
    #endregion

    #region preview and expanders
    /// <summary>
    /// The number itself means nothing. Only the change is watched.
    /// </summary>
    private int m_preview_image_serial_number;
    public int PreviewImageSerialNumber
    {
      get => m_preview_image_serial_number;
      set => SetProperty(value, ref m_preview_image_serial_number, nameof(PreviewImageSerialNumber));
    }

    /// <summary>Tells the preview that the printed page changed.</summary>
    public void InvalidatePreview() => PreviewImageSerialNumber = m_preview_image_serial_number + 1;

    /// <summary>
    /// These only remember which expanders are open. They are persisted but never redraw the
    /// preview.
    /// </summary>
    private bool m_destination_expanded, m_view_expanded, m_margins_expanded, m_linetypes_expanded, m_visibility_expanded, m_printer_details_expanded;
    public bool DestinationSettingsExpanderExpandedState { get => m_destination_expanded; set => SetProperty(value, ref m_destination_expanded, nameof(DestinationSettingsExpanderExpandedState)); }
    public bool ViewAndOutputScaleExpanderExpandedState { get => m_view_expanded; set => SetProperty(value, ref m_view_expanded, nameof(ViewAndOutputScaleExpanderExpandedState)); }
    public bool MarginsAndPositionExpanderExpandedState { get => m_margins_expanded; set => SetProperty(value, ref m_margins_expanded, nameof(MarginsAndPositionExpanderExpandedState)); }
    public bool LinetypesAndLineWidthsExpanderExpandedState { get => m_linetypes_expanded; set => SetProperty(value, ref m_linetypes_expanded, nameof(LinetypesAndLineWidthsExpanderExpandedState)); }
    public bool VisibilityExpanderExpandedState { get => m_visibility_expanded; set => SetProperty(value, ref m_visibility_expanded, nameof(VisibilityExpanderExpandedState)); }
    public bool PrinterDetailsExpanderExpandedState { get => m_printer_details_expanded; set => SetProperty(value, ref m_printer_details_expanded, nameof(PrinterDetailsExpanderExpandedState)); }

    private bool m_show_print_log;
    public bool ShowPrintLog { get => m_show_print_log; set => SetProperty(value, ref m_show_print_log, nameof(ShowPrintLog)); }
    #endregion

    #region destination
    public bool ShowHardwareDestinationControls { get; set; }

    /// <summary>
    /// Valid because m_printer_index is kept inside the list's range.
    /// </summary>
    public PrinterDefinition SelectedPrinter => m_printers[m_printer_index];
    /// <summary>
    /// A new list is built on every read.
    /// </summary>
    public List<ImageListItem> PrinterDescriptions => m_printers.Select(p => p.Description).ToList();

    public int PrinterSelectedIndex
    {
      get => m_printer_index;
      set
      {
        // An index out of range is ignored, and nothing is raised.
        if (value < 0 || value >= m_printers.Count)
          return;
        // The orientation is captured before switching and reapplied after Reset. This keeps
        // portrait or landscape across a change of destination, whatever Reset does to it.
        bool portrait = SelectedPrinter.IsPortraitOrientation;
        m_printer_index = value;
        SelectedPrinter.Reset();
        SelectedPrinter.IsPortraitOrientation = portrait;
        // Makes sure a sheet is selected on the new destination.
        if (SelectedPrinter.SelectedPageIndex < 0)
          SelectedPrinter.SelectedPageIndex = 0;
        RaiseDestinationChanged();
      }
    }

    /// <summary>Everything shown for a destination depends on the printer, so those bindings read again.</summary>
    private void RaiseDestinationChanged()
    {
      // Every property derived from SelectedPrinter must be in this list, or its binding keeps the
      // old destination's value.
      foreach (var name in new[] { nameof(PrinterSelectedIndex), nameof(SelectedPrinter), nameof(ShowDestinationImageControls), nameof(ShowNonImageRelatedDestinationOptions),
                                   nameof(ShowRasterVectorControls), nameof(ShowPortraitOrLandscapeControls), nameof(ShowManageCustomSheetSizesButton), nameof(EnableOrientationControls),
                                   nameof(EnableUseLayoutSizeControls), nameof(PageSizeSelectedIndex), nameof(ShowCustomPaperSizeControls), nameof(Portrait), nameof(LandScape), nameof(MarginsEnabled) })
        RaisePropertyChanged(name);
      InvalidatePreview();
    }

    /// <summary>
    /// Image output shows its own size controls and hides the sheet, orientation and raster/vector
    /// options.
    /// </summary>
    public bool ShowDestinationImageControls => SelectedPrinter.ShowImageControls;
    public bool ShowNonImageRelatedDestinationOptions => !SelectedPrinter.ShowImageControls;
    public bool ShowRasterVectorControls => !SelectedPrinter.ShowImageControls;
    public bool ShowPortraitOrLandscapeControls => !SelectedPrinter.ShowImageControls;
    public bool ShowManageCustomSheetSizesButton => SelectedPrinter.IsRhinoPdf;
    /// <summary>
    /// Orientation is locked while the PDF takes the layout's own sheet size.
    /// </summary>
    public bool EnableOrientationControls => SelectedPrinter.EnablePaperSize && !UsesLayoutPageSize;
    /// <summary>
    /// Enabled for a page view, or when MultipleLayouts is true.
    /// </summary>
    public bool EnableUseLayoutSizeControls => SelectedView is RhinoPageView || MultipleLayouts;

    private bool m_use_layout_size;
    public bool UseLayoutSizeForPdfPageSize
    {
      get => m_use_layout_size;
      set
      {
        // SetProperty reports false when the value is unchanged; then nothing further happens.
        if (!SetProperty(value, ref m_use_layout_size, nameof(UseLayoutSizeForPdfPageSize)))
          return;
        // The printer definition keeps its own copy of the choice.
        SelectedPrinter.UseLayoutSize = value;
        RaisePropertyChanged(nameof(EnableOrientationControls));
        InvalidatePreview();
      }
    }

    /// <summary>A PDF of a layout takes the layout's own sheet when asked to.</summary>
    private bool UsesLayoutPageSize => SelectedPrinter.IsRhinoPdf && m_use_layout_size && EnableUseLayoutSizeControls;

    public int PageSizeSelectedIndex
    {
      get => SelectedPrinter.SelectedPageIndex;
      set
      {
        // The same index is ignored, so re-selecting the current sheet causes no redraw.
        if (value == SelectedPrinter.SelectedPageIndex)
          return;
        SelectedPrinter.SelectedPageIndex = value;
        RaisePropertyChanged(nameof(PageSizeSelectedIndex));
        RaisePropertyChanged(nameof(ShowCustomPaperSizeControls));
        InvalidatePreview();
      }
    }

    /// <summary>
    /// False when no sheet is selected.
    /// </summary>
    public bool ShowCustomPaperSizeControls => SelectedPrinter.SelectedPageSize?.IsCustomDimensionInput ?? false;

    /// <summary>
    /// Same order as g_size_units, so index 3, "Pixels", lines up with UnitSystem.None.
    /// </summary>
    public List<string> CustomPaperSizeUnitList => new List<string>
    {
      Localization.UnitSystemName(UnitSystem.Millimeters, true, false, false),
      Localization.UnitSystemName(UnitSystem.Centimeters, true, false, false),
      Localization.UnitSystemName(UnitSystem.Inches, true, false, false),
      LOC.STR("Pixels"),
    };

    private double m_custom_width, m_custom_height;
    private int m_custom_units_index;
    /// <summary>
    /// Custom sheet dimensions redraw the preview only when the value actually changes.
    /// </summary>
    public double CustomPaperWidthBinding { get => m_custom_width; set { if (SetProperty(value, ref m_custom_width, nameof(CustomPaperWidthBinding))) InvalidatePreview(); } }
    public double CustomPaperHeightBinding { get => m_custom_height; set { if (SetProperty(value, ref m_custom_height, nameof(CustomPaperHeightBinding))) InvalidatePreview(); } }
    public int CustomPaperSizeUnitsSelectedIndex { get => m_custom_units_index; set { if (SetProperty(value, ref m_custom_units_index, nameof(CustomPaperSizeUnitsSelectedIndex))) InvalidatePreview(); } }

    private double m_image_width, m_image_height, m_image_resolution;
    private int m_image_units_index, m_resolution_preset_index;
    public double ImageWidth { get => m_image_width; set { if (SetProperty(value, ref m_image_width, nameof(ImageWidth))) InvalidatePreview(); } }
    public double ImageHeight { get => m_image_height; set { if (SetProperty(value, ref m_image_height, nameof(ImageHeight))) InvalidatePreview(); } }
    public int ImageUnitsSelectedIndex { get => m_image_units_index; set { if (SetProperty(value, ref m_image_units_index, nameof(ImageUnitsSelectedIndex))) InvalidatePreview(); } }

    /// <summary>
    /// Built on each read with current-culture formatting, for example "300 dpi". The 0 entry
    /// becomes "Custom".
    /// </summary>
    public List<string> ResolutionPresets => g_resolution_presets.Select(d => d <= 0 ? LOC.STR("Custom") : string.Format(CultureInfo.CurrentCulture, "{0} dpi", d)).ToList();

    /// <summary>Choosing a preset sets the image resolution; index 0 is "Custom" and keeps it.</summary>
    public int ResolutionPresetsSelectedIndex
    {
      get => m_resolution_preset_index;
      set
      {
        if (!SetProperty(value, ref m_resolution_preset_index, nameof(ResolutionPresetsSelectedIndex)))
          return;
        // Only indexes 1..4 map to a resolution. Index 0 keeps the current resolution.
        if (value > 0 && value < g_resolution_presets.Length)
          ImageResolution = g_resolution_presets[value];
      }
    }

    public double ImageResolution
    {
      get => m_image_resolution;
      set
      {
        // Zero or negative values are refused: the field keeps its value and the binding is told
        // the input was invalid.
        if (value <= 0) { RaiseInvalidPropertyValue(nameof(ImageResolution)); return; }
        if (!SetProperty(value, ref m_image_resolution, nameof(ImageResolution)))
          return;
        // Keeps the preset list in step. For example, 300 selects index 3, and 200 selects Custom
        // (0). The field is written directly, so the change is raised by hand.
        int preset = Array.IndexOf(g_resolution_presets, value);
        m_resolution_preset_index = preset < 0 ? 0 : preset;
        RaisePropertyChanged(nameof(ResolutionPresetsSelectedIndex));
        InvalidatePreview();
      }
    }

    private double m_resolution;
    public double Resolution
    {
      get => m_resolution;
      set
      {
        // Same rule as ImageResolution, but this value has no preset list to keep in step.
        if (value <= 0) { RaiseInvalidPropertyValue(nameof(Resolution)); return; }
        if (SetProperty(value, ref m_resolution, nameof(Resolution)))
          InvalidatePreview();
      }
    }

    public List<string> ResolutionDots => new List<string> { LOC.STR("DPI"), LOC.STR("PPI") };
    private int m_resolution_dots_index;
    /// <summary>
    /// Only a display choice. It is not persisted and does not redraw the preview.
    /// </summary>
    public int ResolutionDotsSelectedIndex { get => m_resolution_dots_index; set => SetProperty(value, ref m_resolution_dots_index, nameof(ResolutionDotsSelectedIndex)); }

    public bool Portrait
    {
      get => SelectedPrinter.IsPortraitOrientation;
      set
      {
        if (SelectedPrinter.IsPortraitOrientation == value)
          return;
        // The new orientation is handed to the printer at once, not only when the dialog closes.
        SelectedPrinter.IsPortraitOrientation = value;
        SelectedPrinter.UpdateActivePrinter();
        RaisePropertyChanged(nameof(Portrait));
        RaisePropertyChanged(nameof(LandScape));
        InvalidatePreview();
      }
    }

    /// <summary>
    /// The mirror of Portrait. Setting either one raises both.
    /// </summary>
    public bool LandScape { get => !Portrait; set => Portrait = !value; }

    /// <summary>
    /// The setter truncates and clamps the value. For example, 2.7 becomes 2, and 0 or -3 becomes
    /// 1.
    /// </summary>
    private int m_copies = 1;
    /// <summary>Whole copies, at least one; a double because the copies field edits a number.</summary>
    public double Copies { get => m_copies; set => SetProperty(Math.Max(1, (int)value), ref m_copies, nameof(Copies)); }

    private bool m_vector_output = true;
    /// <summary>
    /// The raster/vector choice changes the preview.
    /// </summary>
    public bool VectorOutput { get => m_vector_output; set { if (SetProperty(value, ref m_vector_output, nameof(VectorOutput))) InvalidatePreview(); } }

    private ViewCaptureSettings.ColorMode m_color_mode = ViewCaptureSettings.ColorMode.PrintColor;
    /// <summary>
    /// Names all three color radios, so each one's binding re-reads the shared mode.
    /// </summary>
    private void SetColorMode(bool on, ViewCaptureSettings.ColorMode mode) =>
      SetRadioChoice(on, ref m_color_mode, mode, nameof(PrintColor), nameof(DisplayColor), nameof(BlackAndWhite));

    /// <summary>
    /// One radio of a group was set: only the radio being checked decides (the one being cleared says
    /// nothing); every radio of the group is told and the preview is redrawn.
    /// </summary>
    private void SetRadioChoice<T>(bool on, ref T field, T value, params string[] radios)
    {
      // Also returns when the mode is already set, so checking the checked radio again causes no
      // redraw.
      if (!on || EqualityComparer<T>.Default.Equals(field, value))
        return;
      field = value;
      foreach (var radio in radios)
        RaisePropertyChanged(radio);
      InvalidatePreview();
    }
    /// <summary>
    /// All three radios read the one field, so exactly one of them is true.
    /// </summary>
    public bool PrintColor { get => m_color_mode == ViewCaptureSettings.ColorMode.PrintColor; set => SetColorMode(value, ViewCaptureSettings.ColorMode.PrintColor); }
    public bool DisplayColor { get => m_color_mode == ViewCaptureSettings.ColorMode.DisplayColor; set => SetColorMode(value, ViewCaptureSettings.ColorMode.DisplayColor); }
    public bool BlackAndWhite { get => m_color_mode == ViewCaptureSettings.ColorMode.BlackAndWhite; set => SetColorMode(value, ViewCaptureSettings.ColorMode.BlackAndWhite); }

    /// <summary>The host's property sheet of the selected hardware printer.</summary>
    public void ShowHardwareProperties()
    {
      // Only third-party printers have a host property sheet.
      if (!SelectedPrinter.IsThirdPartyPrinter)
        return;
      // On a true result the definition is reloaded and every destination binding is refreshed. A
      // false result leaves everything unchanged.
      if (global::UnsafeNativeMethods.RHC_ShowPrinterProperties(SelectedPrinter.Name))
      {
        SelectedPrinter.Reset();
        RaiseDestinationChanged();
      }
    }

    public void OpenManageCustomSheetSizes()
    {
      var page = SelectedPrinter.SelectedPageSize;
      PrintedPageDefinition seed = null;
      // A custom dimension being typed in is offered as the seed of a new sheet. The unit index is
      // clamped to 0..2, so a Pixels choice (3) seeds in inches.
      if (page != null && page.IsCustomDimensionInput)
        seed = new PrintedPageDefinition { Description = string.Empty, Width = m_custom_width, Height = m_custom_height, Units = g_size_units[Math.Max(0, Math.Min(m_custom_units_index, 2))] };
      // A null list of saved pages is treated as empty.
      var dialog = new ManageCustomSheetSizesDialog(FilePdf.GetCustomPages() ?? Array.Empty<PrintedPageDefinition>(), seed);
      // Any result other than Success leaves the saved sheets untouched.
      if (dialog.ShowModal(RhinoEtoApp.MainWindow) != Rhino.Commands.Result.Success)
        return;
      // The sheets are saved first, then the printer's list is rebuilt from them, then the
      // bindings re-read it.
      FilePdf.SetCustomPages(dialog.Items);
      SelectedPrinter.RefreshPdfPageSizes();
      RaisePropertyChanged(nameof(SelectedPrinter));
      RaisePropertyChanged(nameof(PageSizeSelectedIndex));
      InvalidatePreview();
    }

    /// <summary>The sheets PDF and image output can use: the common paper sizes, the user's custom
    /// sheets, then a last entry whose size is typed in.</summary>
    public static List<RcPageSize> RhinoPdfPageSizes()
    {
      // Built anew on each call from the standard paper sizes: US sizes in inches, ISO A sizes in
      // millimeters.
      var sizes = new List<RcPageSize>
      {
        new RcPageSize(null, "Letter", 8.5, 11, UnitSystem.Inches, false),
        new RcPageSize(null, "Legal", 8.5, 14, UnitSystem.Inches, false),
        new RcPageSize(null, "Tabloid", 11, 17, UnitSystem.Inches, false),
        new RcPageSize(null, "A4", 210, 297, UnitSystem.Millimeters, false),
        new RcPageSize(null, "A3", 297, 420, UnitSystem.Millimeters, false),
        new RcPageSize(null, "A2", 420, 594, UnitSystem.Millimeters, false),
        new RcPageSize(null, "A1", 594, 841, UnitSystem.Millimeters, false),
        new RcPageSize(null, "A0", 841, 1189, UnitSystem.Millimeters, false),
      };
      // The user's saved sheets follow the standard ones, flagged IsUserPreset. Their label comes
      // from FormatUserPresetDisplayName.
      foreach (var pg in FilePdf.GetCustomPages() ?? Array.Empty<PrintedPageDefinition>())
        sizes.Add(new RcPageSize(null, FormatUserPresetDisplayName(pg.Description, pg.Width, pg.Height, pg.Units), pg.Width, pg.Height, pg.Units, false) { IsUserPreset = true });
      // Custom is always the last entry, so its index is Count - 1. It starts at 210 × 297 mm.
      sizes.Add(new RcPageSize(null, LOC.STR("Custom"), 210, 297, UnitSystem.Millimeters, true));
      return sizes;
    }
    #endregion
  }
}
