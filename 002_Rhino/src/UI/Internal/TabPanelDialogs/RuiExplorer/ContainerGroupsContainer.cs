/*
 * An explorer page that lists the toolbar groups of the current node in a grid, with buttons to
 * add, edit and delete groups. Its DataContext is a ContainerGroupsModel, and the grid's data
 * store is bound to the model's Current through GetContainers, so raising PropertyChanged for
 * Current rebuilds the list. A change to the search string raises Current for the same reason.
 * Adding and deleting run through UIInstance.State.PerformUndoableAction, and the Edit and Delete
 * buttons are enabled only while a row is selected.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

[Eto.HotReloadAttribute("InitializeComponent")]
internal sealed class ContainerGroupsContainer : Panel, IExplorerPage
{
  public const      string PageID = "groups";
  public            string Name   => "All Toolbar Groups";
  private static    IToolbarSettings TS => ToolbarSettings.Instance;

  /// <summary>
  /// Both use an as cast on DataContext, so each yields null instead of throwing when the context
  /// has another type.
  /// </summary>
  public IExplorerModel Context => DataContext as IExplorerModel;
  public ContainerGroupsModel Model => DataContext as ContainerGroupsModel;

  public ContainerGroupsContainer(RuiExplorerViewModel model)
  {
    DataContext = new ContainerGroupsModel(model);

    // The buttons must exist before InitializeComponent, which binds their Enabled state to the
    // grid selection.
    SpareButtonOne ??= new Button
                       { Text = "New Group" };
    SpareButtonOne.Click += AddNewGroup;

    SpareButtonTwo ??= new Button { Text = "Edit Selected" };
    SpareButtonTwo.Click += EditSelectedContainer;
    
    SpareButtonThree ??= new Button { Text = "Delete Selected" };
    SpareButtonThree.Click += DeleteSelectedContainer;
    
    InitializeComponent();
  }

  public Button SpareButtonOne { get; }

  public Button SpareButtonTwo { get; }
  public Button SpareButtonThree { get; }
  public Button SpareButtonFour { get; }

  private FlexiGridView<NewToolbarGroup> Collection { get; set; }
  
  /// <summary>
  /// Also wired to cell double-click; passes null when the selected item is not a group.
  /// </summary>
  private void EditSelectedContainer(object                      a, EventArgs __)
    => Model.Parent.SetCurrent(Collection?.SelectedItem as NewToolbarGroup, "group");

  private void DuplicateSelectedContainer(object                 a, EventArgs __)
  {
    // Acts only on a selected group that has a parent.
    if (Collection?.SelectedItem is not NewToolbarGroup group) return;
    if (group.Parent is null) return;

    var _ = (NewToolbarGroup)group.ReturnCopy(true, false);
  }
  
  private void DeleteSelectedContainer(object                    a, EventArgs __)
  {
    var obj = Collection?.SelectedItem;
    if (obj is not NewToolbarGroup data) return;
    if (data.Parent is null) return;
    
    // The lambda's result reports whether removal happened. Afterwards the grid bindings are
    // refreshed and Current is raised so the list is rebuilt.
    UIInstance.State.PerformUndoableAction
    (
      () =>
      {
        if (data.Parent.TryRemove(data))
        {
          return true;
        }

        return false;
      }
    );
    
    Collection.UpdateBindings(BindingUpdateMode.Destination);
    
    Model.RaisePropertyChanged(nameof(Model.Current));
  }

  private void AddNewGroup(object                                a, EventArgs __)
  {
    // Works only while the current node is a RuiFile. The new group receives each toolbar of that
    // file whose parent is not already a group.
    if (Model.Current is not RuiFile ruiFile) return;
    if (Collection is null) return;
    
    UIInstance.State.PerformUndoableAction
    (
      () =>
      {
        var group = new NewToolbarGroup(Guid.NewGuid())
                    {
                      Name = "My New Group"
                    };

        foreach (var t in ruiFile.Toolbars)
        {
          if (t.Parent is NewToolbarGroup) continue;
          group.TryAdd(t);
        }

        if (!ruiFile.TryAdd(group)) return false;

        Model.RaisePropertyChanged(nameof(Model.Current));

        // Raising Current has rebuilt the data store, so the new group's row is found by Id; idx
        // is incremented before the checks so that it matches the row position.
        var idx = -1;
        foreach (var i in Collection.DataStore)
        {
          idx++;
          if (i is not NewToolbarGroup newGroup) continue;
          if (newGroup.Id != group.Id) continue;

          Collection.ScrollToRow(idx);
          Collection.SelectRow(idx);
          break;
        }
        
        return true;
      }
    );
  }

  /// <summary>
  /// The Enabled bindings are updated by hand on each selection change to keep the Edit and Delete
  /// buttons in step with the selection.
  /// </summary>
  public void InitializeComponent()
  {
    Collection = new FlexiGridView<NewToolbarGroup>
                 (
                   Model.Parent.Instance,
                   TS.Buttons.TotalButtonSize + TS.Tabs.TabHeight
                 )
                 {
                   RowHeight = HostUtils.RunningOnWindows ? 105 : 95
                 };
    
    var buttonTwoEnabledBinding = SpareButtonTwo.Bind(b => b.Enabled, Collection, Binding.Property((GridView gv) => gv.SelectedItem).Convert(i => i is not null));

    Collection.SelectedItemsChanged += (s, e) => buttonTwoEnabledBinding.Update();
    
    var buttonThreeEnabledBinding = SpareButtonThree.Bind(b => b.Enabled, Collection, Binding.Property((GridView gv) => gv.SelectedItem).Convert(i => i is not null));

    Collection.SelectedItemsChanged += (s, e) => buttonThreeEnabledBinding.Update();

    Collection.CellClick += SelectCell;
    Collection.CellDoubleClick += EditSelectedContainer;
    
    Collection.BindDataContext
    (c => c.DataStore, Model.CurrentBinding.Convert(GetContainers));

    Content = Collection;

    Model.PropertyChanged += UpdateSearch;
  }

  /// <summary>
  /// A single click selects the clicked row.
  /// </summary>
  private void SelectCell(object a, GridCellMouseEventArgs e)
  {
    Collection?.SelectRow(e.Row);
  }

  private void UpdateSearch(object a, PropertyChangedEventArgs e)
  {
    // Only a change to SearchString triggers a rebuild.
    if (e.PropertyName != nameof(Model.SearchString)) return;
    Model.RaisePropertyChanged(nameof(Model.Current));
  }

  private IEnumerable<object> GetContainers(IToolbarNode node)
  {
    // A RuiFile yields its groups, a single group yields itself, and any other node yields
    // nothing. Duplicates under NodeComparer are dropped, then groups are filtered by the search
    // and sorted by name text.
    var enumerable = Enumerable.Empty<NewToolbarGroup>();

    if (node is RuiFile r)
    {
      enumerable = r.Groups;
    }
    else if (node is NewToolbarGroup c)
    {
      enumerable = new List<NewToolbarGroup> { c };
    }

    var filter = enumerable.ToHashSet(new NodeComparer<NewToolbarGroup>())
                           .Where(t => Model.IncludeInSearch(t))
                           .OrderBy(t => t.Name.Text);

    // An empty result becomes a single NonExistantNode row, so a search that matches nothing shows
    // one row.
    if (!filter.Any()) return new ObservableCollection<object>([new NonExistantNode()]);
    return new ObservableCollection<object>(filter);
  }
}
