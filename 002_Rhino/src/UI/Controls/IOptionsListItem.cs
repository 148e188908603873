/*
 * Contract for one row of an OptionsList: its row kind, text, optional label, controls, indent
 * level and whether a grid line is drawn.
 */
using Eto.Forms;

namespace Rhino.UI.Controls
{
  interface IOptionsListItem
  {
    OptionsListItemType Type { get; }
    string Text { get; }
    Label? TextLabel { get; }
    Control Control { get; }
    Control FirstControl { get; }
    Control SecondControl { get; }

    int IndentLevel { get; }
    bool DrawGridLine { get; }
  }
}
