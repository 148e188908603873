/*
 * Shows the toolbars of the explorer's current node as a grid, filtered by the search text. The
 * grid's data store is bound to Current through GetToolbars, and UpdateSearch re-raises Current
 * when SearchString changes, so the filter reruns.
 */
using System;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

[HotReload("InitializeComponent")]
sealed class MenusContainer : Panel, IExplorerPage
{
  public string Name => Localization.LocalizeString("Toolbars", 4772);

  static IToolbarSettings TS => ToolbarSettings.Instance;

  public Control GetSearchHighlightControl() => null;

  public IExplorerModel Context => DataContext as IExplorerModel;
  public AllToolbarsViewModel Model => DataContext as AllToolbarsViewModel;

  FlexiGridView<RhinoMenu> Collection { get; set; }

  public IReadOnlyList<PageAction> Actions { get; } = [];

  public MenusContainer(RuiExplorerViewModel model)
  {
    // DataContext must be set first because Model, the binding and the event subscription all read
    // it.
    DataContext = new AllToolbarsViewModel(model);
    InitializeComponent();
  }

  public IEnumerable<ToolbarCommand> GetContextMenuItems() => [];

  private void EditSelectedToolbar(object a, EventArgs args)
  {
    if (Collection?.SelectedItem is not NewToolBar selection)
      return;
  }

  public void InitializeComponent()
  {
    Collection = new FlexiGridView<RhinoMenu>(Model, () => [], null) { RowHeight = 110 };
    Collection.CellClick += SelectCell;
    Collection.CellDoubleClick += EditSelectedToolbar;

    Collection.BindDataContext(c => c.DataStore, Binding.Property((AllToolbarsViewModel vm) => vm.Current).Convert(cf => GetToolbars(cf)));
    
    Model.PropertyChanged += UpdateSearch;

    Content = Collection;
  }

  void SelectCell(object a, GridCellMouseEventArgs e)
  {
    Collection?.SelectRow(e.Row);
  }

  void UpdateSearch(object a, System.ComponentModel.PropertyChangedEventArgs e)
  {
    if (e.PropertyName != nameof(Model.SearchString))
      return;
    
    // Raising Current without changing it makes the binding convert the same node again with the
    // new search.
    Model.RaisePropertyChanged(nameof(Model.Current));
  }

  IEnumerable<object> GetToolbars(IToolbarNode node)
  {
    IEnumerable<NewToolBar> toolbars = Enumerable.Empty<NewToolBar>();
    // Other node kinds keep the empty sequence and end up showing the placeholder.
    if (node is NewToolbarGroup g)
    {
      toolbars = g.Toolbars;
    }
    else if (node is RuiFile f)
    {
      toolbars = f.Toolbars;
    }

    // Toolbars that NodeComparer treats as equal collapse to one before filtering.
    var toolsSet = toolbars.ToHashSet(new NodeComparer<NewToolBar>());
    toolbars = toolsSet.Where(t => Model.IncludeInSearch(t));
    // An empty result becomes one NonExistantNode placeholder, so the grid never gets an empty
    // store.
    if (!toolbars.Any())
      return new ObservableCollection<object>([new NonExistantNode()]);
    return new ObservableCollection<object> (toolbars);
  }

}
