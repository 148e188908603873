/*
 * Shows, in a grid, the toolbars of the RUI file reached from the explorer's current node, and
 * offers new, edit and delete both as page actions and as context-menu commands. The grid's data
 * store is bound to the view model's Current value through GetToolbars, so every refresh is done
 * by raising PropertyChanged for Current rather than rebuilding the grid. Search changes, adds,
 * deletes and global undo/redo events all take that path. Adding and deleting first ask the model
 * for edit permission, then run as undoable actions.
 */
using Eto;
using Eto.Forms;
#nullable disable

using System.Collections.ObjectModel;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.Runtime;
using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.Extensions;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

[HotReload("InitializeComponent")]
internal sealed class AllToolbarsContainer : Panel, IExplorerPage
{
    public const string PageID = "all-toolbars";

    public string Name => Localization.LocalizeString("All Toolbars", 4729);

    public Control GetSearchHighlightControl() => Parent;

    static IToolbarSettings TS => ToolbarSettings.Instance;

    public IExplorerModel Context => DataContext as IExplorerModel;
    public AllToolbarsViewModel Model => DataContext as AllToolbarsViewModel;

    public IReadOnlyList<PageAction> Actions { get; }

    public FlexiGridView<NewToolBar> Collection { get; private set; }

    public Func<NewToolBar, bool> Filter { get; set; } = _ => true;

    public AllToolbarsContainer(RuiExplorerViewModel model)
    {
        // The view model has to be in DataContext before InitializeComponent, because Model, the
        // grid and its binding all read it from there.
        DataContext = new AllToolbarsViewModel(model);
        Actions = new PageAction[]
        {
            new PageAction(NewToolbarText, NewToolbarEnabled, AddNewToolbar),
            new PageAction(EditSelectedText, () => Collection?.SelectedItem is NewToolBar, EditSelectedToolbar),
            new PageAction(DeleteSelectedText, DeleteToolbarEnabled, DeleteSelectedToolbar),
        };

        // Undo/redo can change the toolbar list without going through this page; the handler is
        // registered before the grid exists, which is why ReloadCollection returns early while
        // Collection is null.
        EventQueue.GlobalInstance.Listen("undoredo", this, ReloadCollection);

        InitializeComponent();
    }

    void ReloadCollection()
    {
        if (Collection is null)
            return;

        // Triggering RaisePropertyChanged during a transaction might lead to undesirable behavior, 
        // so let the caller trigger the update at an opportune moment. Originally, this event handler
        // was registered again when the collection refresh was being performed. But this became a 
        // huge loop when the collection recreation caused other events to fire, such as selection 
        // change SetPage(), so now just refresh the data which is a much better path forward.
        var previousRow = Collection.SelectedRow;
        // Re-raising Current makes the binding run GetToolbars again and replace the data store.
        Model.RaisePropertyChanged(nameof(Model.Current));

        // Try to restore selection by id first to be more robust than index
        var currentId = Model.Parent.Instance.UIState.Info.Selected.Id;
        // The selected id from UI state is tried first; if it is empty or no longer listed, the
        // old row index is used, and only if it still fits, e.g. old row 5 with 3 rows now selects
        // nothing.
        var restoreRow = RowOf(currentId);
        if (restoreRow < 0)
            restoreRow = previousRow;

        var rows = Collection.DataStore?.Count() ?? 0;
        if (restoreRow >= 0 && restoreRow < rows)
        {
            Collection.SelectRow(restoreRow);
            Collection.ScrollToRow(restoreRow);
        }
        Collection.Focus();
    }

    /// <summary>
    /// Linear scan of the data store that returns the item's position, or -1 for an empty id, a
    /// missing store or no match; a placeholder row counts toward positions but never matches.
    /// </summary>
    int RowOf(Guid id)
    {
        if (id == Guid.Empty || Collection?.DataStore is null)
            return -1;

        var i = 0;
        foreach (var item in Collection.DataStore)
        {
            if (item is NewToolBar nt && nt.Id == id)
                return i;
            i++;
        }
        return -1;
    }

    void EditSelectedToolbar()
    {
        if (!Model.Current.TryGetParent<RuiFile>(out _))
            return;

        Model.ObtainUserPermissionToEdit(this);

        // The current page decides the detail page that opens: this page's id gives "toolbar",
        // "group" gives "group-toolbar", and any other page leaves the edit unopened.
        var info = Model.Parent.CurrentPageItem?.Id switch
        {
            PageID => "toolbar",
            "group" => "group-toolbar",
            _ => string.Empty,
        };

        if (string.IsNullOrEmpty(info))
            return;

        Model.Parent.SetCurrent(Collection?.SelectedItem as NewToolBar, info);
    }

    void DeleteSelectedToolbar()
    {
        if (Collection?.SelectedItem is not NewToolBar data)
            return;

        if (!data.TryGetParent<RuiFile>(out var ruiFile))
            return;

        if (!Model.ObtainUserPermissionToEdit(this))
            return;

        // The removal runs inside an undoable action, and Current is raised afterward so the grid
        // drops the deleted row.
        UIInstance.State.PerformUndoableAction(() => data.Parent.TryRemove(data));
        Model.RaisePropertyChanged(nameof(Model.Current));
    }

    void AddNewToolbar()
    {
        if (Model.Current is not RuiFile ruiFile)
            return;

        if (Collection is null)
            return;

        if (!Model.ObtainUserPermissionToEdit(this))
            return;

        var newToolbar = NewToolBar.CreateNewKit(ruiFile);
        UIInstance.State.PerformUndoableAction(() => ruiFile.TryAdd(newToolbar));
        Model.RaisePropertyChanged(nameof(Model.Current));

        // The refreshed list is sorted by name, so the new toolbar's row is found by scanning for
        // its id; row advances on every item, non-toolbars included, so it matches the grid index.
        var row = -1;
        foreach (var item in Collection.DataStore)
        {
            row++;
            if (item is not NewToolBar existingToolbar)
                continue;

            if (existingToolbar.Id != newToolbar.Id)
                continue;

            Collection.ScrollToRow(row);
            Collection.SelectRow(row);
            return;
        }
    }

    public void InitializeComponent()
    {
        Collection = new FlexiGridView<NewToolBar>(Model, GetContextMenuItems, InteractivityOptions.Nothing)
        {
            RowHeight = HostUtils.RunningOnWindows ? 88 : 68,
            Border = BorderType.None,
        };

        Collection.CellClick += SelectCell;

        Collection.CellDoubleClick += (_, e) =>
        {
            if (e.Buttons != MouseButtons.Primary)
                return;
            EditSelectedToolbar();
        };

        Collection.BindDataContext(
            c => c.DataStore,
            Model.CurrentBinding.Convert(GetToolbars));

        Model.PropertyChanged += UpdateSearch;

        Content = Collection;
    }

    /// <summary>
    /// Fresh commands are built on each call; the Validate callbacks recompute Enabled from the
    /// selection at the time they run.
    /// </summary>
    public IEnumerable<ToolbarCommand> GetContextMenuItems()
    {
        var newCommand = new ToolbarCommand(NewToolbarText, AsResult(AddNewToolbar), GetShortcut(Keys.N));
        var editCommand = new ToolbarCommand(EditSelectedText, AsResult(EditSelectedToolbar), GetShortcut(Keys.E));
        var deleteCommand = new ToolbarCommand(DeleteSelectedText, AsResult(DeleteSelectedToolbar), GetShortcut(Keys.Delete));

        editCommand.Validate = (_, __) => editCommand.Enabled = Collection?.SelectedItem is not null;
        deleteCommand.Validate = (_, __) => deleteCommand.Enabled = DeleteToolbarEnabled();

        return [newCommand, editCommand, deleteCommand];
    }

    /// <summary>
    /// Menu shortcuts are only shown when the accessibility setting asks for them; otherwise
    /// Keys.None is used.
    /// </summary>
    static Keys GetShortcut(Keys shortcut) => TS.Accessibility.ShowCascadeMenuShortcuts ? shortcut : Keys.None;
    /// <summary>
    /// Adapts a plain action to a command callback that always reports Success.
    /// </summary>
    static Func<Rhino.Commands.Result> AsResult(System.Action action) => () => { action?.Invoke(); return Rhino.Commands.Result.Success; };

    bool DeleteToolbarEnabled()
    {
        if (Model.IsReadOnly)
            return false;

        if (Collection?.SelectedItem is not NewToolBar selectedToolbar)
            return false;

        // The most-recently-used toolbar can never be deleted.
        if (selectedToolbar.Id == NewToolBar.MostRecentlyUsedId)
            return false;

        return true;
    }

    bool NewToolbarEnabled()
    {
        if (Model.IsReadOnly)
            return false;

        return true;
    }

    void SelectCell(object _, GridCellMouseEventArgs e) => Collection?.SelectRow(e.Row);

    public static string NewToolbarText { get; } = Localization.LocalizeString("New Toolbar", 4730);
    static string EditSelectedText { get; } = Localization.LocalizeString("Edit Selected", 4731);
    static string DeleteSelectedText { get; } = Localization.LocalizeString("Delete Selected", 4732);

    void UpdateSearch(object _, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Raising Current below also reaches this handler, but stops here because the property
        // name differs.
        if (e.PropertyName != nameof(Model.SearchString))
            return;

        Model.RaisePropertyChanged(nameof(Model.Current));
    }

    /// <summary>
    /// Collects the toolbars of the RUI file found from the node, removes duplicates by
    /// NodeComparer, applies the search and Filter, then sorts by name text. An empty result
    /// becomes one NonExistantNode placeholder, so the grid always holds at least one row.
    /// </summary>
    IEnumerable<object> GetToolbars(IToolbarNode node)
    {
        IEnumerable<NewToolBar> toolbars = Array.Empty<NewToolBar>();
        if (node?.TryGetParent<RuiFile>(out var ruiFile) is true)
            toolbars = ruiFile.Toolbars;

        if (toolbars.Any())
        {
            var noDupes = toolbars.ToHashSet(new NodeComparer<NewToolBar>());

            toolbars = noDupes.Where(t => Model.IncludeInSearch(t))
                              .Where(t => Filter.Invoke(t))
                              .OrderBy(t => t.Name.Text);
        }

        return !toolbars.Any()
          ? new ObservableCollection<object>(new NonExistantNode[] { new NonExistantNode() })
          : new ObservableCollection<object>(toolbars);
    }
}
