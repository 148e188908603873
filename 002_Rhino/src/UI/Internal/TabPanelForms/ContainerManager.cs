using Rhino.UI.Internal.TabPanelDialogs;

namespace Rhino.UI.Internal.TabPanelForms;

/// <summary>
/// Uses the ToolbarDialog behaviour as it is, with no additions.
/// </summary>
sealed class ContainerManager : ToolbarDialog
{
	public ContainerManager() : base()
	{
	}
}
