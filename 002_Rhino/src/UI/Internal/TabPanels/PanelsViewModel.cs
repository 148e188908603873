/*
 * Holds every tab panel definition as an item view model, plus a selection over those items, for
 * binding to a list control. Items are built once in the constructor. Every selection setter
 * funnels into SelectedItems, which replaces the whole selection, keeps only PanelsItemViewModel
 * entries and raises change notifications for all three selection properties. Dispose disposes
 * every item and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels
{
  class PanelsViewModel : ViewModel, IDisposable
  {

    public List<PanelsItemViewModel> Items { get; } = new List<PanelsItemViewModel>();
    List<PanelsItemViewModel> _selectedPanels = new List<PanelsItemViewModel>();

    public PanelsViewModel()
    {
      // Item1 of each tuple becomes the display name and Item2 the id.
      foreach (var tuple in TabPanels.GetListOfAllDefinitions(true))
        Items.Add(new PanelsItemViewModel(tuple.Item1, tuple.Item2));
    }

    public void Dispose()
    {
      foreach (var item in Items)
        item.Dispose();

      Items.Clear();
    }


    public object SelectedItem
    {
      get => _selectedPanels.Count > 0 ? _selectedPanels[0] : null;
      // Null clears the selection; passing the object that is already first does nothing, even
      // when more items are selected.
      set { if (SelectedItem != value) SelectedItems = value == null ? null : new object[] { value }; }
    }


    public PanelsItemViewModel SelectedPanel
    {
      get => SelectedItem as PanelsItemViewModel;
      set => SelectedItem = value;
    }


    public IEnumerable<object> SelectedItems
    {
      get => _selectedPanels;

      set
      {
        _selectedPanels.Clear();
        if (value != null)
        {
          foreach (var selectedItem in value)
          {
            // Objects of any other type are dropped without error.
            if (selectedItem is PanelsItemViewModel selectedPanel)
              _selectedPanels.Add(selectedPanel);
          }
        }
        RaisePropertyChanged(nameof(SelectedItems));
        RaisePropertyChanged(nameof(SelectedItem));
        RaisePropertyChanged(nameof(SelectedPanel));
      }
    }


    public PanelsItemViewModel[] SelectedPanels => _selectedPanels.ToArray();

  }
}
