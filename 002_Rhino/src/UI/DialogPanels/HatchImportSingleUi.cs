/*
 * Shows a resizable OK/Cancel dialog that lists hatch patterns in a two-column grid (name and a
 * drawn preview) and exposes the chosen one through SelectedPattern. The OK button is enabled only
 * while a row within range is selected. A primary-button double-click selects the row under the
 * cursor and presses OK. A separate view model pairs a hatch pattern with a checked flag and a
 * checkmark icon that appears only while checked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.ApplicationSettings;
using Rhino.UI.Internal.TabPanels;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Forms;
using Rhino.UI.DialogPanels;

namespace Rhino.UI.DialogPanels
{
  public class HatchImportSingleUi : CommandDialog
  {
    readonly GridView m_gv;

    /// <summary>
    /// This collection is the grid's DataStore, so grid row indexes map directly onto it. Assigning
    /// a new collection to this field after construction leaves the grid bound to the old one.
    /// </summary>
    public ObservableCollection<HatchPattern> HatchCollection;
    public HatchPattern SelectedPattern { get; private set; }

    public HatchImportSingleUi(IEnumerable<HatchPattern> hatches)
    {
      Resizable = true;
      MinimumSize = new Size(650, 400);

      HatchCollection = new ObservableCollection<HatchPattern>(hatches);
      
      var patternCell = new DrawableCell();
      patternCell.Paint += Dc_Paint;

      m_gv = new GridView
      {
        RowHeight = 70,
        AllowMultipleSelection = false,
        ShowHeader = true,
        GridLines = Eto.Forms.GridLines.Both,
        DataStore = HatchCollection,
        Width = 400,
        Height = 450
      };
      m_gv.Columns.Add(new GridColumn
      {
        DataCell = new TextBoxCell { Binding = Eto.Forms.Binding.Property((HatchPattern r) => r.Name) },
        Editable = false,
        HeaderText = Localization.LocalizeString("Name", 1778),
        AutoSize = true
      });
      m_gv.Columns.Add(new GridColumn
      {
        DataCell = patternCell,
        Width = 200,
        Editable = false,
        HeaderText = Localization.LocalizeString("Pattern", 1779),
        Expand = true
      });
      // A selected row of -1 (nothing selected) or any out-of-range row falls into the else
      // branch. That branch clears SelectedPattern and disables OK, so the dialog cannot be
      // accepted without a pattern.
      m_gv.SelectedRowsChanged += (_, _) =>
        {
          int row = m_gv.SelectedRow;
          if (0 <= row && row < HatchCollection.Count)
          {
            SelectedPattern = HatchCollection[row];
            if (DefaultButton is not null)
              DefaultButton.Enabled = true;
          }
          else
          {
            SelectedPattern = null;
            if (DefaultButton is not null)
              DefaultButton.Enabled = false;
          }
        };
      m_gv.MouseDoubleClick += (_, e) =>
        {
          // Double-clicks from buttons other than the primary one are ignored.
          if ((e.Buttons & MouseButtons.Primary) == 0) return;
          GridCell cell = m_gv.GetCellAt(e.Location);
          // A double-click on the header or on empty space leaves the selection unchanged. OK is
          // then pressed only if an earlier selection left it enabled.
          if (cell is not null && 0 <= cell.RowIndex && cell.RowIndex < HatchCollection.Count)
            m_gv.SelectedRow = cell.RowIndex;
          if (DefaultButton is not null && DefaultButton.Enabled)
            DefaultButton.PerformClick();
        };

      var label = new Label { Text = Localization.LocalizeString("Select a hatch pattern to import", 1812) };
      var layout = new TableLayout
      {
        Spacing = new Size(8, 8),
        Rows = { new TableRow(new TableCell(label, true)),
              new TableRow(new TableCell(m_gv, true)) { ScaleHeight = true }
        }
      };
      Content = layout;

      Buttons = ShowButtons.OKCancel;
      Padding = new Padding(10, 10);
      Title = Localization.LocalizeString("Import Hatch Pattern", 1813);
      // OK starts disabled because no row is selected yet; the selection handler enables it.
      if (DefaultButton is not null)
        DefaultButton.Enabled = false;
    }

    private void Dc_Paint(object sender, CellPaintEventArgs e)
    {
      if (e.Item is not HatchPattern hatch) return;

      var g = e.Graphics;
      var foreColor = ThemeSettings.Content.Text.Enabled;
      // Lines are one logical pixel wide, or 1 when the dialog has no parent window.
      var lineWidth = ParentWindow?.LogicalPixelSize ?? 1;
      var pen = new Pen(foreColor, lineWidth);

      var bounds = g.ClipBounds;
      // The outline is shrunk by the pen width so that its right and bottom edges stay inside the
      // clip area. For example, with a width of 1 in a 200×70 cell, the outline is 199×69.
      bounds.Width -= lineWidth;
      bounds.Height -= lineWidth;

      // The preview is sized to the whole clip area, and each endpoint's Y is negated before
      // drawing.
      var preview = hatch.CreatePreviewGeometry((int)g.ClipBounds.Width, (int)g.ClipBounds.Height, 0);
      if (preview.Any())
      {
        foreach (var line in preview)
        {
          PointF p0 = new PointF(Convert.ToSingle(line.PointAt(0).X), Convert.ToSingle(line.PointAt(0).Y) * -1);
          PointF p1 = new PointF(Convert.ToSingle(line.PointAt(1).X), Convert.ToSingle(line.PointAt(1).Y) * -1);
          g.DrawLine(pen, p0, p1);
        }
      }
      else
      {
        // A pattern whose preview yields no lines is shown as a filled box.
        g.FillRectangle(foreColor, bounds);
      }
      g.DrawRectangle(pen, bounds);
    }
  }

  public class HatchImport : ViewModel
  {
    bool m_checked;
    readonly Image m_check_image;

    public HatchImport()
    {
      m_check_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.CheckmarkPng, new System.Drawing.Size(16, 16).ToEto());
    }

    public HatchPattern HatchPattern { get; set; }

    public bool Checked
    {
      get => m_checked;
      set
      {
        // CheckIcon is derived from m_checked, so its change notice is raised as well; this lets
        // bound icon cells refresh.
        SetProperty(value, ref m_checked, "Checked");
        RaisePropertyChanged("CheckIcon");
      }
    }

    /// <summary>
    /// Returns null while unchecked, so no icon is shown.
    /// </summary>
    public Image CheckIcon => m_checked ? m_check_image : null;

  }
}
