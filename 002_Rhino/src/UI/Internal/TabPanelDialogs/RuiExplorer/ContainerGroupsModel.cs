/*
 * A view model for explorer pages over RUI files whose search keeps only toolbar group nodes.
 */
#nullable disable

using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal sealed class ContainerGroupsModel(RuiExplorerViewModel parent) : ExplorerViewModel<RuiFile>(parent)
{
    /// <summary>
    /// Case-insensitive substring test against the group's name, then its id text, then its
    /// parent's ToString text; a null or empty search keeps every group, e.g. "abc" matches a group
    /// named "MyABCGroup".
    /// </summary>
    public override bool IncludeInSearch(object node)
    {
        if (node is not NewToolbarGroup groupNode)
            return false;

        string lowerCaseFilter = SearchString?.ToLowerInvariant();
        if (string.IsNullOrEmpty(lowerCaseFilter))
            return true;

        //check name
        string nodeName = groupNode.Name.GetText().ToLowerInvariant();
        if (nodeName.Contains(lowerCaseFilter))
            return true;

        //check id
        string guidText = groupNode.Id.ToString().ToLowerInvariant();
        if (guidText.Contains(lowerCaseFilter))
            return true;

        //check parent name
        var parent = groupNode.Parent?.ToString()?.ToLowerInvariant() ?? string.Empty;
        if (parent.Contains(lowerCaseFilter))
            return true;

        return false;
    }
}
