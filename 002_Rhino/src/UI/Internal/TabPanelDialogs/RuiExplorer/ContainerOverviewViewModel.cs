/*
 * Filters nodes for search so that only NewToolBar nodes pass. With a search string, a node
 * matches when its name, Id or parent's string form contains the text, both sides lowered for a
 * case-insensitive comparison.
 */
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

sealed class ContainerOverviewViewModel : ExplorerViewModel<ContainerData>
{
  public ContainerOverviewViewModel(RuiExplorerViewModel parent) : base(parent)
  {

  }

  public override bool IncludeInSearch(object node)
  {
    if (node is not NewToolBar container)
      return false;

    // A null or empty search string accepts every toolbar.
    var lowerSearch = SearchString?.ToLowerInvariant();
    if (string.IsNullOrEmpty(lowerSearch))
      return true;

    // Search in Name
    var name = container.Name.GetText().ToLowerInvariant();
    if (name.Contains(lowerSearch))
      return true;

    // Search in Id
    var id = container.Id.ToString().ToLowerInvariant();
    if (id.Contains(lowerSearch))
      return true;

    // Search in Parent (use ToString, fallback to empty)
    var parentString = container.Parent?.ToString()?.ToLowerInvariant() ?? string.Empty;
    if (parentString.Contains(lowerSearch))
      return true;

    return false;
  }
}
