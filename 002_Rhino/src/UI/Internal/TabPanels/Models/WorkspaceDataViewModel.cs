/*
 * Gives typed access to a WorkspaceData node, and is null when the data is another type.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.Models;

internal class WorkspaceDataViewModel : DataNodeViewModel
{
	public WorkspaceData Workspace => Data as WorkspaceData;

	public WorkspaceDataViewModel(WorkspaceData data)
		: base(data)
	{
	}
}
