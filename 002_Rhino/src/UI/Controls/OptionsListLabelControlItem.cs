/*
 * An option row pairing a word-wrapping text label, as FirstControl, with a control, as
 * SecondControl. StyleOptionsListControl adapts controls to the list. Drop-downs get the
 * "noborder" style, combo boxes and unit-parsing numeric boxes get a padding flag in Properties,
 * and tables are walked cell by cell.
 */
using System;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  internal class OptionsListLabelControlItem : IOptionsListItem
  {
    public OptionsListLabelControlItem(string text, Control control, int indentLevel, bool showToolTip)
    {
      Text = text;
      var lbl = new Label {Text = text, Wrap = WrapMode.Word};
      // The tooltip repeats the label text only when showToolTip is set; otherwise the label has
      // no tooltip.
      lbl.ToolTip = showToolTip ? text : null;
      TextLabel = lbl;
      Control = control;
      StyleOptionsListControl(control);
      IndentLevel = Math.Max(0, indentLevel);
      DrawGridLine = true;
    }

    public OptionsListLabelControlItem(string text, Control control, int indentLevel, bool drawGridLine, bool showToolTip)
    {
      Text = text;
      var lbl = new Label { Text = text, Wrap = WrapMode.Word };
      lbl.ToolTip = showToolTip ? text : null;
      TextLabel = lbl;
      Control = control;
      StyleOptionsListControl(control);
      IndentLevel = Math.Max(0, indentLevel);
      DrawGridLine = drawGridLine;
    }

    public OptionsListItemType Type => OptionsListItemType.LabelAndControl;
    public string Text { get; }
    public Label TextLabel { get; }
    public Control Control { get; }
    public Control FirstControl => TextLabel;
    public Control SecondControl => Control;
    public int IndentLevel { get; }
    public bool DrawGridLine { get; set; }

    public static void StyleOptionsListControl(Control control)
    {
      // Null is ignored, so table cells without a control are skipped during the recursion.
      if (control == null)
        return;
      if (control is DropDown dropDown)
      {
        dropDown.Style = "noborder";
      }
      if (control is ComboBox comboBox)
      {
        comboBox.Properties.Add("PadComboText", true);
      }
      if (control is NumericUpDownWithUnitParsing nsBox)
      {
        nsBox.Properties.Add("PadNSText", true);
      }
      if (control is TableLayout table)
      {
        // Nested tables are styled recursively, to any depth.
        foreach (var row in table.Rows)
        {
          foreach (var cell in row.Cells)
          {
            StyleOptionsListControl(cell.Control);
          }
        }
      }
    }
  }
}
