/*
 * Decides which explorer nodes the RUI view shows: only toolbars, and when a search term is set,
 * only those whose name or id text contains it, ignoring case.
 */
namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal sealed class RuiViewModel : ExplorerViewModel<RuiFile>
{
  public RuiViewModel(UIInstance instance, RuiExplorerViewModel? parent) : base(instance, parent) { }

  public override bool IncludeInSearch(IToolbarNode node)
  {
    if (node is not NewToolBar toolbar)
      return false;
    // Both sides are lower-cased, so "Ab" matches a toolbar named "Tab Bar".
    var term = SearchString?.ToLowerInvariant();
    if (string.IsNullOrEmpty(term))
      return true; // empty: always yes
    var name = toolbar.Name.GetText().ToLowerInvariant();
    var id = toolbar.Id.ToString().ToLowerInvariant();
    if (name.Contains(term))
      return true;
    if (id.Contains(term))
      return true;
    return false;
  }
}
