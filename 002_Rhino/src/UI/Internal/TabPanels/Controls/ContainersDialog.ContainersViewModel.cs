/*
 * Holds the containers tree selection and derives from it the selected container and whether
 * removal is allowed. Setting a different item raises change notices for SelectedItem,
 * EnableRemoveButton and SelectedContainer together, so bound controls refresh at once. Assigning
 * the same item raises nothing.
 */
namespace Rhino.UI.Internal.TabPanels.Controls
{
  partial class ContainersDialog
  {
    class ContainersViewModel : ViewModel
    {
      CollectionItem _selectedItem;
      public CollectionItem SelectedItem
      {
        get
        {
          return _selectedItem;
        }
        set
        {
          if(value != _selectedItem)
          {
            _selectedItem = value;
            RaisePropertyChanged(nameof(SelectedItem));
            RaisePropertyChanged(nameof(EnableRemoveButton));
            RaisePropertyChanged(nameof(SelectedContainer));
          }
        }
      }

      public CollectionsItemViewModel SelectedContainer
      {
        get
        {
          return _selectedItem?.Container;
        }
      }
      
      public TabPanelCollectionItem SelectedContainerItem
      {
        get
        {
          return _selectedItem?.ContainerItem;
        }
      }

      public bool EnableRemoveButton
      {
        get
        {
          // True only for a container row. Tab rows under a container are built without a
          // Container, so Remove stays disabled while one is selected.
          return SelectedContainer != null;
        }
      }
    }
  }
}
