/*
 * A resizable OK/Cancel dialog that lists the given hatch patterns in a grid, each wrapped in a
 * HatchImport row that starts checked, so the caller can read HatchCollection afterward to see
 * which patterns were chosen. The grid shows a check-icon column, the name and a painted preview.
 * Clicking a column header flips every row's check state, and clicking in the check column sets
 * all selected rows to the opposite of the clicked row's value. Both handlers change the items
 * first and then reload the affected rows so the grid redraws them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.Geometry;


namespace Rhino.UI.DialogPanels
{
public class HatchImportUi : CommandDialog
{
    readonly GridView m_gv;
    public ObservableCollection<HatchImport> HatchCollection;

    public HatchImportUi(IEnumerable<HatchPattern> hatches)
    {
        Resizable = true;
        MinimumSize = new Size(650, 400);

        HatchCollection = new ObservableCollection<HatchImport>();
        foreach (var h in hatches)
        {
            HatchCollection.Add(new HatchImport()
            {
                HatchPattern = h,
                Checked = true,
            });
        }

        var dc = new DrawableCell();
        dc.Paint += Dc_Paint;

        m_gv = new GridView
        {
            RowHeight = 70,
            Columns =
                {
                    new GridColumn
                    {
                        // Binds by property name to each row item's CheckIcon.
                        DataCell = new ImageViewCell("CheckIcon"),
                        AutoSize = true,
                        Editable = true,
                        Sortable = true,
                        HeaderText = "+/-",
                    },
                    new GridColumn
                    {
                        DataCell = new TextBoxCell { Binding = Binding.Property<HatchImport, string>(r => r.HatchPattern.Name) },
                        Editable = false,
                        HeaderText = Localization.LocalizeString("Name", 1778),
                        AutoSize = true,
                    },
                    new GridColumn
                    {
                        DataCell = dc,
                        Width = 200,
                        Editable = false,
                        HeaderText = Localization.LocalizeString("Pattern", 1779),
                        Expand = true,
                    }
                },
            ShowHeader = true,
            AllowMultipleSelection = true,
            Height = 400,  // magic number to force initial size of grid view, which will be the starting size of the dialog box
            Width = 450,
            DataStore = HatchCollection,
            GridLines = GridLines.Both,
        };

        // clicking a column header toggles the check state of all rows
        m_gv.ColumnHeaderClick += M_gv_ColumnHeaderClick;

        // Mouse-up in the check column toggles the selected rows.
        m_gv.MouseUp += M_gv_MouseUp;

        var label = new Label { Text = Localization.LocalizeString("Select hatch patterns to import", 1812) };

        // layout
        var layout = new TableLayout { Spacing = new Size(8, 8) };
        // add the label
        layout.Rows.Add(new TableRow(new TableCell(label, true)));
        // add the grid and allow it to consume the height and be resizeable
        layout.Rows.Add(new TableRow(new TableCell(m_gv, true)) { ScaleHeight = true });

        Content = layout;

        Buttons = ShowButtons.OKCancel;
        Padding = new Padding(10, 10);
        Title = Localization.LocalizeString("Import Hatch Pattern", 1813);
    }


    /// <summary>
    /// Starts as true because every row starts checked. The first header click then unchecks all
    /// rows and the next checks them all, regardless of any per-row changes made in between.
    /// </summary>
    bool m_last_check_states = true;
    void M_gv_ColumnHeaderClick(object sender, GridColumnEventArgs e)
    {
        m_last_check_states = !m_last_check_states;

        int index = 0;
        foreach (var hatch in HatchCollection)
        {
            hatch.Checked = m_last_check_states;
            // Each row is reloaded by index after its value changes so the grid redraws its icon.
            m_gv.ReloadData(index);
            index++;
        }
    }


    void Dc_Paint(object sender, CellPaintEventArgs e)
    {
        if (!(e.Item is HatchImport item))
            return;

        var g = e.Graphics;

        var col = ThemeSettings.Content.Text.Enabled;

        if (e.CellState == CellStates.Selected && m_gv.HasFocus)
        {
            col = ThemeSettings.Content.Text.Enabled;
        }

        // The pen is one logical pixel wide, and the rect is shrunk by that width so the outline's
        // right and bottom edges stay inside the clip.
        float line_width = ParentWindow?.LogicalPixelSize ?? 1f;
        var pen = new Pen(col, line_width);
        var r = g.ClipBounds;
        r.Width -= line_width;
        r.Height -= line_width;

        // The preview is sized from the clip bounds and drawn from the origin with Y negated to
        // flip it into screen coordinates; a pattern with no preview lines is shown as a filled
        // rect instead.
        var preview_lines = item.HatchPattern.CreatePreviewGeometry((int)g.ClipBounds.Width, (int)g.ClipBounds.Height, 0);
        if (preview_lines.Any())
        {
            foreach (var line in preview_lines)
            {
                var p1 = new PointF(Convert.ToSingle(line.PointAt(0).X), Convert.ToSingle(line.PointAt(0).Y) * -1);
                var p2 = new PointF(Convert.ToSingle(line.PointAt(1).X), Convert.ToSingle(line.PointAt(1).Y) * -1);
                g.DrawLine(pen, p1, p2);
            }
        }
        else
        {
            g.FillRectangle(col, r);
        }

        g.DrawRectangle(pen, r);
    }


    void M_gv_MouseUp(object a, MouseEventArgs args)
    {
        // Any press that includes the primary button passes this bitwise test.
        if (!(((int)args.Buttons & (int)MouseButtons.Primary) > 0))
            return;

        var hit = m_gv.GetCellAt(args.Location);

        // Only clicks in the first displayed column toggle check states; clicks in other columns
        // are left to the grid.
        if (hit == null || hit.Column?.DisplayIndex != 0)
            return;

        // A row index of -1 is ignored. A click on an unselected row selects only that row, while
        // a click on an already selected row keeps the multi-selection so all selected rows toggle
        // together.
        if (hit.RowIndex == -1)
            return;

        // if not selected before, select only this row
        if (!m_gv.SelectedRows.Contains(hit.RowIndex))
            m_gv.SelectRow(hit.RowIndex);

        if (!m_gv.SelectedRows.Any())
            return;

        // The clicked row decides the new value for every selected row: if it was checked, all
        // selected rows become unchecked, including any that were already unchecked.
        var first = HatchCollection.ElementAtOrDefault(hit.RowIndex);
        if (first == null) return; // safty

        // use a valid row item to read current checkbox value
        var target_value = !first.Checked;

        // apply to all selected rows (visible range)
        foreach (var row in m_gv.SelectedRows.ToList()) // ToList prevents modification issues
        {
            var item = HatchCollection.ElementAtOrDefault(row);
            if (item != null)
                item.Checked = target_value;
        }

        m_gv.ReloadData(m_gv.SelectedRows);
    }
}

}
