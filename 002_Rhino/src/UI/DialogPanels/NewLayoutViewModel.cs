/*
 * Holds the state behind a new-layout dialog: page name, copy count, detail arrangement, printer,
 * sheet size, orientation, units and detail spacing, raising change notifications through the
 * ViewModel base. Choosing a printer rebuilds the sheet list in _allPages and keeps the closest
 * match to the previous sheet. Choosing a sheet writes Width and Height in the selected units,
 * while editing Width or Height searches the list again and falls back to index 0, the custom
 * entry. The shared m_is_updating flag stops these setters from feeding back into each other, and
 * a second flag does the same for the printer index and name. Changing units rescales width,
 * height and spacing together.
 */
using HostUtils = Rhino.Runtime.HostUtils;
using Eto.Forms;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.DialogPanels
{
  class NewLayoutViewModel : ViewModel
  {
    public List<string> DetailLayout { get; } = new List<string>
    { Localization.LocalizeString("0 - None", 2351),
      Localization.LocalizeString("1 - Top", 2413),
      Localization.LocalizeString("2 - Top, Front", 2414),
      Localization.LocalizeString("3 - Top, Front, Right", 2415),
      Localization.LocalizeString("4 - Third Angle Projection", 2416),
      Localization.LocalizeString("4 - First Angle Projection", 2417) };
    /// <summary>
    /// Defaults to the fifth entry of DetailLayout, the third angle projection arrangement.
    /// </summary>
    private int _selectedDetailIndex = 4;

    /// <summary>
    /// Start page name of new layout.
    /// </summary>
    private string _name;
    /// <summary>
    /// Start page name of new layout.
    /// </summary>
    public string Name
    {
      get => _name;
      set
      {
        SetProperty(value, ref _name);
      }
    }

    private string _selectedPrinterName;
    /// <summary>
    /// Defaults to 0, the None entry of Printers.
    /// </summary>
    private int _selectedPrinterIndex;

    /// <summary>
    /// Field initializers run first, so _allPages already holds the PDF sizes when
    /// SelectedSizeIndex is set here; that setter copies the size at index 8 into Width and Height.
    /// PageSizeNames is filled from the same PDF list so names and _allPages line up. For a count
    /// of 3 the name ends in 4.
    /// </summary>
    public NewLayoutViewModel(int currentPageCount)
    {
      // Set Name of new layout with a number depending on current layout count.
      _name = Localization.LocalizeString("Page ", 1612)+(currentPageCount+1).ToString();
      SelectedSizeIndex = 8;
      PageSizeNames = StandardPage.GetRhinoPDFPageSizes().Select(c => c.Name).ToArray();
    }

    /// <summary>
    /// Rebuilt from the host on every read: index 0 is the None entry, installed printers follow,
    /// and the last index is Rhino PDF. IsRhinoPdf and CreatePageSizesFromSelectedPrinter rely on
    /// these two fixed ends.
    /// </summary>
    public List<string> Printers
    {
      get
      {
        var printers = HostUtils.GetPrinterNames();
        List<string> printerList = new List<string>(printers.Length + 1)
        {
          Localization.LocalizeString("None", 2487)
        };
        foreach (string p in printers)
        {
          printerList.Add(p);
        }

        // Add Rhino PDF on last index as most of the printable paper sizes work for this PDF Printer in our world.
        printerList.Add(Localization.LocalizeString("Rhino PDF", 2527));

        return printerList;
      }
    }

    private int _layoutCopies = 1;
    /// <summary>
    /// Upper bound for Copies; being static, it is shared by every instance and only takes effect
    /// on the next set.
    /// </summary>
    public static int MaxCopies = 100;

    /// <summary>
    /// Copies of new layout.
    /// </summary>
    public int Copies
    {
      get => _layoutCopies;
      set
      {
        // Out-of-range values are stored clamped rather than rejected, e.g. 0 becomes 1 and 250
        // becomes 100.
        var val = RhinoMath.Clamp(value, 1, MaxCopies);
        SetProperty(val, ref _layoutCopies);
      }
    }

    private double _detailSpacing;
    private double m_maxDetailSpacing;
    /// <summary>
    /// Spacing of Detail Views in new layout.
    /// </summary>
    public double DetailSpacing
    {
      get => _detailSpacing;
      set
      {
        // The bound stays 0 until UpdateMaxDetailScaling has run, so before that any value is
        // stored as 0.
        var val = RhinoMath.Clamp(value, 0, MaxDetailSpacing);
        SetProperty(val, ref _detailSpacing);
      }
    }

    public double MaxDetailSpacing => m_maxDetailSpacing;

    /// <summary>
    /// Caps spacing at a quarter of the shorter sheet side in the current units; for 800 by 600 the
    /// cap is 150. The stored spacing keeps its value until DetailSpacing is next set.
    /// </summary>
    public void UpdateMaxDetailScaling()
    {
      m_maxDetailSpacing = Math.Min(Width, Height) * 0.25;
      RaisePropertyChanged(nameof(MaxDetailSpacing));
    }

    /// <summary>
    /// Accepts only names present in Printers, storing the list entry and syncing the index. An
    /// unknown name is ignored unless no printer has been chosen yet, in which case the None entry
    /// at index 0 is taken.
    /// </summary>
    public string SelectedPrinterName
    {
      get => _selectedPrinterName;
      set
      {
        var current = _selectedPrinterName;
        if (value == current)
          return;

        var list = Printers;
        int count = list.Count;
        bool found = false;
        for (int i = 0; !found && i < count; i++)
        {
          if (list[i] == value)
          {
            found = true;
            _selectedPrinterName = list[i];
            SelectedPrinterIndex = i;
          }
        }
        if (!found && string.IsNullOrEmpty(_selectedPrinterName))
        {
          _selectedPrinterName = list[0];
          SelectedPrinterIndex = 0;
        }
      }
    }

    private bool _bInSelectedPrinterIndex;
    public int SelectedPrinterIndex
    {
      get => _selectedPrinterIndex;
      set
      {
        // The flag blocks re-entry while the name setter below calls back into this setter;
        // out-of-range indices are ignored.
        if (_bInSelectedPrinterIndex || _selectedPrinterIndex == value)
          return;

        if (value >= 0 && Printers.Count > value)
        {
          RaisePropertyChanged(nameof(SelectedPrinterIndex));
          SetProperty(value, ref _selectedPrinterIndex);
          // The name is set under the guard, then the sheet list is rebuilt for the new printer.
          // IsRhinoPdf is re-raised because it depends on this index.
          _bInSelectedPrinterIndex = true;
          SelectedPrinterName = Printers[_selectedPrinterIndex];
          CreatePageSizesFromSelectedPrinter();
          RaisePropertyChanged(nameof(IsRhinoPdf));
          _bInSelectedPrinterIndex = false;
        }
      }
    }
    /// <summary>
    /// True only for the last entry, which Printers fills with Rhino PDF.
    /// </summary>
    public bool IsRhinoPdf { get => SelectedPrinterIndex == (Printers.Count - 1); }

    /// <summary>
    /// With the custom entry active and a positive size, that size is offered to the dialog in the
    /// current units. On a successful close the edited list is saved and the sheet list rebuilt,
    /// keeping the nearest match to the current sheet; any other result changes nothing.
    /// </summary>
    public void OpenManageCustomSheetSizes()
    {
      PrintedPageDefinition currentPageDefinition = null;
      // Currently Is in Custom Page size so we take width and height.
      if (SelectedSizeIndex == 0 && Width > 0 && Height > 0)
      {
        currentPageDefinition = new PrintedPageDefinition()
        {
          Description = string.Empty,
          Width = Width,
          Height = Height,
          Units = UnitSystem
        };
      }

      var dialog = new ManageCustomSheetSizesDialog(FilePdf.GetCustomPages() ?? Array.Empty<PrintedPageDefinition>(),
        currentPageDefinition);
      var result = dialog.ShowModal(RhinoEtoApp.MainWindow);
      if (result != Rhino.Commands.Result.Success)
        return;

      FilePdf.SetCustomPages(dialog.Items);
      CreatePageSizesFromSelectedPrinter();
    }

    public int SelectedDetailIndex
    {
      get => _selectedDetailIndex;
      set
      {
        // An out-of-range index is not stored; raising the notification lets the bound control
        // read back the unchanged value.
        if (value < 0 || value >= DetailLayout.Count)
          RaisePropertyChanged(nameof(SelectedDetailIndex));
        else
          SetProperty(value, ref _selectedDetailIndex);
        RaisePropertyChanged(nameof(SpacingEnabled));
      }
    }
    /// <summary>
    /// Spacing only matters for entries 2 and up, which place two or more details.
    /// </summary>
    public bool SpacingEnabled => (SelectedDetailIndex >= 2);

    private string[] m_page_size_names;
    public string[] PageSizeNames
    {
      get => m_page_size_names;
      set { SetProperty(value, ref m_page_size_names); }
    }

    /// <summary>
    /// The current sheet is read before _allPages is replaced so it can be matched in the new list.
    /// None and Rhino PDF both use the PDF sizes. The index field is set directly, bypassing the
    /// SelectedSizeIndex setter, so Width and Height keep their values and only the notification is
    /// raised.
    /// </summary>
    private void CreatePageSizesFromSelectedPrinter()
    {
      var page = _allPages[_selectedSizeIndex];
      if (SelectedPrinterIndex == 0 || SelectedPrinterIndex == (Printers.Count - 1))
        _allPages = StandardPage.GetRhinoPDFPageSizes().ToArray();
      else
        _allPages = StandardPage.GetFromPrinterNamed(SelectedPrinterName).ToArray();
      PageSizeNames = _allPages.Select(c => c.Name).ToArray();
      _selectedSizeIndex = FindMatchingPageIndex(page, _allPages);
      RaisePropertyChanged(nameof(SelectedSizeIndex));
    }

    /// <summary>
    /// Falls back to the PDF sizes when the printer yields no list or a single entry of zero width.
    /// </summary>
    public List<StandardPage> GetStartUpPrintersPages(string printerName)
    {
      var pages = StandardPage.GetFromPrinterNamed(printerName);
      if (pages == null || (pages.Count == 1 && pages.FirstOrDefault()?.Width == 0))
        pages = StandardPage.GetRhinoPDFPageSizes();
      return pages;
    }

    /// <summary>
    /// Tries to find a standard page that matches the passed page size.
    /// Detects when page is turned by 90 degrees and also comparision is done with 0.1 precision.
    /// </summary>
    /// <param name="previousPage">Page returned by previous comboBox' selection before update.</param>
    /// <param name="newPages">New pages to be compared.</param>
    /// <returns></returns>
    private int FindMatchingPageIndex(StandardPage previousPage, StandardPage[] newPages)
    {
      // Both sides are converted to millimetres first, so sheets defined in different units still
      // match; when the previous entry has no size, the dialog's own Width and Height are used
      // instead. Example: a previous sheet of 210 by 297 mm matches a new entry of 297 by 210 mm
      // through turnedCompare.
      double hA, wA;
      // Validate StandardPage width and height because Custom properties is returning 0 anytime on multiple selections of Custom in comboBox which is wrong.
      if (Math.Abs(previousPage.Width) < 0.1 && Math.Abs(previousPage.Height) < 0.1)
      {
        wA = Width * RhinoMath.UnitScale(UnitSystem, UnitSystem.Millimeters);
        hA = Height * RhinoMath.UnitScale(UnitSystem, UnitSystem.Millimeters);
      }
      else
      {
        wA = previousPage.Width * RhinoMath.UnitScale(previousPage.UnitSystem, UnitSystem.Millimeters);
        hA = previousPage.Height * RhinoMath.UnitScale(previousPage.UnitSystem, UnitSystem.Millimeters);
      }
      for (int i=0; i<newPages.Length;i++)
       {
        var newPage = newPages[i];
        double wB = newPage.Width * RhinoMath.UnitScale(newPage.UnitSystem, UnitSystem.Millimeters);
        double hB = newPage.Height * RhinoMath.UnitScale(newPage.UnitSystem, UnitSystem.Millimeters);

        bool normalCompare = Math.Abs(wA - wB) < 0.1 && Math.Abs(hA - hB) < 0.1;
        bool turnedCompare = Math.Abs(wA - hB) < 0.1 && Math.Abs(hA - wB) < 0.1;
        if (normalCompare || turnedCompare)
          return i;
      }

      // If not found Custom Page size will be selected.
      return 0;
    }

    /// <summary>
    /// returns page for current selection
    /// </summary>
    /// <returns>Null if "Custom" is selected</returns>
    private StandardPage GetActiveStandardPage()
    {
      // Index 0 is the custom entry, so it and negative indices give null; an index past the list
      // end also gives null through ElementAtOrDefault.
      if (SelectedSizeIndex <= 0)
        return null;
      return _allPages.ElementAtOrDefault(_selectedSizeIndex);
    }

    private int _selectedSizeIndex;
    private bool _bInSelectedSizeIndex;
    public int SelectedSizeIndex
    {
      get => _selectedSizeIndex;
      set
      {
        // An unchanged index does nothing. While m_is_updating is set the index is only stored,
        // which is how UpdatePageSizeFromWidthHeight records a match without resizing.
        if (!SetProperty(value, ref _selectedSizeIndex))
          return;

        if (m_is_updating)
          return;

        try
        {
          // Held true while Width and Height are written so their setters skip the reverse search.
          // Landscape swaps the sheet's sides, e.g. 8.5 by 11 in becomes Width 11, Height 8.5.
          m_is_updating = true;
          StandardPage page = GetActiveStandardPage();
          // if custom is selected don't adjust width and height
          if (page != null)
          {
            double s = RhinoMath.UnitScale(page.UnitSystem, UnitSystem);
            Width = _portrait ? page.Width * s : page.Height * s;
            Height = _portrait ? page.Height * s : page.Width * s;
            UpdateMaxDetailScaling();
          }
        }
        finally
        {
          m_is_updating = false;
        }
      }
    }

    private bool _portrait = true;
    /// <summary>
    /// Possible values; Portrait, Landscape
    /// </summary>
    public bool Portrait
    {
      get => _portrait;
      set
      {
        if (!SetProperty(value, ref _portrait))
          return;

        // With the custom entry active, the current sides are swapped only when they disagree with
        // the new orientation; a square size is left alone.
        var page = GetActiveStandardPage();
        if (page == null)
        {
          if (_portrait && Height < Width || (_portrait == false && Height > Width))
          {
            // Get in local variable so we don't swap directly in setter.
            double height_copy = Height;
            // Each assignment runs a setter that searches the sheet list, so after the swap the
            // custom size may match a listed sheet.
            double width_copy = Width;
            Width = height_copy;
            Height = width_copy;
          }
        }
        else
        {
          double s = RhinoMath.UnitScale(page.UnitSystem, UnitSystem);
          // The Width assignment briefly leaves both sides equal, so its search selects custom
          // unless a square sheet is listed; the Height assignment then finds the sheet again in
          // its new orientation.
          if ((_portrait && Width > Height) || (_portrait == false && Height > Width))
          {
            Width = _portrait ? page.Width * s : page.Height * s;
            Height = _portrait ? page.Height * s : page.Width * s;
          }
        }
      }
    }

    public List<string> UnitSelectionList { get; } = new List<string>
    { Localization.LocalizeString("Inch", 1345),
      Localization.LocalizeString("Centimeter", 1527),
      Localization.LocalizeString("Millimeter", 1528)
    };
    /// <summary>
    /// Raised by the SelectedUnitIndex setter so the label follows the chosen unit.
    /// </summary>
    public string SizeLabel => UnitSelectionList[SelectedUnitIndex];

    /// <summary>
    /// Whenever size or 'Portrait' is changed this function is used look for entry
    /// in page list to match partially.
    /// </summary>
    private void UpdatePageSizeFromWidthHeight()
    {
      // Compares in each sheet's own units with a 0.001 tolerance and, unlike
      // FindMatchingPageIndex, only in the orientation given by Portrait. Example: landscape Width
      // 11, Height 8.5 inches matches an 8.5 by 11 inch sheet. The first match wins; with none,
      // custom is selected.
      for (int index = 0; index < _allPages.Length; index++)
      {
        StandardPage page = _allPages[index];
        double s = RhinoMath.UnitScale(UnitSystem, page.UnitSystem);
        double w = _portrait ? _width * s : _height * s;
        double h = _portrait ? _height * s : _width * s;

        if (Math.Abs(page.Width - w) < 0.001 && Math.Abs(page.Height - h) < 0.001)
        {
          SelectedSizeIndex = index;
          return;
        }
      }
      // must be custom
      SelectedSizeIndex = 0;
    }

    /// <summary>
    /// Default size before any sheet is chosen, read in the current units.
    /// </summary>
    private double _width = 800;
    private double _height = 600;
    private bool m_is_updating = false;
    public double Width
    {
      get => _width;
      set
      {
        if (!SetProperty(value, ref _width))
          return;

        // Inside an update already running only the value is stored; otherwise the sheet selection
        // and spacing cap follow the new width.
        if (m_is_updating)
          return;

        try
        {
          m_is_updating = true;
          UpdatePageSizeFromWidthHeight();
          UpdateMaxDetailScaling();
        }
        finally
        {
          m_is_updating = false;
        }
      }
    }
    public double Height
    {
      get => _height;
      set
      {
        if (!SetProperty(value, ref _height))
          return;

        if (m_is_updating)
          return;

        try
        {
          m_is_updating = true;
          UpdatePageSizeFromWidthHeight();
          UpdateMaxDetailScaling();
        }
        finally
        {
          m_is_updating = false;
        }
      }
    }

    /// <summary>
    /// Starts with the PDF sizes so the constructor's SelectedSizeIndex and PageSizeNames index the
    /// same entries.
    /// </summary>
    private StandardPage[] _allPages = StandardPage.GetRhinoPDFPageSizes().ToArray();

    public UnitSystem UnitSystem
    {
      get
      {
        switch (SelectedUnitIndex)
        {
          case 0: return UnitSystem.Inches;
          case 1: return UnitSystem.Centimeters;
          case 2: return UnitSystem.Millimeters;
        }
        // Any index outside 0 to 2 is treated as millimetres.
        return UnitSystem.Millimeters;
      }
    }
    
    /// <summary>
    /// Units other than these three leave the selection unchanged.
    /// </summary>
    public void SetUnitSystem(UnitSystem us)
    {
      if (us == UnitSystem.Inches)
        SelectedUnitIndex = 0;

      if (us == UnitSystem.Centimeters)
        SelectedUnitIndex = 1;

      if (us == UnitSystem.Millimeters)
        SelectedUnitIndex = 2;
    }

    public int SelectedUnitIndex
    {
      get => _selectedUnitIndex;
      set
      {
        // Read before the index changes, since UnitSystem derives from it; this gives the factor
        // from old to new units.
        var previousUnitSystem = UnitSystem;
        if (SetProperty(value, ref _selectedUnitIndex))
        {
          RaisePropertyChanged(nameof(SizeLabel));
          double scale = RhinoMath.UnitScale(previousUnitSystem, UnitSystem);
          // Spacing is saved and reapplied after the cap is recomputed in the new units, so it is
          // clamped against the right maximum. Example: inches to millimetres scales by 25.4, so a
          // width of 8.5 becomes 215.9 and a spacing of 0.5 becomes 12.7.
          double spacing = _detailSpacing;
          Width = scale * _width;
          Height = scale * _height;
          UpdateMaxDetailScaling();
          DetailSpacing = scale * spacing;
        }
      }
    }
    /// <summary>
    /// Defaults to 0, so the model starts in inches until SetUnitSystem or the index is set.
    /// </summary>
    private int _selectedUnitIndex;
  }
}
