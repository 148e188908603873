/*
 * Lets the user pick a linetype file, reads its linetypes and lists them in a grid where each row
 * can be checked, filtered by name and sorted by name or pattern, with a drawn preview of each
 * pattern. Construction runs Constructor, then CreateLinetypeCollection, which opens the file
 * picker through GetLinetypesFromFile and turns each linetype into a LineTypeItem row with a text
 * pattern; CreateUi runs only if at least one row was made. Linetypes is both the row store and
 * the grid's DataStore, so filter and sort delegates set on it change what the grid shows. The
 * largest shape extent over all rows is computed once before the grid exists and passed to every
 * preview draw. The static ImportLinetypeNameConflictDialog is separate: it shows two linetypes
 * side by side and returns a number for the user's choice.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Rhino.ApplicationSettings;
using Rhino.Display;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Controls;
using Rhino.Resources;
using Rhino.UI.Forms;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// When the file picker is cancelled or the file holds no linetypes, CreateUi is skipped, so the
  /// dialog is left with no content, buttons or title.
  /// </summary>
  class LinetypeImportDialog : CommandDialog
  {
    /// <summary>
    /// LineTypeItem
    /// </summary>
    public class LineTypeItem : ViewModel
    {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="linetypeId"></param>
      public LineTypeItem(Guid linetypeId)
      {
        m_check_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CheckmarkPng, new Eto.Drawing.Size(16, 16));
        LineTypeId = linetypeId;
      }

      /// <summary>
      /// Gets or sets the associated Linetype.
      /// </summary>
      public Linetype Linetype { get; set; }

      /// <summary>
      /// Gets or sets the name.
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// Gets or sets the pattern.
      /// </summary>
      public string Pattern { get; set; }

      /// <summary>
      /// Gets or sets the original pattern.
      /// </summary>
      public string OriginalPattern { get; set; }

      /// <summary>
      /// Gets or sets the Linetype Id.
      /// </summary>
      public Guid LineTypeId { get; set; }

      /// <summary>
      /// Gets or sets index of the linetype in the document.
      /// </summary>
      public int LinetypeIndex { get; set; }

      /// <summary>
      /// Gets or sets whether the unit conversion for the pattern distances is disabled.
      /// </summary>
      public bool AlwaysModelDistances { get; set; }

      private readonly Eto.Drawing.Icon m_check_image;
      /// <summary>
      /// Rows start checked, so every linetype read from the file is selected until the user
      /// unchecks it.
      /// </summary>
      private bool m_checked = true;

      /// <summary>
      /// Gets or sets whether the check box is checked.
      /// </summary>
      public bool Checked
      {
        get { return m_checked; }
        set
        {
          // CheckIcon has no setter and is computed from m_checked, so its change is raised by
          // hand here; without that the image column would keep the old icon.
          SetProperty(value, ref m_checked);
          RaisePropertyChanged(nameof(CheckIcon));
        }
      }

      /// <summary>
      /// CheckIcon
      /// </summary>
      public Eto.Drawing.Image CheckIcon { get { return m_checked ? m_check_image : null; } }
    }
    /// <summary>
    /// Holds the value the next click on the check column header applies to every row; it starts
    /// false because rows start checked, so the first click unchecks all.
    /// </summary>
    private bool m_check_state;
    /// <summary>
    /// Starts false, so the first click on the Name header sorts descending and the next one
    /// ascending.
    /// </summary>
    private bool m_desc;
    private readonly Window m_window;

    /// <summary>
    /// Starts true, so the first click on the Pattern header sorts by ascending lengths.
    /// </summary>
    private bool m_pattern_desc = true;
    private FilterCollection<LineTypeItem> m_linetypes = new FilterCollection<LineTypeItem>();

    /// <summary>
    /// Matches the GridView.DataStore property and is used
    /// for filtering and search features.
    /// </summary>
    public FilterCollection<LineTypeItem> Linetypes
    {
      get { return m_linetypes; }
      set { m_linetypes = value; }
    }

    /// <summary>
    /// Gets or sets the document.
    /// </summary>
    public RhinoDoc Document { get; set; }

    private string FilterText { get; set; } = string.Empty;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="doc"></param>
    public LinetypeImportDialog(RhinoDoc doc)
    {
      Constructor(doc);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="doc"></param>
    public LinetypeImportDialog(RhinoDoc doc, Window parent)
    {
      m_window = parent;
      Constructor(doc);
    }

    /// <summary>
    /// Shared by both public constructors; a null document falls back to the active document.
    /// </summary>
    void Constructor(RhinoDoc doc)
    {
      if (doc == null)
        doc = RhinoDoc.ActiveDoc;

      Document = doc;

      if (!CreateLinetypeCollection())
        return;

      CreateUi();
    }

    void CreateUi()
    {
      // Must run after CreateLinetypeCollection, since it scans the rows already in m_linetypes.
      ComputeMaxShapeExtent();
      var searchBox = new SearchBox()
      {
        PlaceholderText = Localization.LocalizeString("Search", 1855)
      };
      // Each change of the search text goes through SetFilterText, so the grid is refiltered as
      // the user types.
      searchBox.TextBinding.Bind(GetFilterText, SetFilterText);

      var gridView = CreateLinetypeGridView();
      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPanel, RhinoLayout.SpacingType.Dialog);

      layout.Rows.Add(new TableRow(
        new TableCell(new Label { Text = Localization.LocalizeString("Select linetypes to import", 1780) })));

      layout.Rows.Add(new TableRow(
        new TableCell(searchBox, true)));

      // ScaleHeight lets the grid row take the extra height when the dialog is resized.
      layout.Rows.Add(new TableRow(
        new TableCell(gridView, true)) { ScaleHeight = true });

      MinimumSize = new Size(500, 450);
      Resizable = true;
      Buttons = ShowButtons.OKCancel;
      Content = layout;
      Title = Localization.LocalizeString("Import Linetypes", 1781);
    }

    /// <summary>
    /// Returns the number only when the pattern has no comma, that is one segment; for example
    /// "12.50" gives 12.5, while "1.00, 0.50" or text that fails to parse gives 0.
    /// </summary>
    private double GetContinuousLineLength(string pattern)
    {
      try
      {
        if (!pattern.ToLowerInvariant().Contains(","))
          return double.Parse(pattern.ToLowerInvariant(), CultureInfo.InvariantCulture);

        return 0;
      }
      catch { }

      return 0;
    }

    /// <summary>
    /// Returns the first comma-separated value, for example "1.00, 0.50" gives 1.0; a
    /// single-segment pattern or a parse failure gives 0.
    /// </summary>
    private double GetFirstDashLength(string pattern)
    {
      try
      {
        if (!pattern.Contains(","))
          return 0;

        var parts = pattern.ToLowerInvariant().Split(new []{ ',' }, StringSplitOptions.RemoveEmptyEntries);
        if (0 < parts.Length)
          return double.Parse(parts[0], CultureInfo.InvariantCulture);
      }
      catch { }

      return 0;
    }

    /// <summary>
    /// Returns the second comma-separated value, for example "1.00, 0.50" gives 0.5; the leading
    /// space left by the split is accepted by double.Parse; fewer than two values or a parse
    /// failure gives 0.
    /// </summary>
    private double GetFirstGapLength(string pattern)
    {
      try
      {
        if (!pattern.Contains(","))
          return 0;

        var parts = pattern.ToLowerInvariant().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        if (1 < parts.Length)
          return double.Parse(parts[1], CultureInfo.InvariantCulture);
      }
      catch { }

      return 0;
    }

    /// <summary>
    /// Focus is set before base.OnShown runs, looking only at the dialog's direct children for a
    /// SearchBox.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      // Put focus on the search box.
      Children.OfType<SearchBox>().FirstOrDefault()?.Focus();

      base.OnShown(e);
    }

    private string GetFilterText()
    {
      return FilterText;
    }

    private void SetFilterText(string value)
    {
      FilterText = value;
      FilterLinetypes();
    }

    private void FilterLinetypes()
    {
      try
      {
        // The match is a case-insensitive substring test in the current culture, so an empty
        // filter keeps every non-null row because every string contains the empty string.
        var lower_case_filter_text = FilterText.ToLower(CultureInfo.CurrentCulture);
        Linetypes.Filter = filter => filter != null && filter.Name.ToLower(CultureInfo.CurrentCulture).Contains(lower_case_filter_text);
      }
      catch
      {
        Linetypes = new FilterCollection<LineTypeItem>(m_linetypes);
      }
      // Refresh applies the new filter delegate to the rows the grid shows.
      Linetypes.Refresh();
    }

    private GridView CreateLinetypeGridView()
    {
      var gv = new GridView();

      // Multiple selection lets one click in the check column set the state of all selected rows
      // at once.
      gv.AllowMultipleSelection = true;

      var dc_grid_painter = new DrawableCell();
      // The Pattern column has no binding; each of its cells is painted by Dc_Grid_Painter.
      dc_grid_painter.Paint += Dc_Grid_Painter;

      // Header clicks go to PerformColumnSorting, which sets sort delegates on Linetypes and turns
      // a click on the first header into a check-all or uncheck-all.
      gv.ColumnHeaderClick += (_, args) => PerformColumnSorting(args);

      gv.Columns.Add(new GridColumn
      {
        DataCell = new ImageViewCell("CheckIcon"),
        AutoSize = true,
        Editable = false,
        Resizable = false,
        HeaderText = Localization.LocalizeString("+/-", 3286),
        Sortable = true
      });

      gv.Columns.Add(
        new GridColumn
        {
          DataCell = new TextBoxCell { Binding = Binding.Property<LineTypeItem, string>(r => r.Name) },
          Width = 100,
          HeaderText = Localization.LocalizeString("Name", 259),
          AutoSize = true,
          Sortable = true,
        }
      );

      gv.Columns.Add(
        new GridColumn
        {
          DataCell = dc_grid_painter,
          Width = 400,
          HeaderText = Localization.LocalizeString("Pattern", 264),
          AutoSize = true,
          Expand = true,
          Sortable = true
        }
      );

      // Mouse-up on the first column toggles check marks; see PerformMouseClickArgs.
      gv.MouseUp += (_, args) => PerformMouseClickArgs(ref gv, args);

      gv.Height = 300;
      // The row height leaves vertical room for the drawn pattern preview.
      gv.RowHeight = 28;
      gv.GridLines = GridLines.Both;
      // Binding the grid to Linetypes makes the filter and sort set on that collection show in the
      // grid.
      gv.DataStore = Linetypes;

      return gv;
    }

    /// <summary>
    /// Acts only on a primary-button click in the column at display index 0 on a real row. If the
    /// clicked row is not selected it is selected first; then every selected row gets the opposite
    /// of the clicked row's state. For example, clicking a checked row while two unchecked rows are
    /// also selected leaves all three unchecked.
    /// </summary>
    void PerformMouseClickArgs(ref GridView gv, MouseEventArgs args)
    {
      if ((args.Buttons & MouseButtons.Primary) != MouseButtons.Primary)
        return;

      var cell = gv.GetCellAt(args.Location);

      // Also returns when no cell or column was hit, because a null DisplayIndex is never equal to
      // 0.
      if (cell?.Column?.DisplayIndex != 0)
        return;

      if (cell.RowIndex == -1)
        return;

      if (!gv.SelectedRows.Contains(cell.RowIndex))
        gv.SelectRow(cell.RowIndex);

      if (!gv.SelectedRows.Any())
        return;

      // The grid row index is used directly as an index into Linetypes, the grid's data store.
      var item = Linetypes.ElementAtOrDefault(cell.RowIndex);
      if (item == null)
        return;

      var value = !item.Checked;

      foreach (var row in gv.SelectedRows.ToList())
        Linetypes[row].Checked = value;

      // Only the selected rows are reloaded, which is enough since only they changed.
      gv.ReloadData(gv.SelectedRows);
    }

    private void PerformColumnSorting(GridColumnEventArgs args)
    {
      // The check column does not sort; each click sets all rows to m_check_state and then flips
      // it, so clicks alternate between uncheck all and check all.
      if (args.Column.DisplayIndex == 0)
      {
        foreach (var lineTypeItem in Linetypes)
        {
          lineTypeItem.Checked = m_check_state;
        }

        m_check_state = !m_check_state;
        Linetypes.Refresh();
      }
      if (args.Column.DisplayIndex == 1)
      { // Name
        if (m_desc)
        {
          Linetypes.Sort = (x, y) => StringComparer.InvariantCulture.Compare(x.Name, y.Name);
          m_desc = false;
        }
        else
        {
          Linetypes.Sort = (x, y) => StringComparer.InvariantCulture.Compare(y.Name, x.Name);
          m_desc = true;
        }
      }
      else if (args.Column.DisplayIndex == 2) // Pattern
      {
        if (m_pattern_desc)
        {
          // Compares by continuous length, then first dash, then first gap. For example "5.00"
          // against "1.00, 0.50" compares 5 with 0, so the dashed pattern comes first; "1.00,
          // 0.50" against "1.00, 0.25" ties on 0 and on 1.0, then 0.5 against 0.25 puts the second
          // one first.
          Linetypes.Sort = (x, y) =>
          {
            var result = GetContinuousLineLength(x.Pattern.ToLowerInvariant()).CompareTo(GetContinuousLineLength(y.Pattern.ToLowerInvariant()));
            if (0 == result)
              result = GetFirstDashLength(x.Pattern.ToLowerInvariant()).CompareTo(GetFirstDashLength(y.Pattern.ToLowerInvariant()));
            if (0 == result)
              result = GetFirstGapLength(x.Pattern.ToLowerInvariant()).CompareTo(GetFirstGapLength(y.Pattern.ToLowerInvariant()));
            return result;
          };
          m_pattern_desc = false;
        }
        else
        {
          // Same three keys as the ascending case, with x and y swapped to reverse the order.
          Linetypes.Sort = (x, y) =>
          {
            var result = GetContinuousLineLength(y.Pattern.ToLowerInvariant()).CompareTo(GetContinuousLineLength(x.Pattern.ToLowerInvariant()));
            if (0 == result)
              result = GetFirstDashLength(y.Pattern.ToLowerInvariant()).CompareTo(GetFirstDashLength(x.Pattern.ToLowerInvariant()));
            if (0 == result)
              result = GetFirstGapLength(y.Pattern.ToLowerInvariant()).CompareTo(GetFirstGapLength(x.Pattern.ToLowerInvariant()));
            return result;
          };
          m_pattern_desc = true;
        }
      }
    }

    /// <summary>
    /// Returns false when no file was chosen, no linetypes were read or no rows were added; the
    /// constructor then skips building the UI.
    /// </summary>
    private bool CreateLinetypeCollection()
    {
      Linetypes.Clear();

      var linetypes = GetLinetypesFromFile();
      if (linetypes == null)
        return false;

      foreach (var lt in linetypes)
      {
        var count = lt.SegmentCount;
        var pattern = string.Empty;

        for (var i = 0; i < count; i++)
        {
          // Only each segment's length goes into the text pattern; the second output is ignored.
          lt.GetSegment(i, out var distance, out var _);
          pattern += $"{distance:F2}, ";
        }

        // Removes the separator written after the last segment, so "1.00, 0.50, " becomes "1.00,
        // 0.50".
        pattern = pattern.Substring(0, pattern.Length - 2);

        var linetypeItem = new LineTypeItem(lt.Id)
        {
          Linetype = lt,
          Name = lt.Name,
          Pattern = pattern,
          OriginalPattern = pattern,
          AlwaysModelDistances = lt.AlwaysModelDistances,
          LinetypeIndex = lt.LinetypeIndex,
        };

        Linetypes.Add(linetypeItem);
      }

      return Linetypes.Count > 0;
    }

    /// <summary>
    /// Returns null when the picker is cancelled, no file is chosen, the chosen path does not exist
    /// or the file yields no linetypes; only the last case shows a message.
    /// </summary>
    private Linetype[] GetLinetypesFromFile()
    {
      // Select linetype file.
      var dlg = new OpenFileDialog
      {
        MultiSelect = false,
        Title = Localization.LocalizeString("Select Linetype File", 1792),

        Filters =
        {
          new FileFilter { Name= Localization.LocalizeString("Rhino 3D Models (*.3dm)", 1793),
                  Extensions = new []{ Localization.LocalizeString("*.3dm", 1794) }
          },
          new FileFilter { Name= Localization.LocalizeString("Linetype files (*.lin,*.txt)", 1795),
                  Extensions = new []{ Localization.LocalizeString("*.lin", 1796), Localization.LocalizeString("*.txt", 1797) }
          },
          new FileFilter { Name= Localization.LocalizeString("Supported Files (*.*)", 1798),
                  Extensions = new []{ Localization.LocalizeString("*.lin", 1799), Localization.LocalizeString("*.txt", 1800), Localization.LocalizeString("*.3dm", 1801) }
          }
        },

        CurrentFilterIndex = 2
      };

      // m_window is null when the dialog was created through the single-argument constructor.
      if (dlg.ShowDialog(m_window) != DialogResult.Ok)
        return null;

      if (!dlg.Filenames.Any())
        return null;

      if (!File.Exists(dlg.FileName))
        return null;

      // Read linetypes from file.
      var linetypes = Linetype.ReadFromFile(dlg.FileName);

      if (!linetypes.Any())
      {
        var rhino = Localization.LocalizeString("Rhino", 1802);
        var title = Localization.LocalizeString("Linetypes", 1803);
        // The caption joins the localized product name, the running application's major version
        // and the localized word for linetypes.
        var caption = $"{rhino} {Rhino.RhinoApp.Version.Major} {title}";

        Dialogs.ShowMessage($"{Localization.LocalizeString("No linetypes found in", 1804)}\n\r{dlg.FileName}", caption, ShowMessageButton.OK, ShowMessageIcon.Exclamation);
        return null;
      }

      return linetypes;
    }

    private void Dc_Grid_Painter(object sender, CellPaintEventArgs e)
    {
      // Cells whose item is not a LineTypeItem are left unpainted.
      if (!(e.Item is LineTypeItem ltitem))
        return;

      var bg = ApplicationSettings.AppearanceSettings.GetPaintColor(PaintColor.TextEnabled).ToEto();
      var r = e.ClipRectangle;

      // The preview fills the cell's clip rectangle, with its width and height truncated to whole
      // pixels, and every row gets the same m_max_shape_extent.
      LinetypeDialogCustom.DrawLinetypePreviewCore(
        ltitem.Linetype,
        (int)r.Width,
        (int)r.Height,
        e.Graphics,
        bg,
        m_max_shape_extent
      );
    }

    /// <summary>
    /// Stays 0 until ComputeMaxShapeExtent runs during CreateUi.
    /// </summary>
    private double m_max_shape_extent = 0;

    /// <summary>
    /// Takes the largest LinetypeMaxShapeExtent over all rows, skipping rows without a linetype; if
    /// no row gives a value above 0, the result stays 0.
    /// </summary>
    private void ComputeMaxShapeExtent()
    {
      double maxShapeExtent = 0;

      foreach (var lt in m_linetypes)
      {
        // Capture the max shape extent across all types
        var dlt = lt?.Linetype;
        if (null == dlt)
          continue;

        var shapeExtent = DrawingUtilities.LinetypeMaxShapeExtent(dlt);
        if (shapeExtent > maxShapeExtent)
          maxShapeExtent = shapeExtent;
      }

      m_max_shape_extent = maxShapeExtent;
    }

    /// <summary>
    /// ImportLinetypeNameConflictDialog
    /// </summary>
    /// <param name="importedLinetype"></param>
    /// <param name="existingDocumentLinetype"></param>
    /// <returns></returns>
    public static int ImportLinetypeNameConflictDialog(Linetype importedLinetype, Linetype existingDocumentLinetype)
    {
      var dlg = new Eto.Forms.Dialog
      {
        Padding = new Eto.Drawing.Padding(10),
        Title = Rhino.UI.Localization.LocalizeString("Import Linetypes", 1840)
      };
      dlg.UseRhinoStyle();

      var docLinetypeText = Rhino.UI.Localization.LocalizeString("Document linetype", 1841);
      var importLinetypeText = Rhino.UI.Localization.LocalizeString("Imported linetype", 1842);
      var conflictingNameText = Rhino.UI.Localization.LocalizeString("A linetype named", 1843);
      var alreadyExistsText = Rhino.UI.Localization.LocalizeString("already exists.", 1844);
      var header = $"{conflictingNameText} {existingDocumentLinetype.Name} {alreadyExistsText}";
      var question = Rhino.UI.Localization.LocalizeString("Do you want to replace it with a new definition?", 1845);

      var labelLayout = new StackLayout
      {
        Orientation = Eto.Forms.Orientation.Vertical,
        Items =
        {
          new StackLayoutItem { Control = new Label { Text = header }, Expand = false },
          new StackLayoutItem { Control = new Label { Text = question }, Expand = false }
        }
      };

      var labelContainer = new StackLayout
      {
        Orientation = Eto.Forms.Orientation.Vertical,
        HorizontalContentAlignment = Eto.Forms.HorizontalAlignment.Left,
        Items = { labelLayout },
        Padding = new Eto.Drawing.Padding(6, 4, 0, 6)
      };

      // Create linetype patterns.
      var layout = new StackLayout
      {
        Orientation = Eto.Forms.Orientation.Vertical,
        HorizontalContentAlignment = Eto.Forms.HorizontalAlignment.Center,
        Spacing = 12,
        Padding = new Eto.Drawing.Padding(4, 4, 4, 0)
      };

      var size = new Eto.Drawing.Size(406, 32);

      // Both previews are drawn with the larger of the two extents, so they are given the same
      // value.
      var max_shape_extent = Math.Max(DrawingUtilities.LinetypeMaxShapeExtent(existingDocumentLinetype),
        DrawingUtilities.LinetypeMaxShapeExtent(importedLinetype));

      var docPanel = new Panel
      {
        Size = size
      };

      var docDraw = new DrawLineType(existingDocumentLinetype, max_shape_extent);
      docPanel.Content = docDraw;

      var importPanel = new Panel
      {
        Size = size
      };
      var importDraw = new DrawLineType(importedLinetype, max_shape_extent) { Size = size };
      importPanel.Content = importDraw;

      layout.Items.Add(docLinetypeText + " " + existingDocumentLinetype.Name);
      layout.Items.Add(docPanel);
      layout.Items.Add(importLinetypeText + " " + importedLinetype.Name);
      layout.Items.Add(importPanel);

      // The button handlers write the choice into this local before closing the dialog, and it is
      // read only after ShowModal returns.
      int btn_selection = 0;
      var btn_yes = new Button
      {
        Text = Rhino.UI.Localization.LocalizeString("Yes", 1846)
      };
      btn_yes.Click += (sender, args) =>
      {
        btn_selection = 1;
        dlg.Close();
      };

      var btn_yes_to_all = new Button
      {
        Text = Rhino.UI.Localization.LocalizeString("Yes to All", 1847)
      };

      btn_yes_to_all.Click += (sender, args) =>
      {
        btn_selection = 2;
        dlg.Close();
      };

      var btn_no = new Button
      {
        Text = Rhino.UI.Localization.LocalizeString("No", 1848)
      };
      btn_no.Click += (sender, args) =>
      {
        btn_selection = 3;
        dlg.Close();
      };

      var btn_no_to_all = new Button
      {
        Text = Rhino.UI.Localization.LocalizeString("No to All", 1849)
      };

      btn_no_to_all.Click += (sender, args) =>
      {
        btn_selection = 4;
        dlg.Close();
      };

      var btn_cancel = new Button
      {
        Text = Rhino.UI.Localization.LocalizeString("Cancel", 1850)
      };

      btn_cancel.Click += (sender, args) =>
      {
        btn_selection = 0;
        dlg.Close();
      };

      var buttonLayout = new StackLayout
      {
        Orientation = Eto.Forms.Orientation.Horizontal,
        Items = { btn_yes, btn_yes_to_all, btn_no, btn_no_to_all, btn_cancel },
        Spacing = 4
      };
      layout.Items.Add(buttonLayout);

      var alternateLayout = new StackLayout
      {
        Orientation = Eto.Forms.Orientation.Vertical,
        Items = { labelContainer , layout },
        Spacing = 4,
        Padding = new Eto.Drawing.Padding(4, 4)
      };

      dlg.Content = alternateLayout;
      // ShowModal blocks until a button handler or the window's close control ends the dialog.
      dlg.ShowModal(RhinoEtoApp.MainWindowForOwner);

      return btn_selection;
    }

    /// <summary>
    /// A drawable that draws one linetype preview over its clip rectangle each time it paints,
    /// using the maximum shape extent fixed at construction.
    /// </summary>
    internal class DrawLineType : Eto.Forms.Drawable
    {
      readonly Linetype m_lt;
      readonly double m_max_shape_extent;

      public DrawLineType(Linetype linetype, double maxShapeExtent = 0)
      {
        m_lt = linetype;
        m_max_shape_extent = maxShapeExtent;
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        // The color comes from the enabled-text paint color in the appearance settings and is read
        // on each paint.
        var bg = ApplicationSettings.AppearanceSettings.GetPaintColor(PaintColor.TextEnabled).ToEto();

        LinetypeDialogCustom.DrawLinetypePreviewCore(
            m_lt,
          (int)e.ClipRectangle.Width,
          (int)e.ClipRectangle.Height,
          e.Graphics,
          bg,
          m_max_shape_extent
        );
      }
    }
  }
}
