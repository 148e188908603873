/*
 * Tracks the tree's selected row for binding and derives the selected workspace and whether
 * removal is allowed from it. Changing the selection also raises change events for both derived
 * properties, so bound buttons and menu items refresh.
 */
using System.Runtime.CompilerServices;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class WorkspacesViewModel : ViewModel
  {
    private WorkspaceTreeGridItem _selectedItem;

    public  WorkspaceTreeGridItem SelectedItem
    {
      get => _selectedItem;
      set
      {
        // Reference comparison; setting the same item again raises nothing.
        if (value != _selectedItem)
        {
          _selectedItem = value;
          RaisePropertyChanged("SelectedItem");
          RaisePropertyChanged("EnableRemoveButton");
          RaisePropertyChanged("SelectedWorkspace");
        }
      }
    }

    /// <summary>
    /// Selected workspace
    /// </summary>
    public Workspace SelectedWorkspace
    {
      get { return _selectedItem?.Workspace; }
    }

    /// <summary>
    /// Return true if the remove button should be enables
    /// </summary>
    public bool EnableRemoveButton
    {
      get
      {
        if (SelectedWorkspace != null)
          return true;
        return false;
      }
    }
  }
}
