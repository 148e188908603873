/*
 * Shows a resizable OK/Cancel dialog that lists hatch patterns in a grid so the user can pick
 * which to export. Each row has a check icon, the pattern name and a drawn preview. The
 * constructor wraps every pattern in a HatchImport that starts checked and binds that public
 * collection to the grid. A header click sets every row to one shared state. A primary click in
 * the check column toggles the selected rows, and the preview column is painted per row when the
 * grid draws it.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Rhino.UI.DialogPanels
{
  public class HatchExportUi : Rhino.UI.Forms.CommandDialog
  {
    private readonly GridView m_gv;

    public ObservableCollection<HatchImport> HatchCollection;

    /// <summary>
    /// Last state applied by a header click; it starts true because every row starts checked, so
    /// the first header click unchecks all rows.
    /// </summary>
    bool m_last_check_states = true;


    public HatchExportUi(IEnumerable<HatchPattern> hatches)
    {
      Resizable = true;
      MinimumSize = new Size(650, 400);
      HatchCollection = new ObservableCollection<HatchImport>();
      foreach (HatchPattern hatch in hatches)
        HatchCollection.Add(new HatchImport { HatchPattern = hatch, Checked = true });

      var dc = new DrawableCell();
      dc.Paint += Dc_Paint;


      m_gv = new GridView { RowHeight = 70 };
      m_gv.Columns.Add(new GridColumn
      {
        DataCell = new ImageViewCell("CheckIcon"),
        AutoSize = true,
        Editable = true,
        Sortable = true,
        HeaderText = "+/-",
      });
      m_gv.Columns.Add(new GridColumn
      {
        DataCell = new TextBoxCell { Binding = Binding.Property<HatchImport, string>(r => r.HatchPattern.Name) },
        Editable = false,
        HeaderText = Localization.LocalizeString("Name", 1778),
        AutoSize = true
      });
      m_gv.Columns.Add(new GridColumn
      {
        DataCell = dc,
        Width = 200,
        Editable = false,
        HeaderText = Localization.LocalizeString("Pattern", 1779),
        Expand = true


      });

      m_gv.ShowHeader = true;
      m_gv.ColumnHeaderClick += M_gv_ColumnHeaderClick;
      m_gv.AllowMultipleSelection = true;
      m_gv.Height = 400;
      m_gv.Width = 450;
      m_gv.DataStore = HatchCollection;
      m_gv.GridLines = GridLines.Both;

      m_gv.MouseUp += M_gv_MouseUp;


      var label = new Label
      {
        Text = Localization.LocalizeString("Select hatch patterns to export", 4804)
      };

      var tl = new TableLayout
      {
        Spacing = new Size(8, 8)
      };
      tl.Rows.Add(new TableRow(new TableCell(label, true)));
      tl.Rows.Add(new TableRow(new TableCell(m_gv, true)) { ScaleHeight = true });
      Content = tl;
      Buttons = ShowButtons.OKCancel;
      Padding = new Padding(10, 10);
      Title = Localization.LocalizeString("Export Hatch Pattern", 4258);
    }



    void M_gv_ColumnHeaderClick(object sender, GridColumnEventArgs e)
    {
      // Any column's header triggers this. The value comes from this field, not from the rows, so
      // after single-row toggles a header click may set the state rows already have.
      m_last_check_states = !m_last_check_states;
      int i = 0;
      foreach (HatchImport hatchimport in HatchCollection)
      {
        hatchimport.Checked = m_last_check_states;
        // Reloads each row so its check image is redrawn.
        m_gv.ReloadData(i);
        i++;
      }
    }

    void Dc_Paint(object sender, CellPaintEventArgs e)
    {
      HatchImport hi = e.Item as HatchImport;
      if (hi == null)
        return;

      Graphics g = e.Graphics;
      Color color = ThemeSettings.Content.Text.Enabled;
      if (e.CellState == CellStates.Selected && m_gv.HasFocus)
        color = ThemeSettings.Content.Text.Enabled;

      // Lines are one logical pixel wide; 1 is used when there is no parent window.
      float pixelSize = base.ParentWindow?.LogicalPixelSize ?? 1.0f;

      Pen pen = new Pen(color, pixelSize);
      RectangleF rectangle = g.ClipBounds;
      // Shrinks the box by one pen width so the border drawn at the end stays inside the clip
      // area.
      rectangle.Width -= pixelSize;
      rectangle.Height -= pixelSize;

      Rhino.Geometry.Line[] lines = hi.HatchPattern.CreatePreviewGeometry((int)(g.ClipBounds.Width), (int)(g.ClipBounds.Height), 0.0);

      bool draw_mode = lines.Any();
      if (draw_mode)
      {
        // here, draw line
        foreach (Rhino.Geometry.Line l in lines)
        {
          var ux = System.Convert.ToSingle(l.PointAt(0).X);
          // Y is negated to flip the geometry vertically, because Eto's y axis grows downward.
          var uy = System.Convert.ToSingle(l.PointAt(0).Y) * -1.0f;
          var vx = System.Convert.ToSingle(l.PointAt(1).X);
          var vy = System.Convert.ToSingle(l.PointAt(1).Y) * -1.0f;

          Eto.Drawing.PointF u = new PointF(ux, uy);
          Eto.Drawing.PointF v = new PointF(vx, vy);

          g.DrawLine(pen, u, v);
        }

      }
      else
      {
        // When the preview has no lines, the whole box is filled in the text color.
        g.FillRectangle(color, rectangle);
      }
      g.DrawRectangle(pen, rectangle);
    }

    void M_gv_MouseUp(object a, MouseEventArgs args)
    {
      if (!args.Buttons.HasFlag(MouseButtons.Primary))
        return;

      var hit_test = m_gv.GetCellAt(args.Location);
      // Only clicks on the column displayed first, the check column, go on; a miss counts as index
      // -1.
      if ((hit_test?.Column?.DisplayIndex ?? -1) != 0)
        return;
      if (hit_test.RowIndex == -1)
        return;


      // The clicked row is added to the selection before toggling.
      if (!m_gv.SelectedRows.Contains(hit_test.RowIndex))
      {
        m_gv.SelectRow(hit_test.RowIndex);
      }

      if (!m_gv.SelectedRows.Any())
        return;

      HatchImport item = HatchCollection.ElementAtOrDefault(hit_test.RowIndex);
      if (item == null)
        return;

      // The clicked row's inverted state is applied to all selected rows. For example, if the
      // clicked row is checked and two other selected rows are unchecked, all three become
      // unchecked.
      bool val = !item.Checked;
      foreach (int index in m_gv.SelectedRows.ToList())
      {
        HatchImport item_i = HatchCollection.ElementAtOrDefault(index);
        if (item_i != null)
          item_i.Checked = val;
      }

      m_gv.ReloadData(m_gv.SelectedRows);
    }
  }
}
