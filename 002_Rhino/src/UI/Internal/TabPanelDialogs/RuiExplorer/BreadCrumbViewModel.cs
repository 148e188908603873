using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal sealed class BreadCrumbViewModel : SimpleViewModel
{
  /// <summary>Library node displayed by this breadcrumb crumb.</summary>
  public PageTreeItem Item { get; }

  /// <summary>True when the breadcrumb represents the currently selected library node.</summary>
  public bool IsActive => Item?.Active == true;

  /// <summary>Creates a crumb for the given library node.</summary>
  public BreadCrumbViewModel(PageTreeItem item)
  {
    Item = item;
  }
}
