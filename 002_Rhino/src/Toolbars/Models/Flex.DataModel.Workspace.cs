/*
 * View model for the workspace root node, exposing the wrapped node as WorkspaceData.
 */
#nullable enable

using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.Models
{
    internal class WorkspaceDataViewModel : DataNodeViewModel
    {
        public WorkspaceData? Workspace => Data as WorkspaceData;

        public WorkspaceDataViewModel(WorkspaceData data) : base(data) { }
    }
}
