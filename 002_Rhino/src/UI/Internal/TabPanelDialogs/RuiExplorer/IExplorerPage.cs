/*
 * A named explorer page bound to a model that supplies a search highlight control and context menu
 * commands.
 */
using System.Collections.Generic;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

interface IExplorerPage
{
  string Name { get; }

  IExplorerModel Context { get; }

  Control GetSearchHighlightControl();

  IEnumerable<ToolbarCommand> GetContextMenuItems();
}
