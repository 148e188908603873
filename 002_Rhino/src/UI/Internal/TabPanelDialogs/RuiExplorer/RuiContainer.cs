/*
 * Shows the toolbars of the selected RUI file in a one-column grid, where each row is a group box
 * holding a toolbar preview. The grid's DataStore is bound to the view model's Current and rebuilt
 * through GetToolbars, so raising a change for Current re-applies the search filter; search-string
 * changes are forwarded this way. The New button adds a placeholder container and toolbar to the
 * current file, and the Edit button or a double-click passes the selected toolbar to the parent
 * model. DataContext must be a RuiViewModel set before InitializeComponent runs.
 */
using Eto;
using Eto.Forms;
using System.ComponentModel;
namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

[HotReload("InitializeComponent")]
internal sealed class RuiContainer : Panel, IExplorerPage
{
  /// <summary>
  /// Used by ToolbarCell to size each row's preview from the configured button size.
  /// </summary>
  private static ToolbarSettings TS => ToolbarSettings.Instance;

  public IExplorerModel? Context => DataContext as IExplorerModel;

  public RuiViewModel? Model => DataContext as RuiViewModel;

  public Button SpareButtonOne { get; }
  public Button SpareButtonTwo { get; }
  public Button SpareButtonThree { get; }
  public Button SpareButtonFour { get; }

  public RuiContainer(IExplorerModel model)
  {
    // This must come before InitializeComponent, which dereferences Model, so a model that is not
    // a RuiViewModel fails there with a null reference.
    DataContext = model;
    SpareButtonOne = new Button { Text = "New" };
    SpareButtonOne.Click += AddNewToolbar;
    SpareButtonTwo = new Button { Text = "Edit" };
    SpareButtonTwo.Click += EditSelectedToolbar;
    InitializeComponent();
  }

  /// <summary>
  /// Placeholder rows and an empty selection fail the pattern and do nothing.
  /// </summary>
  private void EditSelectedToolbar(object? a, EventArgs _)
  {
    if (Collection?.SelectedItem is not NewToolBar t)
      return;

    Model!.Parent!.SetCurrent(t);
  }

  private void AddNewToolbar(object? a, EventArgs _)
  {
    // 0. only add the toolbar if a rui file is selected
    if (Model!.Current is not RuiFile rui)
      return;
    if (Collection is null) return;
    // 1. create dummy
    var t = new NewToolBar(Guid.NewGuid()) { Name = "My New Toolbar" };
    // The new toolbar gets one fresh item and is wrapped in a new container, because a file holds
    // containers rather than toolbars.
    t.TryAdd(new ToolbarItem(Guid.NewGuid()));
    var c = new ContainerData(Guid.NewGuid()) { Name = "My New Container" };
    c.TryAdd(t);
    // 2. add container to the selected rui file
    rui.TryAdd(c);

    // 3. apply filter
    Model!.RaisePropertyChanged(nameof(RuiViewModel.Current));
    // 4. scroll to toolbar
    var index = -1;
    // The loop counts every row, including non-toolbar rows, so the index matches the grid row; if
    // the current search excludes the new toolbar, no row matches and nothing is selected.
    foreach (var item in Collection.DataStore)
    {
      index++;
      if (item is not NewToolBar m)
        continue;
      if (m.Id != t.Id)
        continue;
      Collection.ScrollToRow(index);
      Collection.SelectRow(index);
      break;
    }
  }

  private GridView Collection { get; set; }

  /// <summary>
  /// The Edit button's Enabled binding does not refresh by itself when the selection changes, so
  /// SelectedItemsChanged calls Update on it.
  /// </summary>
  public void InitializeComponent()
  {
    var gridView = new GridView { RowHeight = 110, ShowHeader = false, AllowColumnReordering = false, AllowEmptySelection = true, AllowMultipleSelection = false, AllowDrop = false, Border = BorderType.None, GridLines = GridLines.None };
    gridView.Columns.Add(new GridColumn { DataCell = new ToolbarCell(Model!.Instance), Resizable = false, Editable = false, Expand = true, });
    Collection = gridView;

    var binding = SpareButtonTwo.Bind(b => b.Enabled, Collection, Binding.Property((GridView gv) => gv.SelectedItem).Convert(i => i is not null));
    Collection.SelectedItemsChanged += (s, e) => binding.Update();

    Collection.CellClick += SelectCell;
    Collection.CellDoubleClick += EditSelectedToolbar;

    Collection.BindDataContext(c => c.DataStore, Binding.Property((RuiViewModel vm) => vm.Current).Convert(cf => GetToolbars(cf)));

    // when the searchstring changes, Binding<GridView, IEnumerable<object>> won't notice
    Model.PropertyChanged += UpdateSearch;

    Content = Collection;
  }

  /// <summary>
  /// A single click selects its row, which also enables the Edit button.
  /// </summary>
  private void SelectCell(object? a, GridCellMouseEventArgs e)
  {
    Collection?.SelectRow(e.Row);
  }

  /// <summary>
  /// Only SearchString matters here; re-raising Current makes the DataStore binding call
  /// GetToolbars again with the new filter.
  /// </summary>
  private void UpdateSearch(object? a, PropertyChangedEventArgs e)
  {
    if (e.PropertyName != nameof(RuiViewModel.SearchString))
      return;
    Model!.RaisePropertyChanged(nameof(RuiViewModel.Current));
  }

  /// <summary>
  /// A non-RuiFile clears the grid; a toolbar found in two containers appears once thanks to the
  /// NodeComparer set; a filtered-out result yields a single placeholder row instead of an empty
  /// grid.
  /// </summary>
  private IEnumerable<object>? GetToolbars(IToolbarNode node)
  {
    if (node is not RuiFile file)
      return null;
    IEnumerable<NewToolBar> toReturn = file.Containers.SelectMany(c => c.Toolbars).ToHashSet(new NodeComparer<NewToolBar>());
    toReturn = toReturn.Where(t => Model!.IncludeInSearch(t));
    if (toReturn.Count() == 0)
      return new ObservableCollection<object>(new object[] { new NonExistantNode() });
    return new ObservableCollection<object>(toReturn);
  }

  private class ToolbarCell : CustomCell
  {
    private UIInstance Instance { get; }
    public ToolbarCell(UIInstance instance)
    {
      Instance = instance;
    }
    /// <summary>
    /// Builds Panel, then GroupBox, then FlexiContainer; with a total button size of 30, the
    /// preview is 66 high and the group box 86.
    /// </summary>
    protected override Control OnCreateCell(CellEventArgs args)
    {
      var f = new FlexiContainer(Instance) { Height = TS.Buttons.TotalButtonSize * 2 + 6, Options = InteractivityOptions.Nothing };
      var gb = new GroupBox
      {
        Padding = new Padding(4, 4),
        Content = f,
        Height = f.Height + 20,
      };
      gb.BindDataContext(gb => gb.Text, Binding.Property((NewToolBar vm) => vm.Name).Convert(n => n?.GetText()));
      var c = new Panel { Padding = new Padding(8, 8), Cursor = Cursors.Pointer  };
      // The panel shows the group box or a disabled label depending on the item's Id, and
      // DataContextChanged forces this re-evaluation when a recycled cell gets a new item.
      var binding = c.BindDataContext(p => p.Content, Binding.Property((IToolbarNode vm) => vm.Id).Convert(i => Convert(i, gb)));
      c.DataContextChanged += (s, e) => binding.Update();
      return c;
    }

    /// <summary>
    /// An empty Guid marks a placeholder row, which gets a disabled "Nothing found" label in place
    /// of the group box.
    /// </summary>
    private static Control Convert(Guid id, Control otherwise)
    {
      if (id == Guid.Empty)
      {
        var u = new Label { Text = "Nothing found", TextAlignment = TextAlignment.Center, };
        u.Enabled = false;
        return u;
      }
      return otherwise;
    }

    /// <summary>
    /// Walks the tree made by OnCreateCell; a missing level or a non-toolbar item stops after
    /// setting DataContext, and the invalidate is posted to run later on the UI thread.
    /// </summary>
    protected override void OnConfigureCell(CellEventArgs args, Control control)
    {
      control.DataContext = args.Item;
      if ((control as Panel) is not Panel panel)
        return;
      if (panel.FindChild<GroupBox>() is not GroupBox groupbox)
        return;
      if (groupbox.FindChild<FlexiContainer>() is not FlexiContainer flexi)
        return;
      if (args.Item is not NewToolBar toolbar)
        return;
      flexi.Child = new ToolbarTabContents(toolbar, null);
      flexi.DataContext = DataNodeViewModel.NodeToModel(toolbar, null);
      Application.Instance.AsyncInvoke(() => flexi.Invalidate(true, true));
    }
  }
}
