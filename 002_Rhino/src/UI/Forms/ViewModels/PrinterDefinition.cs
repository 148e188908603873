/*
 * View model for one output target in the print dialog: a hardware printer, the PDF writer or an
 * image writer, where IsImagePrinter and IsThirdPartyPrinter simply read ShowImageControls and
 * ShowHardwarePropertiesButton. It queries DPI and page sizes from the host on first read and
 * caches them until Reset or RefreshPdfPageSizes clears them. Choosing a page index pushes the
 * page dimensions to the native active printer and then rebuilds the page and printable-area
 * descriptions from the Vcs margins. Per-printer X and Y calibration scales are read from and
 * written to PersistentSettings under keys built from the printer name, and writing one invokes
 * the preview callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rhino.Display;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Forms.ViewModels
{
  internal sealed class PrinterDefinition : ViewModel
  {
    private string _name;
    private PersistentSettings _settings;
    private Action _invalidatePreview;
    public bool IsPortraitOrientation { get; set; } = true;
    public bool OpenAfterSave { get; set; } = true;
    private bool m_show_resolution_controls;
    private bool m_show_image_controls;

    /// <summary>
    /// invalidatePreview is called without a null check whenever a scale is saved, so it must be
    /// supplied whenever settings are.
    /// </summary>
    public PrinterDefinition(string name, PersistentSettings settings, Action invalidatePreview)
    {
      _name = name;
      _settings = settings;
      _invalidatePreview = invalidatePreview;
    }

    public void Reset()
    {
      // Only a named hardware printer clears its caches here; PDF and image targets keep theirs
      // until RefreshPdfPageSizes.
      if (IsThirdPartyPrinter && !string.IsNullOrWhiteSpace(_name))
      {
        // Invalidate any values computed based on currently selected printer
        _pageSizes = null;
        // -1 marks DPI as unknown, so the next Dpi read asks the host again.
        _dpi = -1;
      }
    }

    public void RefreshPdfPageSizes()
    {
      if (IsRhinoPdf || IsImagePrinter)
        _pageSizes = null;
    }

    /// <summary>
    /// ElementAtOrDefault yields null for the initial index -1 or for any index past the end of the
    /// list.
    /// </summary>
    public RcPageSize SelectedPageSize => PageSizes.ElementAtOrDefault(SelectedPageIndex);

    private List<RcPageSize> _pageSizes;
    private double _dpi = -1;
    private int m_selected_page_index = -1;
    public string Name => _name;
    public double Dpi
    {
      get
      {
        // The host is queried once, and a result of 0 becomes 300 DPI; setting a negative value
        // forces a new query on the next read.
        if (_dpi < 0)
        {
          double dpi = HostUtils.GetPrinterDPI(_name, true);
          if (0==dpi)
            dpi = 300.0;
          _dpi = dpi;
        }
        return _dpi;
      }
      set => _dpi = value;
    }
    public List<RcPageSize> PageSizes
    {
      get
      {
        if (_pageSizes is null)
        {
          // The list is built on first read and kept until Reset or RefreshPdfPageSizes sets it
          // back to null.
          if (IsRhinoPdf || IsImagePrinter)
          {
            // Rhino can export to a range of different page sizes
            _pageSizes = PrintOptionsViewModel.RhinoPdfPageSizes();
          }
          else
          {
            // Get form names and sizes which are built-in Win32 structures in MM
            var page_sizes = new List<RcPageSize>();
            foreach (var formName in HostUtils.GetPrinterFormNames(_name))
            {
              HostUtils.GetPrinterFormSize(_name, formName, out var w, out var h);
              // Sizes from the host are in millimeters and are marked as not custom.
              var pageSize = new RcPageSize(_name, formName, w, h, UnitSystem.Millimeters, false);
              page_sizes.Add(pageSize);
            }

            _pageSizes = page_sizes;
          }
        }
        return _pageSizes;
      }
    }

    public int SelectedPageIndex
    {
      get => m_selected_page_index;
      set
      {
        // Follow-up work runs only when the index actually changes, and in this order: native
        // printer, selected size notice, recomputed descriptions, description notice.
        if (SetProperty(value, ref m_selected_page_index, nameof(SelectedPageIndex)))
        {
          UpdateActivePrinter();
          RaisePropertyChanged(nameof(SelectedPageSize));
          UpdatePrinterDetails();
          RaisePropertyChanged(nameof(SelectedPageDescription));
        }
      }
    }

    public void UpdateActivePrinter()
    {
      if (string.IsNullOrWhiteSpace(_name))
        return;
      var pagesize = SelectedPageSize;
      if (pagesize is null)
        return;
      // Width and height are first sorted into short and long sides, and orientation then picks
      // which goes first; for A4 (210 x 297 mm) portrait sends 210 x 297 and landscape sends 297 x
      // 210.
      double w0 = Math.Min(pagesize.WidthMm, pagesize.HeightMm);
      double h0 = Math.Max(pagesize.WidthMm, pagesize.HeightMm);
      double w = IsPortraitOrientation ? w0 : h0;
      double h = IsPortraitOrientation ? h0 : w0;
      // Hardware printers also receive the form name; other targets receive only the dimensions.
      if (IsThirdPartyPrinter)
        global::UnsafeNativeMethods.RHC_SetActivePrinterForm(_name, pagesize.Name, w, h);
      else
        global::UnsafeNativeMethods.RHC_SetActivePrinter(_name, w, h);
    }

    public List<string> PageDescriptions
    {
      get
      {
        // Names keep the PageSizes order, so a dropdown index matches SelectedPageIndex.
        var dropDownList = PageSizes.Select(c => c.Name).ToList();
        return dropDownList.Any() ? dropDownList : new List<string>();
      }
    }

    private string m_selected_page_description;
    public string SelectedPageDescription
    {
      get => m_selected_page_description;
      set => SetProperty(value, ref m_selected_page_description, nameof(SelectedPageDescription));
    }

    public double SelectedPageWidthInches => SelectedPageSize?.WidthInch ?? 0.0;
    public double SelectedPageHeightInches => SelectedPageSize?.HeightInch ?? 0.0;

    private UnitSystem m_on_paper_unit_system = UnitSystem.Inches;
    public UnitSystem OnPaperUnitSystem
    {
      get => m_on_paper_unit_system;
      set
      {
        // Descriptions are rebuilt only when the unit system actually changes.
        if (!SetProperty(value, ref m_on_paper_unit_system, nameof(OnPaperUnitSystem)))
          return;

        UpdatePrinterDetails();
      }
    }

    private bool m_is_rhino_pdf;
    public bool IsRhinoPdf
    {
      get => m_is_rhino_pdf;
      set => SetProperty(value, ref m_is_rhino_pdf, nameof(IsRhinoPdf));
    }
    public bool IsImagePrinter => ShowImageControls;
    public bool IsThirdPartyPrinter => ShowHardwarePropertiesButton;

    private bool m_use_layout_size;
    public bool UseLayoutSize
    {
      get => m_use_layout_size;
      set => SetProperty(value, ref m_use_layout_size, nameof(UseLayoutSize));
    }

    private bool m_enable_paper_size;
    public bool EnablePaperSize
    {
      get => m_enable_paper_size;
      set => SetProperty(value, ref m_enable_paper_size, nameof(EnablePaperSize));
    }

    private bool m_show_hardware_properties_button;
    public bool ShowHardwarePropertiesButton
    {
      get => m_show_hardware_properties_button;
      set => SetProperty(value, ref m_show_hardware_properties_button, nameof(ShowHardwarePropertiesButton));
    }

    public bool ShowResolutionControls
    {
      get => m_show_resolution_controls;
      set => SetProperty(value, ref m_show_resolution_controls, nameof(ShowResolutionControls));
    }

    public bool ShowImageControls
    {
      get => m_show_image_controls;
      set
      {
        if (SetProperty(value, ref m_show_image_controls, nameof(ShowImageControls)))
          RaisePropertyChanged(nameof(Description));
      }
    }

    public Eto.Forms.ImageListItem Description
    {
      get
      {
        // A new item is built on every read; the icon is the save icon for image output, the PDF
        // icon for the PDF writer, and otherwise the printer icon.
        var item = new Eto.Forms.ImageListItem();

        if (ShowImageControls)
          item.Image = (Eto.Drawing.Image)Assets.Rhino.SystemDrawing.Bitmaps.TryGet(ResourceIds.SaveSvg, new System.Drawing.Size(16, 16)).ToEto();
        else if (IsRhinoPdf)
          item.Image = (Eto.Drawing.Image)Assets.Rhino.SystemDrawing.Bitmaps.TryGet(ResourceIds.PrintTypePdfSvg, new System.Drawing.Size(16, 16)).ToEto();
        else
          item.Image = (Eto.Drawing.Image)Assets.Rhino.SystemDrawing.Bitmaps.TryGet(ResourceIds.PrintPng).ToEto();
        item.Text = Name;

        return item;
      }
    }



    private ViewCaptureSettings m_vcs;
    public ViewCaptureSettings Vcs
    {
      get => m_vcs;
      set
      {
        // Assigning null over null, or a value equal to the current one, does nothing, so the
        // current object is not disposed.
        if (m_vcs is null && value is null)
          return;

        if (!(m_vcs is null) && m_vcs.Equals(value))
          return;

        // The previous settings object is owned here and disposed; a new ViewCaptureSettings is
        // created from value, and assigning null just clears the field without updating
        // descriptions.
        if (m_vcs != null)
        {
          m_vcs.Dispose();
          m_vcs = null;
        }
        if (value is not null)
        {
          m_vcs = new ViewCaptureSettings(value);
          UpdatePrinterDetails();
        }
      }
    }

    private void UpdatePrinterDetails()
    {
      // Descriptions are produced only for hardware printers that have settings;
      // RhinoDoc.ActiveDoc must be set to supply the display precision.
      if (Vcs is null)
        return;
      if (!IsThirdPartyPrinter)
        return;

      int precision = Rhino.RhinoDoc.ActiveDoc.PageDistanceDisplayPrecision;

      // Margins and paper size are stored in inches; the description row uses the
      // user's selected on-paper unit system, so scale before formatting.
      const UnitSystem stored = UnitSystem.Inches;

      Vcs.GetMargins(stored, out var leftMargin, out var topMargin, out var rightMargin, out var bottomMargin);
      double marginX = leftMargin + rightMargin;
      double marginY = topMargin + bottomMargin;
      // Printable size is the page size minus the summed margins, all in inches, then scaled to
      // OnPaperUnitSystem and rounded with invariant formatting. Example: an 8.5 x 11 inch page
      // with 0.25 inch margins gives 8 x 10.5, shown in millimeters as 203.2 x 266.7 Millimeters.
      double printableWidth = SelectedPageWidthInches - marginX;
      double printableHeight = SelectedPageHeightInches - marginY;

      double fromStored = RhinoMath.UnitScale(stored, OnPaperUnitSystem);
      double toStored = RhinoMath.UnitScale(stored, OnPaperUnitSystem);
      PrintableAreaDescription = $"{Math.Round(printableWidth * fromStored, precision).ToString(CultureInfo.InvariantCulture)} x {Math.Round(printableHeight * toStored, precision).ToString(CultureInfo.InvariantCulture)} {OnPaperUnitSystem}";

      double paperW = SelectedPageWidthInches * fromStored;
      double paperH = SelectedPageHeightInches * toStored;
      // The selected page text joins the page name with its full paper size in the same units.
      SelectedPageDescription = $"{PageDescriptions.ElementAtOrDefault(SelectedPageIndex)} ({Math.Round(paperW, Rhino.RhinoDoc.ActiveDoc.PageDistanceDisplayPrecision).ToString(CultureInfo.InvariantCulture)} x {Math.Round(paperH, RhinoDoc.ActiveDoc.PageDistanceDisplayPrecision).ToString(CultureInfo.InvariantCulture)} {OnPaperUnitSystem})";
      
      // PrintableAreaDescription has no change notice of its own, so it is raised here, along with
      // notices for both scales so that bound fields reread them.
      RaisePropertyChanged(nameof(PrintableAreaDescription));
      RaisePropertyChanged(nameof(SelectedPageDescription));
      RaisePropertyChanged(nameof(ScaleX));
      RaisePropertyChanged(nameof(ScaleY));
    }

    private bool m_page_number_file_suffix;
    public bool PageNumberFileSuffix
    {
      get => m_page_number_file_suffix;
      set => SetProperty(value, ref m_page_number_file_suffix, nameof(PageNumberFileSuffix));
    }

    private bool m_page_name_file_suffix;
    public bool PageNameFileSuffix
    {
      get => m_page_name_file_suffix;
      set => SetProperty(value, ref m_page_name_file_suffix, nameof(PageNameFileSuffix));
    }

    private bool m_group_name_file_suffix;
    public bool GroupNameFileSuffix
    {
      get => m_group_name_file_suffix;
      set => SetProperty(value, ref m_group_name_file_suffix, nameof(GroupNameFileSuffix));
    }

    private bool m_group_page_number_file_suffix;
    public bool GroupPageNumberFileSuffix
    {
      get => m_group_page_number_file_suffix;
      set => SetProperty(value, ref m_group_page_number_file_suffix, nameof(GroupPageNumberFileSuffix));
    }

    private bool m_prompt_for_file_name_prompt_for_file_prefix = true;
    public bool IncludePrefix
    {
      get => m_prompt_for_file_name_prompt_for_file_prefix;
      set => SetProperty(value, ref m_prompt_for_file_name_prompt_for_file_prefix, nameof(IncludePrefix));
    }

    private bool m_save_pages_as_separate_files;
    public bool SavePagesAsSeparateFiles
    {
      get => m_save_pages_as_separate_files;
      set => SetProperty(value, ref m_save_pages_as_separate_files, nameof(SavePagesAsSeparateFiles));
    }

    private double _scaleX = -1;
    public double ScaleX
    {
      get
      {

        // Targets other than hardware printers always read 1 and ignore writes.
        if (!IsThirdPartyPrinter)
          return 1.0;

        // The stored calibration is loaded once; a missing entry defaults to 1, and any
        // non-positive stored value is replaced with 1.
        if (_scaleX <= 0)
        {
          _scaleX = 1.0;
          if (_settings != null && !string.IsNullOrWhiteSpace(_name))
          {
            string key = $"[{_name}]CalibrationX";
            _scaleX = _settings.GetDouble(key, 1.0);
            if (_scaleX <= 0)
              _scaleX = 1;
          }
        }
        return _scaleX;
      }
      set
      {
        if (!IsThirdPartyPrinter)
          return;

        // A non-positive value is coerced to 1 and reported through RaiseInvalidPropertyValue; an
        // accepted change is saved under the printer's key and refreshes the preview.
        if (value <= 0)
        {
          value = 1;
          RaiseInvalidPropertyValue(nameof(ScaleX));
        }
        if (SetProperty(value, ref _scaleX, nameof(ScaleX)))
        {
          if (_settings != null)
          {
            string key = $"[{_name}]CalibrationX";
            _settings.SetDouble(key, _scaleX);
            _invalidatePreview();
          }
        }
      }
    }

    private double _scaleY = -1;
    public double ScaleY
    {
      get
      {
        if (!IsThirdPartyPrinter)
          return 1.0;

        // Loaded like ScaleX but from the CalibrationY key; here the first load from settings also
        // invokes the preview callback.
        if (_scaleY <= 0)
        {
          _scaleY = 1.0;
          if (_settings != null && !string.IsNullOrWhiteSpace(_name))
          {
            string key = $"[{_name}]CalibrationY";
            _scaleY = _settings.GetDouble(key, 1.0);
            if (_scaleY <= 0)
              _scaleY = 1;
            _invalidatePreview();
          }
        }
        return _scaleY;
      }
      set
      {
        if (!IsThirdPartyPrinter)
          return;

        if (value <= 0)
        {
          value = 1;
          RaiseInvalidPropertyValue(nameof(ScaleY));
        }
        if (SetProperty(value, ref _scaleY, nameof(ScaleY)))
        {
          if (_settings != null)
          {
            string key = $"[{_name}]CalibrationY";
            _settings.SetDouble(key, _scaleY);
            _invalidatePreview();
          }
        }
      }
    }

    /// <summary>
    /// Within this class it is written only by UpdatePrinterDetails, which also raises its change
    /// notice.
    /// </summary>
    public string PrintableAreaDescription { get; set; }
    private string m_file_name_prefix;

    public string FileNamePrefix
    {
      get => m_file_name_prefix;
      set => SetProperty(value, ref m_file_name_prefix, nameof(FileNamePrefix));
    }
  }
}
