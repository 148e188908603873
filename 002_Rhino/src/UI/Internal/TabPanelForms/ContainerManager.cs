/*
 * Sealed ToolbarDialog that adds nothing, passing the UIInstance to the base constructor.
 */
using Rhino.UI.Internal.TabPanelDialogs;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanelForms;

sealed class ContainerManager : ToolbarDialog
{
	public ContainerManager(UIInstance instance) : base(instance)
	{
	}
}
