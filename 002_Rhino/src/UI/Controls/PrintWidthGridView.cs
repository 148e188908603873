using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.UI.Internal;

namespace Rhino.UI.Controls
{
  public class PrintWidthGridView : GridView
  {
    FilterCollection<PlotWidthItem> PlotCollection = new FilterCollection<PlotWidthItem>();

    public PrintWidthGridView()
    {
      GetPlotWidths();

      var colorCell = new DrawableCell();
      colorCell.Paint += Dc_Paint;

      base.DataStore = PlotCollection;

      var tbColumn = new GridColumn
      {
        DataCell = new TextBoxCell { Binding = Binding.Property<PlotWidthItem, string>(r => r.Name) },
        Width = 10,
        HeaderText = Localization.LocalizeString("Width", 832),
        AutoSize = true,
      };

      Columns.Add(tbColumn);

      Columns.Add(new GridColumn
      {
        DataCell = colorCell,
        Width = 10,
        HeaderText = Localization.LocalizeString("Appearance", 833),
        AutoSize = true,
        Expand = true
      });
    }

    /// <summary>
    /// Draws each width as a horizontal line, or a caption for the default row.
    /// </summary>
    private void Dc_Paint(object sender, CellPaintEventArgs e)
    {
      // The test is because on OS X, this paint may be running before
      // the control has the correct table layout and sizes. This is
      // necessary now because the OS X version picks up the selected
      // color (Windows doesn't).
      if (this.Width<=0)
        return;

      // If the item in this row doesn't correspond to a
      // print width row (so it's one of the text values
      // not given a preset width (including the 'default'
      // row)), then we shouldn't draw anything.
      if (!(e.Item is PlotWidthItem plotItem))
        return;

      Graphics graphics = e.Graphics;
      RectangleF clipBounds = graphics.ClipBounds;

      // The fallback value applies when there is no main window to give a logical pixel size.
      double lUnit = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? 0.03937007874015748;

      double gapMargin = 4 * lUnit;
      float x1 = (float)(clipBounds.Width - gapMargin);   // Margin from right edge
      float centerY = clipBounds.Height / 2;              // Middle of cell
      float x0 = (float)(clipBounds.X + gapMargin);       // Margin from left edge

      var brushColor = ThemeSettings.Content.Text.Enabled;
      if (e.CellState == CellStates.Selected)
      {
        if (HasFocus)
        {
          brushColor = ThemeSettings.Content.Text.Highlight;
        }
      }

      // Eto unit is inches, RhUnit is mm.
      double devPixPerMM = graphics.DPI / 25.4;
      // Widths are in millimetres and are converted to device pixels, at least 1. For example, 0.5
      // mm at 96 DPI gives ceil(1.89) = 2 pixels.
      int width = (int)Math.Ceiling(plotItem.Width * devPixPerMM);
      if (width < 1) width = 1;

      // The line is capped at the cell height minus 4 pixels.
      if (width > clipBounds.Height - 4)
        width = (int)clipBounds.Height - 4;   // Allow a little top and bottom margin

      // Don't display the line if we don't have a valid width
      if (plotItem.Name != PlotWidth.NoPrintString && plotItem.Name != PlotWidth.DefaultString)
      {
        graphics.DrawLine(new Pen(brushColor, width), new PointF(x0, centerY), new PointF(x1, centerY));
      }

      if (plotItem.Name == PlotWidth.DefaultString)
      {
        var textFont = EtoFonts.GetUiFont(Fonts.Style.Normal, Fonts.Size.Small);

        var message = Localization.LocalizeString("Width from Linetype", 1112);
        var messageSize = graphics.MeasureString(textFont, message);
        // Centres the caption within the cell.
        int x = (int)(clipBounds.Width - messageSize.Width) / 2;
        int y = (int)(clipBounds.Height - messageSize.Height) / 2;

        graphics.DrawText(textFont, new SolidBrush(ThemeSettings.Content.Text.Enabled), x, y, message);
      }
    }

    /// <summary>
    /// Builds the rows in a fixed order: default, hairline, the widths sorted by size, then No
    /// print last.
    /// </summary>
    private void GetPlotWidths()
    {
      var tempCollection = new FilterCollection<PlotWidthItem>();

      // Default
      PlotWidth.GetPlotWidths(RhinoGetPlotWidthArgs.UseLinetype, true, out List<PlotWidth> widths);
      // The default row uses the first linetype width, or 0 if the list is empty.
      var wDefault = new PlotWidthItem { Width = widths.FirstOrDefault()?.Width ?? 0, Name = PlotWidth.DefaultString };
      tempCollection.Add(wDefault);

      // Hairline
      var wHairline = new PlotWidthItem { Width = 0.0001, Name = PlotWidth.HairlineString };
      tempCollection.Add(wHairline);

      PlotWidth.GetPlotWidths(RhinoGetPlotWidthArgs.SortByWidth, true, out List<PlotWidth> widthsMM);
      foreach (var plotWidth in widthsMM)
      {
        // Only numeric entries get the localized mm suffix. Other text is shown unchanged.
        string name = double.TryParse(plotWidth.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ?
          string.Format(Localization.LocalizeString("{0} mm", 4473), plotWidth.Text) :
          plotWidth.Text;

        PlotWidthItem p = new PlotWidthItem
        {
          Width = plotWidth.Width,
          Name = name
        };

        tempCollection.Add(p);
      }

      // Last item "No print"
      var wNoPrint = new PlotWidthItem { Width = -1.0, Name = PlotWidth.NoPrintString };
      tempCollection.Add(wNoPrint);

      // A new collection is assigned here. The constructor calls this method before setting
      // DataStore, so the grid binds to these rows.
      PlotCollection = tempCollection;
    }

  }

  class PlotWidthItem : ViewModel
  {
    public double Width { get; set; }
    public string Name { get; set; }

    double m_current_value;
    public double CurrentValue
    {
      get { return m_current_value; }
      set { m_current_value = value; }
    }
  }
}
