/*
 * A section heading row in the options list, holding text, an indent level and an optional
 * trailing control. Control and SecondControl start as null and can only be set internally. A grid
 * line is drawn only when the heading has non-empty text.
 */
using System;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  internal class OptionsListSectionHeader : IOptionsListItem
  {
    public OptionsListSectionHeader(string text, int indentlevel)
    {
      Text = text;
      IndentLevel = Math.Max(0, indentlevel);
    }

    public OptionsListSectionHeader(string text, Control trailingControl, int indentlevel)
    {
      Text = text;
      TrailingControl = trailingControl;
      IndentLevel = Math.Max(0, indentlevel);
    }

    public OptionsListSectionHeader(string text)
    {
      Text = text;
      IndentLevel = 0;
    }


    public OptionsListItemType Type => OptionsListItemType.SectionHeader;

    public string Text { get; }
    public Label TextLabel => null;
    public Control Control { get; internal set; }
    public Control FirstControl => Control;
    public Control SecondControl { get; internal set; }

    public int IndentLevel { get; }
    public Control TrailingControl { get; }

    public bool DrawGridLine => !String.IsNullOrEmpty(Text);
  }
}
