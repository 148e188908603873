/*
 * Shows the toolbar groups of the explorer's current node in a grid and lets the user add, edit
 * and delete them. The constructor wraps the view model in a ContainerGroupsModel used as
 * DataContext, then InitializeComponent builds the grid and binds its DataStore one-way to
 * Model.Current through GetGroups. After a change, raising PropertyChanged for Current makes the
 * grid rebuild its rows, and a change to the search string does the same. Adding and deleting
 * first ask for permission to edit the file, then run as undoable actions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Result = Rhino.Commands.Result;
using Collection = Rhino.UI.Internal.FlexiGridView<Rhino.UI.Internal.TabPanels.IO.Structures.NewToolbarGroup>;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

[HotReload("InitializeComponent")]
sealed class ToolbarGroupsContainer : Panel, IExplorerPage
{
  public const string PageID = "groups";
  public static string NewGroupText { get; } = Localization.LocalizeString("New Group", 4849);
  public static string EditSelectedText { get; } = Localization.LocalizeString("Edit Selected", 4850);
  public static string DeleteSelectedText { get; } = Localization.LocalizeString("Delete Selected", 4851);

  public string Name => Localization.LocalizeString("All Toolbar Groups", 4848);
  static IToolbarSettings TS => ToolbarSettings.Instance;

  public Control GetSearchHighlightControl() => Parent;
  public IExplorerModel? Context => DataContext as IExplorerModel;
  public ContainerGroupsModel? Model => DataContext as ContainerGroupsModel;
  public IReadOnlyList<PageAction> Actions { get; }

  Collection? Collection { get; set; }

  public ToolbarGroupsContainer(RuiExplorerViewModel model)
  {
    DataContext = new ContainerGroupsModel(model);
    Actions = new[]
    {
      new PageAction(
        NewGroupText,
        () => !Model!.IsReadOnly,
        AddNewGroup
      ),
      new PageAction(
        EditSelectedText,
        () => Collection?.SelectedItem is NewToolbarGroup,
        EditSelectedGroup
      ),
      new PageAction(
        DeleteSelectedText,
        () => !Model!.IsReadOnly && Collection?.SelectedItem is NewToolbarGroup,
        DeleteSelectedGroup
      )
    };
    // Must run after DataContext is set, since InitializeComponent dereferences Model.
    InitializeComponent();
  }

  protected override void OnLoad(EventArgs e)
  {
    base.OnLoad(e);
  }

  void EditSelectedGroup()
  {
    // Hands navigation to the parent view model under the "group" page key; null is passed when
    // the selection is not a group.
    Model!.Parent.SetCurrent(Collection?.SelectedItem as NewToolbarGroup, "group");
  }
  void DeleteSelectedGroup()
  {
    if (Collection?.SelectedItem is not NewToolbarGroup data) return;
    if (!data.TryGetParent(out RuiFile? file)) return;

    if (!AssembledSerialization.ObtainUserPermissionToEdit(this, file)) return;
    // Removal goes through the undo system; the bindings are refreshed and Current is re-raised so
    // GetGroups rebuilds the list without the removed group.
    UIInstance.State.PerformUndoableAction(() => file.TryRemove(data));
    Collection.UpdateBindings();
    Model.RaisePropertyChanged(nameof(Model.Current));
  }

  void AddNewGroup()
  {
    IToolbarNode? node = Model!.Current;
    // Groups can only be added when a whole file is shown; with a single group as the current node
    // nothing happens.
    if (node is not RuiFile selectedFile) return;
    if (Collection is null) return;
    if (!AssembledSerialization.ObtainUserPermissionToEdit(this, selectedFile)) return;
    UIInstance.State.PerformUndoableAction(() =>
      {
        var newGroup = new NewToolbarGroup(Guid.NewGuid())
        {
          Name = Localization.LocalizeString("My New Group", 4852)
        };
        // The action's return value reports whether a group was actually added.
        if (!selectedFile.TryAdd(newGroup)) return false;
        // Rebinding here puts the new group into DataStore before the loop below looks for its
        // row.
        Model.RaisePropertyChanged(nameof(Model.Current));

        // Counts every row, not only groups, so the index matches the grid row: a match on the
        // third item selects row 2.
        int index = -1;
        foreach (var item in Collection.DataStore)
        {
          index++;
          if (item is not NewToolbarGroup dataItem) continue;
          if (dataItem.Id != newGroup.Id) continue;
          Collection.ScrollToRow(index);
          Collection.SelectRow(index);
          break;
        }

        return true;
      }
    );
  }

  /// <summary>
  /// The attribute tells the compiler Collection is non-null after this call.
  /// </summary>
  [MemberNotNull(nameof(Collection))]
  public void InitializeComponent()
  {
    Collection = new(Model!, GetContextMenuItems)
    {
      RowHeight = HostUtils.RunningOnWindows ? 105 : 95,
    };
    ((Grid)Collection).CellClick += SelectCell;
    ((Grid)Collection).CellDoubleClick += (_, e) =>
    {
      if (e.Buttons != MouseButtons.Primary) return;
      EditSelectedGroup();
    };

    Collection.BindDataContext(c => c.DataStore,
      Model.CurrentBinding.Convert(cf => GetGroups(cf)),
      DualBindingMode.OneWay
    );
    Content = Collection;

    Model.PropertyChanged += UpdateSearch;
  }

  public IEnumerable<ToolbarCommand> GetContextMenuItems()
  {
    ToolbarCommand addCommand = new(
      NewGroupText,
      AsResult(AddNewGroup),
      GetShortcut(Keys.N)
    );
    ToolbarCommand editCommand = new(
      EditSelectedText,
      AsResult(EditSelectedGroup),
      GetShortcut(Keys.E)
    );
    ToolbarCommand deleteCommand = new(
      DeleteSelectedText,
      AsResult(DeleteSelectedGroup),
      GetShortcut(Keys.Delete)
    );
    // Validate updates Enabled on each check, so edit and delete are enabled whenever any row is
    // selected.
    editCommand.Validate = (_, _) => editCommand.Enabled = Collection?.SelectedItem != default;
    deleteCommand.Validate = (_, _) => deleteCommand.Enabled = Collection?.SelectedItem != default;

    return new List<ToolbarCommand>()
    {
      addCommand,
      editCommand,
      deleteCommand
    };
  }
  /// <summary>
  /// Adapts a plain action to a command callback that reports Success even when the action is null
  /// or does nothing.
  /// </summary>
  static Func<Result> AsResult(Action? action) => () =>
  {
    action?.Invoke();
    return Result.Success;
  };
  /// <summary>
  /// Shortcuts are shown only when the accessibility setting for cascade menu shortcuts is on;
  /// otherwise Keys.None is used.
  /// </summary>
  static Keys GetShortcut(Keys shortcut) => TS.Accessibility.ShowCascadeMenuShortcuts
    ? shortcut
    : Keys.None;

  void SelectCell(object? _, GridCellMouseEventArgs e)
  {
    Collection?.SelectRow(e.Row);
  }
  void UpdateSearch(object? _, PropertyChangedEventArgs e)
  {
    // Other property changes are ignored, so re-raising Current here cannot call this handler
    // again.
    if (e.PropertyName != nameof(Model.SearchString)) return;
    Model.RaisePropertyChanged(nameof(Model.Current));
  }

  IEnumerable<object> GetGroups(IToolbarNode? node)
  {
    IEnumerable<NewToolbarGroup> groups = [];
    switch (node)
    {
      case RuiFile ruiFile:
        groups = ruiFile.Groups;
        break;
      case NewToolbarGroup group:
        groups = [group];
        break;
    }

    // Removes duplicate groups with NodeComparer before filtering by the search and sorting by
    // displayed name.
    var uniqueGroups = groups.ToHashSet(new NodeComparer<NewToolbarGroup>());

    groups = uniqueGroups.Where(t => Model!.IncludeInSearch(t));
    groups = groups.OrderBy(t => t.Name.Text);
    // An empty result still yields one NonExistantNode row as a placeholder.
    if (!groups.Any()) return new ObservableCollection<object>(new NonExistantNode[] { new() });
    return new ObservableCollection<object>(groups);
  }
}
