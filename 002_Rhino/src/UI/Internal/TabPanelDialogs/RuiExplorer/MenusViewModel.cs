/*
 * Explorer view model over toolbar nodes that only passes its parent to the base class.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal sealed class MenusViewModel : ExplorerViewModel<IToolbarNode>
{
	public MenusViewModel(RuiExplorerViewModel parent)
		: base(parent)
	{
	}
}
