/*
 * Macro tool tip and script text, with change notification for binding.
 */
using System.ComponentModel;

namespace Rhino.UI.RuiIo.Controls
{
  interface IRuiMacroPanelModel : INotifyPropertyChanged
  {
    string ToolTip { get; set; }
    string Script { get; set; }
  }
}
