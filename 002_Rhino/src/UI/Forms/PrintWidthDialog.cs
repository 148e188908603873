/*
 * Shows a dialog for picking a print width in millimeters, either from a grid of preset widths or
 * typed into a numeric field. Both constructors run CreateUi, which clamps the start value, wires
 * the controls and builds the layout. The grid selection handler pushes the chosen width into the
 * numeric field, and both controls write SelectedWidth. StartingValue keeps the value passed in.
 */
using System;
using System.Globalization;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal;

namespace Rhino.UI.Forms
{
  public class PrintWidthDialog : BaseDialog
  {
    public double SelectedWidth { get; set; }
    public double StartingValue { get; set; }

    public PrintWidthDialog()
    {
      CreateUi(null, null, 0.0);
    }

    public PrintWidthDialog(string title, string message, double selectedWidth)
    {
      CreateUi(title, message, selectedWidth);
    }

    void CreateUi(string title, string message, double selectedWidth)
    {
      // Widths below -1 clamp to -1, the numeric field's MinValue.
      if (selectedWidth < -1.0)
        selectedWidth = -1.0;

      var precision = 1;
      // Precision follows the digits after the invariant decimal point, so 0.35 gives 2. A whole
      // number such as 1 has no point and keeps 1.
      if (selectedWidth.ToString(CultureInfo.InvariantCulture).Contains("."))
      {
        var decimals = selectedWidth.ToString(CultureInfo.InvariantCulture).Split('.').LastOrDefault()?.Length;
        if (decimals != null)
          precision = decimals.Value;
      }

      StartingValue = selectedWidth;
      SelectedWidth = selectedWidth;

      Width = 350;
      Height = 500;

      Title = string.IsNullOrEmpty(title) ? Localization.LocalizeString("Select Print Width", 1212) : title;
      Message = string.IsNullOrEmpty(message)
        ? Localization.LocalizeString("Available print widths:", 1213)
        : message;

      Resizable = true;

      var label_width = new Label
      {
        Text = Localization.LocalizeString("Width:", 1214),
      };
      var ns_width = new NumericUpDownWithUnitParsing(true)
      {
        MinValue = -1.0,
        DecimalPlaces = precision,
        Value = selectedWidth,
      };
      ns_width.ValueChanged += (sender, args) =>
      {
        SelectedWidth = ns_width.Value;
      };

      var label_width_unit = new Label
      {
        Text = Localization.LocalizeString("millimeters", 1215),
      };

      var gv = new PrintWidthGridView();
      gv.SelectedRowsChanged += (sender, args) =>
      {
        // Ignores selection changes that carry no PlotWidthItem.
        if (!(gv.SelectedItem is PlotWidthItem selectedItem))
          return;

        SelectedWidth = selectedItem.Width;
        ns_width.Value = SelectedWidth;
        // The hairline entry shows 4 decimals; other presets show 2.
        ns_width.DecimalPlaces = selectedItem.Name == PlotWidth.HairlineString ? 4 : 2;
      };

      gv.CellDoubleClick += (sender, args) =>
      {
        // Closes with a true result on a double click unless the row index is negative.
        if (args?.Row < 0)
          return;
        Close(true);
      };

      // Needs an exact match. With no match, item is null, IndexOf gives -1, and
      // ElementAtOrDefault(-1) is null, so the else branch shows the custom value.
      var item = gv.DataStore.OfType<PlotWidthItem>().ToList()
        .FirstOrDefault(c => c.Width.Equals(selectedWidth));

      var index = gv.DataStore.OfType<PlotWidthItem>().ToList().IndexOf(item);
      if (gv.DataStore.ElementAtOrDefault(index) != null)
        gv.SelectedRow = index;
      else // display the custom value in the width field and set the focus
      {
        ns_width.Value = SelectedWidth;
        ns_width.Focus();
      }

      var table_layout = new TableLayout
      {
        Spacing = new Size(8, 8),
      };
      table_layout.Rows.Add(new TableRow(gv));

      var width = new TableLayout
      {
        Spacing = new Size(8, 8),
      };
      width.Rows.Add(new TableRow(
        new TableCell(label_width, false),
        new TableCell(ns_width, false),
        new TableCell(label_width_unit, true)));

      var layout = new TableLayout
      {
        Spacing = new Size(8, 8),
        Padding = new Padding(0, 0, 0, 8)
      };
      // ScaleHeight lets the grid take the extra height, which keeps the width row at the bottom.
      var layout_row = new TableRow(table_layout) { ScaleHeight = true };
      layout.Rows.Add(layout_row);
      layout.Rows.Add(new TableRow(width));

      Content = layout;
    }
  }
}
