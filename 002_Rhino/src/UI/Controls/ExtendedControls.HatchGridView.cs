/*
 * Lists the document's in-use hatch patterns in a grid with a check column, a sortable name column
 * and a custom-painted preview column. The parent CommandDialog's default button stays enabled
 * only while at least one row is checked. The constructor builds the columns, loads
 * HatchCollection and binds it as DataStore. Header clicks and primary-button mouse-ups then
 * change either the Checked flags or the order of that collection. HatchDescription is the row
 * model: setting Checked raises change notices for both Checked and CheckIcon, so the first
 * column's image follows the flag.
 */
using System;
using System.Linq;

using Rhino.Display;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Forms;

using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class HatchGridView : GridView
  {
    readonly RhinoDoc m_document;
    /// <summary>
    /// Position in the name-header sort cycle: 0 sorts ascending by name next, 1 descending, 2 back
    /// to table index order.
    /// </summary>
    int m_hatch_name_sort;
    /// <summary>
    /// Value the next click on the check header writes to every row. It flips after each such
    /// click, so the first click checks all rows and the second unchecks them.
    /// </summary>
    bool m_check_global_state = true;

    public HatchGridView(RhinoDoc doc)
    {
      // A null document returns before any column, handler or data is set up, leaving an empty
      // grid with HatchCollection null.
      if (doc == null)
        return;

      m_document = doc;
      ShowHeader = true;
      Border = BorderType.Line;
      GridLines = GridLines.Both;
      RowHeight = 48;
      Height = 100;
      AllowMultipleSelection = true;

      // create DrawableCell
      var dc = new DrawableCell();
      dc.Paint += Dc_Paint;

      //create all columns
      Columns.Add(new GridColumn
      {
        DataCell = new ImageViewCell("CheckIcon"),
        AutoSize = true,
        Editable = false,
        Resizable = false,
        HeaderText = Localization.LocalizeString("+/-", 3286),
        Sortable = true
      });

      // Display index 1, so header clicks here drive the name sort cycle.
      Columns.Add(new GridColumn
      {
        DataCell = new TextBoxCell { Binding = Binding.Property((HatchDescription r) => r.HatchPattern.Name) },
        Width = 10,
        Sortable = true,
        Editable = false,
        HeaderText = Localization.LocalizeString("Name", 1771),
        AutoSize = true
      });

      // Display index 2: Dc_Paint draws this column, and clicks in it never toggle checks.
      Columns.Add(new GridColumn
      {
        DataCell = dc,
        AutoSize = true,
        Editable = false,
        HeaderText = Localization.LocalizeString("Pattern", 1772),
        Expand = true
      });

      MouseUp += (_, args) =>
        {
          PerformMouseClickArgs(args);
        };

      ColumnHeaderClick += HatchGridView_ColumnHeaderClick;

      LoadHatchCollection();

      // Bound after loading so the grid shows the filtered, ordered collection.
      DataStore = HatchCollection;
    }

    private void HatchGridView_ColumnHeaderClick(object sender, GridColumnEventArgs e)
    {
      if (e.Column?.DisplayIndex == 0)
      {
        // Each row is reloaded on its own so its check icon redraws.
        for (int i = 0; i < HatchCollection.Count; i++)
        {
          HatchCollection[i].Checked = m_check_global_state;

          ReloadData(i);
        }

        m_check_global_state = !m_check_global_state;

        SetOkButtonState();
      }

      if (e.Column?.DisplayIndex == 1)
      {
        // Three clicks on Name give ascending, then descending, then index-then-name order, after
        // which the cycle restarts.
        switch (m_hatch_name_sort)
        {
          case 0:
            HatchCollection = new FilterCollection<HatchDescription>(HatchCollection.OrderBy(c => c.HatchPattern.Name));
            m_hatch_name_sort++;
            break;
          case 1:
            HatchCollection = new FilterCollection<HatchDescription>(HatchCollection.OrderByDescending(c => c.HatchPattern.Name));
            m_hatch_name_sort++;
            break;
          case 2:
            HatchCollection = new FilterCollection<HatchDescription>(HatchCollection.OrderBy(c => c.HatchPattern.Index).ThenBy(c => c.HatchPattern.Name));
            m_hatch_name_sort = 0;
            break;
        }

        // Each sort builds a new FilterCollection, so it has to be rebound for the grid to show
        // the new order.
        DataStore = HatchCollection;
      }
    }

    /// <summary>
    /// On a primary-button release, sets every selected row to the opposite of the clicked row's
    /// current state. If the clicked row was unchecked, all selected rows become checked; otherwise
    /// all become unchecked.
    /// </summary>
    private void PerformMouseClickArgs(MouseEventArgs args)
    {
      if ((args.Buttons & MouseButtons.Primary) == 0)
        return;

      var cell = GetCellAt(args.Location);

      if (cell == null)
        return;

      if (cell.Column?.DisplayIndex == 2)
        return;

      // A row index of -1 means no data row was hit.
      if (cell.RowIndex == -1)
        return;

      // An unselected clicked row is selected first so the toggle below covers it.
      if (!SelectedRows.Contains(cell.RowIndex))
        SelectRow(cell.RowIndex);

      if (!SelectedRows.Any())
        return;

      var data_at_clicked_cell = HatchCollection.ElementAtOrDefault(cell.RowIndex);

      if (data_at_clicked_cell == null)
        return;

      var check_all = !data_at_clicked_cell.Checked;

      var selected_rows = SelectedRows.ToList();

      foreach (var row in selected_rows)
      {
        HatchCollection[row].Checked = check_all;
      }

      ReloadData(SelectedRows);

      SetOkButtonState();
    }

    internal void SetOkButtonState()
    {
      // The first CommandDialog among the ancestors has its default button enabled only when some
      // row is checked. Without such a dialog or default button, nothing changes.
      var checked_any = HatchCollection.Any(c => c.Checked);

      var parent_dialog = Parents.OfType<CommandDialog>().FirstOrDefault();

      if (parent_dialog?.DefaultButton != null)
        parent_dialog.DefaultButton.Enabled = checked_any;
    }

    private void LoadHatchCollection()
    {
      //need to keep add default hatches after standard
      try
      {
        if (m_document == null)
          return;

        var hatch_count = HatchCollection?.Count;
        var rhino_hatch_count = m_document.HatchPatterns.Count;

        // Rebuilds from scratch when nothing is loaded or the row count differs from the table
        // count by anything other than 0 or +1. With 10 patterns in the document, 10 or 11 rows
        // take the merge path, while 9 or 12 rows rebuild.
        if (HatchCollection == null || (hatch_count != rhino_hatch_count && hatch_count != rhino_hatch_count + 1))
        {
          HatchCollection = new FilterCollection<HatchDescription>();

          // always need to add the default new hatch table patterns to be consistent
          AddDefaultHatchesToHatchTable();

          // Deleted patterns are skipped; the InUse filter below narrows the list further.
          foreach (var hp in m_document.HatchPatterns.Where(c => !c.IsDeleted))
          {
            var hs = new HatchDescription
            {
              HatchPattern = hp
            };

            HatchCollection.Add(hs);
          }
        }
        else
        {
          foreach (var hp in m_document.HatchPatterns.Where(c => !c.IsDeleted))
          {
            // The merge path adds only patterns whose Id is not listed yet, so existing rows keep
            // their Checked flags.
            if (HatchCollection.Where(c => c.HatchPattern?.Id == hp.Id).Any())
              continue;

            var hs = new HatchDescription
            {
              HatchPattern = hp
            };

            HatchCollection.Add(hs);
          }
        }

        // The final list keeps only patterns in use, ordered by table index and then name, which
        // is also the order the third name-header click restores.
        HatchCollection = new FilterCollection<HatchDescription>(HatchCollection.Where(c =>
          {
            return c.HatchPattern.InUse;
          }
        ).OrderBy(c => c.HatchPattern.Index).ThenBy(c => c.HatchPattern.Name));
      }
      catch (Exception e)
      {
        // Errors are reported and swallowed, leaving HatchCollection as it stood when the failure
        // happened.
        HostUtils.DebugString("Exception caught during SelHatchPattern LoadHatchCollection");
        HostUtils.ExceptionReport(e);
      }
    }

    public FilterCollection<HatchDescription> HatchCollection { get; set; }

    void AddDefaultHatchesToHatchTable()
    {
      if (m_document == null)
        return;

      HatchGrid.LoadDefaultHatchPatterns(m_document, false);
    }

    /// <summary>
    /// Paints one preview cell. It draws the pattern's preview lines sized to the cell's clip
    /// bounds, or a solid fill when no lines come back, then a border.
    /// </summary>
    private void Dc_Paint(object sender, CellPaintEventArgs e)
    {
      try
      {
        if (!(e.Item is HatchDescription hatch_description))
          return;

        Graphics graphics = e.Graphics;

        var draw_color = ThemeSettings.Content.Text.Enabled;

        // Set highlight color for the selected row
        if (e.CellState == CellStates.Selected && HasFocus)
          draw_color = ThemeSettings.Content.Text.Highlight;

        // Get screen scale value for pen width
        var pixel_size = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? 1f;
        // Pen width follows the main window's logical pixel size, falling back to 1 when there is
        // no main window.
        var pen = new Pen(draw_color, pixel_size);
        var bounds = graphics.ClipBounds;

        // Offset so you only see one border color when drawing columns and rows
        bounds.Width -= 1f;
        bounds.Height -= 1f;

        // A missing or invalid pattern draws nothing at all, not even the border.
        if (hatch_description.HatchPattern == null || !hatch_description.HatchPattern.IsValid)
          return;

        // The preview is requested at the full clip size; the reduced bounds are used only for the
        // fill and the border.
        var geometry = hatch_description.HatchPattern?.CreatePreviewGeometry((int)graphics.ClipBounds.Width, (int)graphics.ClipBounds.Height, 0.0);

        if (geometry != null && geometry.Any())
        {
          // Draw each line
          foreach (var line in geometry)
          {
            // Y is negated, flipping the preview lines vertically to match the screen's
            // downward-growing Y axis.
            var p1 = new PointF(Convert.ToSingle(line.PointAt(0.0).X), (Convert.ToSingle(line.PointAt(0.0).Y) * -1.0f));
            var p2 = new PointF(Convert.ToSingle(line.PointAt(1.0).X), (Convert.ToSingle(line.PointAt(1.0).Y) * -1.0f));

            graphics.DrawLine(pen, p1, p2);
          }
        }
        else
        {
          // Solid fill
          graphics.FillRectangle(draw_color, bounds);
        }

        // Draw border
        graphics.DrawRectangle(pen, bounds);

      }
      catch (Exception exp)
      {
        HostUtils.DebugString("Exception caught during hatch drawing to eto grid event in hatch panel ");
        HostUtils.ExceptionReport(exp);
      }
    }
  }

  class HatchDescription : ViewModel
  {
    bool m_checked;
    /// <summary>
    /// Loaded once per row at 16x16. CheckIcon returns it only while checked, so unchecked rows
    /// show no image.
    /// </summary>
    readonly Icon m_check_image;

    public HatchDescription()
    {
      m_check_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.CheckmarkPng, new Eto.Drawing.Size(16, 16));
    }

    public HatchPattern HatchPattern { get; set; }

    public bool Checked
    {
      get => m_checked;

      set
      {
        SetProperty(value, ref m_checked, nameof(Checked));
        // CheckIcon is derived from m_checked, so its change is raised too; without this the first
        // column would not refresh.
        RaisePropertyChanged(nameof(CheckIcon));
      }
    }

    public Image CheckIcon
    {
      get
      {
        if (!m_checked)
          return null;

        return m_check_image;
      }
    }
  }
}
