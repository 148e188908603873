/*
 * Shared state of an RUI explorer view, holding the parent view model, search text, current node
 * and visibility, with change notification raised by property name.
 */
using System.ComponentModel;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

interface IExplorerModel
{
  RuiExplorerViewModel Parent { get; }

  string SearchString { get; set; }
  IToolbarNode Current { get; set; }

  bool Visible { get; set; }
  void RaisePropertyChanged(string name);

  event PropertyChangedEventHandler PropertyChanged;
}
