/*
 * Lists the explorer's container kinds and an explorer page type that tracks its current toolbar
 * node.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

public enum CurrentContainer
{
  Overview,
  Rui,
  ToolBar,
  Icon
}

interface IExplorerModel<TNode> : IExplorerPage
  where TNode : IToolbarNode
{
  TNode Current { get; set; }
}
