/*
 * An option row in which one control spans the whole width. When the control is a Label, its text
 * becomes the item's Text. The string constructor makes a word-wrapping label that serves as both
 * TextLabel and Control.
 */
using System;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  internal class OptionsListFullRowItem : IOptionsListItem
  {
    public OptionsListFullRowItem(Control control, int indentLevel = 1)
    {
      var label = control as Label;
      if (label!=null)
      {
        Text = label.Text;
      }
      Control = control;
      IndentLevel = Math.Max(0, indentLevel);
      DrawGridLine = true;
    }

    public OptionsListFullRowItem(Control control, bool drawGridLine, int indentLevel = 1)
    {
      var label = control as Label;
      if (label!=null)
      {
        Text = label.Text;
      }
      Control = control;
      IndentLevel = Math.Max(0, indentLevel);
      DrawGridLine = drawGridLine;
    }

    /// <summary>
    /// This form leaves DrawGridLine false, while the other two constructors set it to true or to
    /// the value passed in.
    /// </summary>
    public OptionsListFullRowItem(string text, int indentLevel)
    {
      Text = text;
      var lbl = new Label {Text = text, Wrap = WrapMode.Word};
      TextLabel = lbl;
      Control = lbl;
      IndentLevel = Math.Max(0, indentLevel);
    }

    public OptionsListItemType Type => OptionsListItemType.FullRow;

    public string Text { get; }
    public Label TextLabel { get; internal set; }
    public Control Control { get; }
    public Control FirstControl => Control;
    public Control SecondControl => null;
    public int IndentLevel { get; }
    public bool DrawGridLine { get; set; }
  }
}
