/*
 * Places two controls side by side in one option row, with an optional word-wrapping label in
 * front. Both constructors style each control for the list and then wrap the two in a one-row
 * table whose cells stretch as the flags ask. The labelled form reports LabelAndControl, and the
 * other reports FullRow.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  internal class OptionsListControlPair : IOptionsListItem
  {
    public OptionsListControlPair(Control firstControl, bool scaleFirstWidth, Control secondControl, bool scaleSecondWidth, int indentlevel = 1)
    {
      Type = OptionsListItemType.FullRow;
      // Negative indent levels are raised to 0.
      IndentLevel = Math.Max(0, indentlevel);
      FirstControl = firstControl;
      SecondControl = secondControl;
      // Each control is styled on its own before it is placed in the table;
      // StyleOptionsListControl would also reach them through the table's cells.
      OptionsListLabelControlItem.StyleOptionsListControl(FirstControl);
      OptionsListLabelControlItem.StyleOptionsListControl(SecondControl);
      Control = MakeControl(firstControl, scaleFirstWidth, secondControl, scaleSecondWidth);
      DrawGridLine = true;
    }

    public OptionsListControlPair(string text, Control firstControl, bool scaleFirstWidth, Control secondControl, bool scaleSecondWidth, int indentlevel)
    {
      Type = OptionsListItemType.LabelAndControl;
      Text = text;
      TextLabel = new Label{Text = text, Wrap = WrapMode.Word};
      IndentLevel = Math.Max(0, indentlevel);
      FirstControl = firstControl;
      SecondControl = secondControl;
      OptionsListLabelControlItem.StyleOptionsListControl(FirstControl);
      OptionsListLabelControlItem.StyleOptionsListControl(SecondControl);
      Control = MakeControl(firstControl, scaleFirstWidth, secondControl, scaleSecondWidth);
      DrawGridLine = true;
    }

    protected Control MakeControl(Control firstControl, bool scaleFirstWidth, Control secondControl, bool scaleSecondWidth)
    {
      var tableLayout = new TableLayout();
      tableLayout.Padding = Padding.Empty;
      // Only horizontal spacing, taken from the properties-page spacing, separates the two cells;
      // vertical spacing is zero because there is a single row.
      tableLayout.Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage).Width,0);
      tableLayout.Rows.Add(new TableRow(
        new TableCell(firstControl, scaleFirstWidth),
        new TableCell(secondControl, scaleSecondWidth)));
      return tableLayout;
    }

    public OptionsListItemType Type { get; }
    public string Text { get; }
    public Label TextLabel { get; }
    public Control Control { get; }
    public Control FirstControl { get; }
    public Control SecondControl { get; }
    public int IndentLevel { get; }
    public bool DrawGridLine { get; set; }
  }
}
