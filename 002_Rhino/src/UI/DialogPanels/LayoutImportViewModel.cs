using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Resources;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// GridView to get and display Layouts from a rhino file
  /// </summary>
  sealed class LayoutGridView : GridView
  {
    readonly LayoutImportViewModel m_view_model;

    public LayoutGridView(LayoutImportViewModel vm)
    {
      DataContext = m_view_model = vm;

      AllowMultipleSelection = true;

      GridLines = GridLines.Both;
      // The row height follows the normal font's text height plus 4 pixels of padding, and is
      // never below 20. A text height of 17.2 gives 18 + 4 = 22.
      RowHeight = Math.Max(20, (int)Math.Ceiling(EtoFonts.NormalFont.MeasureString("Awjqt").Height) + 4);
      ShowHeader = true;

      Size = new Size(100, 100);

      DataStore = m_view_model.LayoutCollection;

      Columns.Add(new GridColumn
      {
        HeaderText = "+/-",
        HeaderToolTip = Localization.LocalizeString("Select or Deselect all", 4378),
        DataCell = new ImageViewCell(nameof(LayoutImportObject.CheckIcon)),
        Editable = true,
        Sortable = true,
        Expand = false,
        AutoSize = true
      });

      Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Layout Name", 4379),
        HeaderToolTip = Localization.LocalizeString("Sort by layout name", 4380),
        DataCell = new TextBoxCell(nameof(LayoutImportObject.LayoutName)),
        Editable = false,
        Sortable = true,
        Expand = true
      });

      MouseUp += (_, args) => { PerformMouseClickArgs(args); };
      ColumnHeaderClick += (_, args) =>
      {
        // The column's display index identifies the column, so the +/- column has to stay first
        // and the name column second.
        if (args.Column.DisplayIndex == 0)
          ToggleAllCheckedFromHeader();
        else if (args.Column.DisplayIndex == 1)
          ToggleSortByName();
      };
    }

    /// <summary>
    /// Toggles the check-state of all layouts by clicking the +/- column header.
    /// </summary>
    private void ToggleAllCheckedFromHeader()
    {
      var collection = m_view_model.LayoutCollection;
      if (collection is null || collection.Count == 0)
        return;

      // If any layout is unchecked, the header checks all of them. Only when every layout is
      // already checked does it uncheck all, so mixed states always resolve to all checked.
      bool shouldCheck = false;
      for (int i = 0; i < collection.Count; i++)
      {
        if (!collection[i].Checked)
        {
          shouldCheck = true;
          break;
        }
      }

      for (int i = 0; i < collection.Count; i++)
        collection[i].Checked = shouldCheck;

      collection.Refresh();
    }

    /// <summary>
    /// Toggles alphabetical (A–Z) sorting of layout names by clicking the Layout Name header.
    /// </summary>
    private void ToggleSortByName()
    {
      var collection = m_view_model.LayoutCollection;
      if (collection is null || collection.Count < 2)
        return;

      m_view_model.SortNameAscending = !m_view_model.SortNameAscending;

      // The search filter is lifted while sorting so that hidden layouts are kept, then restored.
      var filter = collection.Filter;
      collection.Filter = null;

      // Flipping the flag before sorting means the first header click sorts A to Z, since the flag
      // starts false. Null names sort as empty strings, so they come first when ascending.
      var sorted = m_view_model.SortNameAscending
        ? collection.OrderBy(static o => o?.LayoutName ?? string.Empty, StringComparer.OrdinalIgnoreCase).ToList()
        : collection.OrderByDescending(static o => o?.LayoutName ?? string.Empty, StringComparer.OrdinalIgnoreCase).ToList();

      // The collection is refilled in place because the grid's DataStore and the search filter are
      // both bound to this same instance. Assigning a new collection would detach both.
      collection.Clear();
      for (int i = 0; i < sorted.Count; i++)
        collection.Add(sorted[i]);

      collection.Filter = filter;
      collection.Refresh();
    }

    /// <summary>
    /// Handles left-click behavior on layout grid rows.
    /// Left-click solely targeting the checkbox column toggles selected rows' check state.
    /// </summary>
    private void PerformMouseClickArgs(MouseEventArgs args)
    {
      if ((args.Buttons & MouseButtons.Primary) != MouseButtons.Primary)
        return;

      var cell = GetCellAt(args.Location);
      if (cell is null || cell.Column?.DisplayIndex != 0)
        return;

      // A row index of -1 means the click was not on a row, such as on the header, which is
      // handled by ColumnHeaderClick.
      if (cell.RowIndex == -1)
        return;

      ModifyCheckStates(cell.RowIndex);
    }

    /// <summary>
    /// Toggle the check-state of the selected layout rows.
    /// </summary>
    private void ModifyCheckStates(int selectedRow)
    {
      try
      {
        // A click on an unselected row adds it to the selection, so the clicked row is always
        // among the rows changed below.
        if (!SelectedRows.Contains(selectedRow))
          SelectRow(selectedRow);

        if (!SelectedRows.Any())
          return;

        // Row indexes are used directly against LayoutCollection, so they assume the grid shows
        // the collection's rows in the same order.
        var currentRow = m_view_model.LayoutCollection.ElementAtOrDefault(selectedRow);
        if (currentRow is null)
          return;

        // The new state comes from the clicked row, and every selected row is set to it rather
        // than flipped one by one. A selection of two checked rows and one unchecked row all
        // become unchecked when a checked row is clicked.
        bool newCheckState = !currentRow.Checked;

        var rows = SelectedRows.ToList();
        foreach (var row in rows)
          m_view_model.LayoutCollection[row].Checked = newCheckState;

        m_view_model.LayoutCollection.Refresh();
      }
      catch (Exception ex) { Rhino.Runtime.HostUtils.ExceptionReport(ex); }
    }
  }

  /// <summary>
  /// ViewModel behind which handles import layout UI
  /// </summary>
  class LayoutImportViewModel : ViewModel
  {
    // Icon constant ensures the resource is fetched once and can be reused by LayoutImportObject.
    public static readonly Icon CheckImage = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CheckmarkPng, new Size(16, 16));

    bool m_sort_name_ascending;
    string m_search_string;

    string m_file_path;

    public FilterCollection<LayoutImportObject> LayoutCollection { get; set; } = new FilterCollection<LayoutImportObject>();

    readonly RhinoDoc m_rhino_doc;

    /// <summary>
    /// Only need active doc here to add rough layouts info for layouts user want to import
    /// </summary>
    /// <param name="doc">Active doc</param>
    public LayoutImportViewModel(RhinoDoc doc)
    {
      m_rhino_doc = doc;
    }

    /// <summary>
    /// Delegate responsible for actually importing checked layouts
    /// </summary>
    public void OnOkButtonClicked()
    {
      if (m_rhino_doc is null) return;
      if (string.IsNullOrWhiteSpace(m_file_path)) return;

      try
      {
        // The file is checked again because it may have been moved or deleted since it was
        // browsed.
        if (!System.IO.File.Exists(m_file_path)) return;

        // Every checked layout is imported, including rows hidden by the search filter.
        foreach (var obj in LayoutCollection)
        {
          if (obj is not null && obj.Checked)
            m_rhino_doc.Views.ImportPageView(m_file_path, obj.ViewId, obj.LayoutName);
        }
      }
      catch (Exception ex)
      {
        // Layouts imported before a failing one stay in the document, and the remaining ones are
        // skipped.
        Dialogs.ShowMessage(ex.Message, Localization.LocalizeString("Import Layouts", 4383));
      }
    }

    public bool SortNameAscending
    {
      get => m_sort_name_ascending;
      set => SetProperty(value, ref m_sort_name_ascending);
    }

    public string SearchString
    {
      get => m_search_string;
      set
      {
        if (SetProperty(value, ref m_search_string))
          ApplySearchFilter();
      }
    }

    /// <summary>
    /// Filters visible layouts by layout name using the current SearchString.
    /// </summary>
    private void ApplySearchFilter()
    {
      // A search that is empty or only whitespace clears the filter and shows every layout.
      string pattern = (m_search_string ?? string.Empty).Trim();
      if (string.IsNullOrEmpty(pattern))
      {
        LayoutCollection.Filter = null;
        LayoutCollection.Refresh();
        return;
      }

      LayoutCollection.Filter = o =>
      {
        if (o is null)
          return false;

        string name = o.LayoutName ?? string.Empty;
        // This is a case-insensitive substring match, so "sh" matches both "Sheet 1" and "Shop".
        return name.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0;
      };

      LayoutCollection.Refresh();
    }

    /// <summary>
    /// Delegate responsible for prompting users file open dialog and also reading the Layouts inside the 3dm file
    /// </summary>
    /// <returns>If successful</returns>
    public bool OnLoadLayouts()
    {
      // Prompt the user for a file and check if user abort
      m_file_path = OnBrowseForFile();
      // A null path means the user cancelled, there was no selection, the file was missing, or the
      // dialog failed. In each case the previous path is overwritten.
      if (m_file_path is null)
        return false;

      // read all page views from the file, just read the info without loading geometry
      var page_views = File3dm.ReadPageViews(m_file_path);

      // If there is no layouts, display a message
      if (!page_views.Any())
      {
        Dialogs.ShowMessage(Localization.LocalizeString("No layouts found in the selected file", 4381), string.Empty, ShowMessageButton.OK, ShowMessageIcon.Information);
        return false;
      }

      BuildLayoutCollection(page_views);

      return true;
    }

    /// <summary>
    /// Builds all the layouts info into the list view of dialog box, use checked as true by default
    /// </summary>
    /// <param name="layouts">Layout infos from the selected file</param>
    public void BuildLayoutCollection(ViewInfo[] layouts)
    {
      LayoutCollection.Clear();

      foreach (var layout in layouts)
      {
        // Every layout starts checked, so without any changes OK imports all of them.
        LayoutImportObject item = new LayoutImportObject
        {
          Checked = true,                
          LayoutName = layout.Name,      
          ViewId = layout.Viewport.Id    
        };

        LayoutCollection.Add(item);
      }

      // The current search is applied again, so a new file's layouts are filtered by the text
      // already typed.
      ApplySearchFilter();
    }

    /// <summary>
    /// Prompts the user with a search dialog for to select file
    /// </summary>
    /// <returns>File path</returns>
    public string OnBrowseForFile()
    {
      try
      {
        var searchDialog = new OpenFileDialog
        {
          MultiSelect = false,
          Title = Localization.LocalizeString("Import layouts from file", 4382)
        };

        searchDialog.Filters.Add(new FileFilter(Localization.LocalizeString("Rhino 3D Models (*.3dm)", 1793), Localization.LocalizeString("*.3dm", 1794)));

        if (searchDialog.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok)
          return null;

        if (!searchDialog.Filenames.Any())
          return null;

        if (!System.IO.File.Exists(searchDialog.FileName))
          return null;

        return searchDialog.FileName;
      }

      catch (Exception ex)
      {
        Rhino.RhinoApp.WriteLine(ex.Message);
        return null;
      }
    }
  }

  //Used to display the Layouts within the 3DM data in the UI
  class LayoutImportObject : ViewModel
  {
    private bool m_checked;
    // dedicated DataCell for Layouts
    public bool Checked
    {
      get => m_checked;
      set
      {
        // CheckIcon is computed from Checked, so its change has to be raised here for the image
        // cell to update.
        if (SetProperty(value, ref m_checked))
          RaisePropertyChanged(nameof(CheckIcon));
      }
    }
    public Guid ViewId { get; set; }
    public string LayoutName { get; set; }

    // Return the icon if Checked is true; otherwise return null to be blank.
    public Image CheckIcon => Checked ? LayoutImportViewModel.CheckImage : null;
  }

}
