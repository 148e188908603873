/*
 * Lets the user check which annotation styles to import from a list of names, with search,
 * sortable columns and bulk checking. Each name becomes a StyleItem that keeps its position in the
 * input, so filtering and sorting the grid never change what SelectedIndices reports. The static
 * Show overloads run the dialog modally, and the DimensionStyle overload maps the chosen indices
 * back to the styles passed in. Check marks are toggled by clicking cells in the first column or
 * its header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
  /// <summary>
  /// Select annotation styles imported from a reference file.
  /// </summary>
  class ImportAnnotationStylesDialog : CommandDialog
  {
    /// <summary>
    /// Row data for the grid. Checked starts true, so every style is selected until the user clears
    /// it.
    /// </summary>
    private class StyleItem
    {
      private readonly Icon m_check_image;
      public bool Checked { get; set; } = true;

      public StyleItem(string name, int index, Icon checkImage)
      {
        Name = name ?? string.Empty;
        Index = index;
        m_check_image = checkImage;
      }

      public string Name { get; }
      public int Index { get; }
      /// <summary>
      /// Drives the first column: it returns the check image while the item is checked and nothing
      /// otherwise.
      /// </summary>
      public Image CheckIcon => Checked ? m_check_image : null;
    }

    private readonly StyleItem[] m_items;
    private readonly GridView m_grid;

    /// <summary>
    /// The state the next header click applies to all items; it starts false, so the first click
    /// clears every check.
    /// </summary>
    private bool m_check_state;
    /// <summary>
    /// Starts false, so the first click on the Name header sorts descending.
    /// </summary>
    private bool m_sort_descending;

    /// <summary>
    /// The grid's data store; filtering and sorting act on this view while m_items keeps the input
    /// order.
    /// </summary>
    private readonly FilterCollection<StyleItem> m_styles = new FilterCollection<StyleItem>();
    private string m_filter_text = string.Empty;

    /// <summary>
    /// Create a new import annotation styles dialog.
    /// </summary>
    /// <param name="names">Annotation style names to select from.</param>
    public ImportAnnotationStylesDialog(IEnumerable<string> names)
    {
      // The same icon instance is shared by all items.
      var check_image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CheckmarkPng, new Size(16, 16));
      // A null name list gives an empty dialog rather than an error.
      var style_names = (names ?? Enumerable.Empty<string>()).ToArray();
      m_items = new StyleItem[style_names.Length];
      for (int i = 0; i < style_names.Length; i++)
      {
        m_items[i] = new StyleItem(style_names[i], i, check_image);
      }
      m_styles.AddRange(m_items);

      m_grid = CreateStyleGrid();

      var filter_text_box = new SearchBox { PlaceholderText = Localization.LocalizeString("Search", 5534) };
      // Each text change re-filters the grid through SetFilterText.
      filter_text_box.TextBinding.Bind(GetFilterText, SetFilterText);

      var layout = new Rhino.UI.Controls.RhinoTableLayout(Rhino.UI.Controls.RhinoLayout.PaddingType.RhinoPanel, Rhino.UI.Controls.RhinoLayout.SpacingType.Dialog);
      layout.Rows.Add(new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("Select annotation styles to import", 5535) }, false)));
      layout.Rows.Add(new TableRow(new TableCell(filter_text_box, true)));
      layout.Rows.Add(new TableRow(new TableCell(m_grid, true)) { ScaleHeight = true });

      MinimumSize = new Size(400, 450);
      Resizable = true;
      ShowHelpButton = false;
      Buttons = ShowButtons.OKCancel;
      Content = layout;
      Title = Localization.LocalizeString("Import Annotation Styles", 5536);
    }

    /// <summary>
    /// Gets the selected annotation style source indices.
    /// </summary>
    public int[] SelectedIndices =>
      m_items.Where(item => item.Checked).Select(item => item.Index).ToArray();

    /// <summary>
    /// Show a dialog for selecting imported annotation styles.
    /// </summary>
    public static bool Show(Control parent, IEnumerable<DimensionStyle> styles, out DimensionStyle[] selectedStyles)
    {
      // The output is an empty array on every path that returns false.
      selectedStyles = new DimensionStyle[0];
      var style_list = (styles ?? Enumerable.Empty<DimensionStyle>()).ToArray();
      // With no styles, no dialog is shown.
      if (style_list.Length < 1)
      {
        return false;
      }

      if (!Show(parent, style_list.Select(style => style.Name), out var selected_indices))
      {
        return false;
      }

      // Indices are positions in style_list because the names were taken from it in order; this
      // returns false when OK was pressed with nothing checked.
      selectedStyles = selected_indices.Select(index => style_list[index]).ToArray();
      return selectedStyles.Length > 0;
    }

    /// <summary>
    /// Show a dialog for selecting imported annotation styles by name.
    /// </summary>
    public static bool Show(Control parent, IEnumerable<string> names, out int[] selectedIndices)
    {
      selectedIndices = new int[0];
      // The dialog is disposed once the indices have been read.
      using (var dialog = new ImportAnnotationStylesDialog(names))
      {
        // Any result other than Success, such as Cancel, leaves selectedIndices empty.
        if (dialog.ShowModal(parent) != Result.Success)
        {
          return false;
        }

        selectedIndices = dialog.SelectedIndices;
      }
      return selectedIndices.Length > 0;
    }

    protected override void OnShown(EventArgs e)
    {
      // Puts keyboard focus in the search box when the dialog opens, before the base handling
      // runs.
      Children.OfType<SearchBox>().FirstOrDefault()?.Focus();
      base.OnShown(e);
    }

    private GridView CreateStyleGrid()
    {
      var grid = new GridView
      {
        AllowMultipleSelection = true,
        GridLines = GridLines.Both,
        DataStore = m_styles
      };

      grid.Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("+/-", 5537),
        DataCell = new ImageViewCell("CheckIcon"),
        AutoSize = true,
        Editable = false,
        Resizable = false,
        Sortable = true
      });

      grid.Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Name", 5538),
        DataCell = new TextBoxCell { Binding = Binding.Property((StyleItem item) => item.Name) },
        AutoSize = true,
        Editable = false,
        Sortable = true,
        Expand = true
      });

      grid.ColumnHeaderClick += OnColumnHeaderClick;
      grid.MouseUp += OnGridMouseUp;
      return grid;
    }

    private string GetFilterText()
    {
      return m_filter_text;
    }

    private void SetFilterText(string value)
    {
      m_filter_text = value ?? string.Empty;

      // Both sides are lower-cased in the current culture, so matching is a case-insensitive
      // substring test; an empty filter matches every style.
      var search = m_filter_text.ToLower(System.Globalization.CultureInfo.CurrentCulture);
      m_styles.Filter = item => item.Name.ToLower(System.Globalization.CultureInfo.CurrentCulture).Contains(search);
      m_styles.Refresh();
    }

    private void OnColumnHeaderClick(object sender, GridColumnEventArgs e)
    {
      // On the check column header, this applies m_check_state to each item and then flips it, so
      // successive clicks alternate between clearing and checking all.
      if (e.Column.DisplayIndex == 0)
      {
        foreach (StyleItem item in m_styles)
        {
          item.Checked = m_check_state;
        }
        m_check_state = !m_check_state;
        m_styles.Refresh();
      }

      if (e.Column.DisplayIndex == 1)
      {
        if (m_sort_descending)
        {
          // Sorts ascending when the previous click sorted descending; the flag flips afterwards.
          m_styles.Sort = (x, y) => string.Compare(x.Name, y.Name, StringComparison.InvariantCulture);
        }
        else
        {
          m_styles.Sort = (x, y) => string.Compare(y.Name, x.Name, StringComparison.InvariantCulture);
        }

        m_sort_descending = !m_sort_descending;
      }
    }

    private void OnGridMouseUp(object sender, MouseEventArgs e)
    {
      // Only releases of the primary button toggle checks.
      if ((e.Buttons & MouseButtons.Primary) == 0)
      {
        return;
      }

      var cell = m_grid.GetCellAt(e.Location);
      // Ignores clicks outside the rows or outside the check column; RowIndex refers to a row in
      // the filtered view.
      if (cell == null || cell.RowIndex < 0 || cell.RowIndex >= m_styles.Count || cell.Column?.DisplayIndex != 0)
      {
        return;
      }

      // A click on an unselected row selects it first, so it is included in the bulk toggle below.
      if (!m_grid.SelectedRows.Contains(cell.RowIndex))
      {
        m_grid.SelectRow(cell.RowIndex);
      }

      // The new state is the inverse of the clicked row and is applied to every selected row, so a
      // mixed selection becomes uniform: clicking a checked row unchecks all selected rows.
      var check = !m_styles[cell.RowIndex].Checked;
      // ToList takes a copy of the selected rows before the items are changed.
      foreach (int row in m_grid.SelectedRows.ToList())
      {
        m_styles[row].Checked = check;
      }
      // Redraws only the changed rows so their check images update.
      m_grid.ReloadData(m_grid.SelectedRows);
    }
  }
}
