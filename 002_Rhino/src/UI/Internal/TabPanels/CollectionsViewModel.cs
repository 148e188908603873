/*
 * Builds one item view model for each collection reported by
 * TabPanelCollections.GetListOfCollections and keeps the current selection in a single private
 * list. SelectedItem, SelectedCollection and SelectedCollections are all read from that list.
 * Every write ends in the SelectedItems setter, which rebuilds the list and raises the change
 * notification.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels;

class CollectionsViewModel : ViewModel
{
  readonly List<CollectionsItemViewModel> _selectedCollections = new List<CollectionsItemViewModel>();

  public CollectionsViewModel()
  {
    Items = new List<CollectionsItemViewModel>();
    foreach (var collection in TabPanelCollections.GetListOfCollections())
    {
      Items.Add(new CollectionsItemViewModel(collection.Item1, collection.Item2));
    }
  }

  public List<CollectionsItemViewModel> Items { get; }
  public object SelectedItem
  {
    get
    {
      if (_selectedCollections.Count > 0)
        return _selectedCollections[0];
      return null;
    }
    set
    {
      // The comparison is by reference, so reselecting the same item neither rebuilds the list nor
      // raises a change. Null clears the selection.
      if (SelectedItem != value)
        SelectedItems = value == null ? null : new[] { value };
    }
  }

  public TabPanelCollection SelectedCollection
  {
    get
    {
      return (SelectedItem as CollectionsItemViewModel)?.Collection;
    }
    set
    {
      // If no item wraps the given collection, FirstOrDefault yields null and the selection is
      // cleared rather than kept.
      SelectedItem = value == null ? null : Items.FirstOrDefault(c => c.Collection == value);
    }
  }

  public IEnumerable<object> SelectedItems
  {
    get
    {
      return _selectedCollections;
    }
    set
    {
      _selectedCollections.Clear();
      if (value != null)
      {
        foreach (var obj in value)
        {
          // Objects of any other type are dropped silently, so a sequence holding only such
          // objects leaves the selection empty.
          if (obj is CollectionsItemViewModel collection)
            _selectedCollections.Add(collection);
        }
      }
      RaisePropertyChanged(nameof(SelectedItems));
    }
  }

  public TabPanelCollection[] SelectedCollections
  {
    get
    {
      var collections = new List<TabPanelCollection>();
      // Order follows the selection list. An item whose collection lookup failed adds a null
      // entry.
      foreach (var vm in _selectedCollections)
      {
        collections.Add(vm.Collection);
      }
      return collections.ToArray();
    }
  }
}
