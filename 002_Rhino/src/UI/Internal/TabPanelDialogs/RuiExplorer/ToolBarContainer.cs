/*
 * Shows one toolbar as an editable live preview, with a searchable list of all macros below it.
 * `SetToolBar` keeps the preview in step with `Model.Current`, re-running when `Current`, the data
 * context or the root model changes. Buttons and dividers are added, edited and removed through
 * undoable actions, after which the preview is invalidated and icons are refreshed. The "selected
 * item" is read back from the preview's selected flex control, so commands act on whatever was
 * clicked there. `UserCanEdit` enables or disables the macro list and its panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
 
namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
 
[HotReload(nameof(InitializeComponent))]
internal sealed class ToolBarContainer : Panel, IExplorerPage
{
  public string Name => Localization.LocalizeString("Toolbar", 4828);
 
  private static IToolbarSettings TS => ToolbarSettings.Instance;
 
  public Control GetSearchHighlightControl() => AllMacroPanel;
 
  private ToolBarExplorerViewModel Model => DataContext as ToolBarExplorerViewModel;
 
  private FlexiContainer DisplayToolBar { get; set; }
 
  /// <summary>
  /// AllMacro list.
  /// </summary>
  private MacroListLayout Collection { get; set; }
 
  public IExplorerModel Context => DataContext as IExplorerModel;
 
  public IReadOnlyList<PageAction> Actions { get; } = Array.Empty<PageAction>();
 
  private IconGroup IconGroup { get; } = new IconGroup();
 
  public ToolBarContainer(RuiExplorerViewModel model)
  {
    // `DataContext` must be set first, because `Model`, `Collection` and `InitializeComponent` all
    // read it through the `Model` cast.
    DataContext = new ToolBarExplorerViewModel(model);
    Collection = new MacroListLayout(Model);
    InitializeComponent();
 
    // Any property change on the root re-runs `SetToolBar`, which returns early unless a different
    // toolbar must be shown.
    Model.Parent.Root.PropertyChanged += InvalidateData;
  }
 
  #region *** CONTEXT MENUS ***
 
  public IEnumerable<ToolbarCommand> GetContextMenuItems()
  {
    ToolbarCommand newCommand = new(
      GetAddName, AsResult(() => AddNewToolbarItem(this, EventArgs.Empty)), GetShortcut(Keys.N));
 
    ToolbarCommand dividerCommand = new(
      GetDividerName, AsResult(() => AddDividerItem(this, EventArgs.Empty)), GetShortcut(Keys.D));
 
    ToolbarCommand editCommand = new(Localization.LocalizeString("Edit Button", 4830),
      AsResult(() => EditSelectedToolbarItem(this, EventArgs.Empty)), GetShortcut(Keys.E));
 
    ToolbarCommand deleteCommand = new(Localization.LocalizeString("Delete", 4832),
      AsResult(() => RemoveToolbarItem(this, EventArgs.Empty)), GetShortcut(Keys.Delete));
 
    // Each Validate callback recomputes `Enabled` when the menu is validated. Edit needs only a
    // selection, while delete needs both edit permission and a selection.
    newCommand.Validate = (_, _) => newCommand.Enabled = Model.UserCanEdit;
    dividerCommand.Validate = (_, _) => dividerCommand.Enabled = Model.UserCanEdit;
    editCommand.Validate = (_, _) => editCommand.Enabled = ItemIsSelected();
    deleteCommand.Validate = (_, _) => deleteCommand.Enabled = Model.UserCanEdit && ItemIsSelected();
 
    return [
      newCommand,
      dividerCommand,
      editCommand,
      deleteCommand,
    ];
  }
 
  /// <summary>
  /// Shortcuts are attached only when the accessibility setting asks for cascade-menu shortcuts;
  /// otherwise the command gets `Keys.None`.
  /// </summary>
  private static Keys GetShortcut(Keys shortcut) => TS.Accessibility.ShowCascadeMenuShortcuts ? shortcut : Keys.None;
 
  /// <summary>
  /// Wraps a void action as a command that reports Success, even when the action returned early
  /// without doing anything.
  /// </summary>
  private static Func<Commands.Result> AsResult(Action action) => () => { action?.Invoke(); return Commands.Result.Success; };
 
  /// <summary>
  /// The label says Insert when a button is selected and Add otherwise, matching
  /// `AddNewToolbarItem`, which inserts after the selection or appends.
  /// </summary>
  private string GetAddName() => TryGetSelectedItem(out ToolbarItem _, out _) ?
    Localization.LocalizeString("Insert New Button", 4833) :
    Localization.LocalizeString("Add New Button", 4834);
 
  private bool ItemIsSelected() => TryGetSelectedItem(out ToolbarItem _, out _);
 
  private string GetDividerName() => TryGetSelectedItem(out ToolbarItem _, out _) ?
    Localization.LocalizeString("Insert Divider", 4835) :
    Localization.LocalizeString("Add Divider", 4836);
 
  #endregion
 
  #region *** CONTROLS ***
 
  private GroupBox AllMacroGroup { get; set; }
 
  private Panel AllMacroPanel { get; set; }
 
  /// <summary>
  /// Builds the preview container and the macro list, and wires them together. Dropping or
  /// double-clicking a macro adds it (the double-click adds a copy) to the current toolbar as an
  /// undoable action. Mouse and selection events invalidate the preview and the breadcrumbs. A 50
  /// ms delayed mouse-up re-evaluates `UserCanEdit`, and another mouse-up pulls the ToolTips
  /// checkbox back from the container's `Options`. The group caption shows the filtered and total
  /// macro counts, recomputed when `SearchString` changes.
  /// </summary>
  public void InitializeComponent()
  {
    DisplayToolBar = new FlexiContainer(Model.Parent.Instance)
    {
      Padding = 1,
      PermanentForceRecalc = true,
      MinimumSize = new Size(100, TS.Buttons.TotalButtonSize),
      Height = TS.Buttons.TotalButtonSize * 2,
      Options = new InteractivityOptions
      {
        AllowActions = false,
        AllowToolTips = false,
        AllowSelectItems = true,
        AllowClick = true,
        AllowMenus = false,
        WarnBeforeDragDelete = false,
        HideSeparatorsOnMultipleRows = false
      }
    };
 
    DisplayToolBar.CustomCallback += CustomCallbackEventArgs;
 
    Collection.Add += (_, item) =>
    {
      if (Model.Current is not NewToolBar toob) return;
      UIInstance.State.PerformUndoableAction(() => toob.TryAdd(item));
      Application.Instance.AsyncInvoke(() => DisplayToolBar.Invalidate(true, true));
    };
    Collection.MouseDoubleClick += (_, args) =>
    {
      if (Collection.SelectedItem is not ToolBarMacroCellItem cellItem) return;
      if (Model.Current is not NewToolBar toob) return;
 
      UIInstance.State.PerformUndoableAction(() => toob.TryAdd(cellItem.Item.ReturnCopy(true)));
      Application.Instance.AsyncInvoke(() => DisplayToolBar.Invalidate(true, true));
    };
    DisplayToolBar.MouseUp += (_, _) => InvalidateFlexisAndRelatedControls();
    DisplayToolBar.MouseDoubleClick += (_, _) => InvalidateFlexisAndRelatedControls(true);
    Collection.SelectionChanged += (_, _) => InvalidateFlexisAndRelatedControls();
 
    DisplayToolBar.MouseUp += async (s, e) =>
    {
      // There needs to be a delay on this, because the state of the toolbar may not have been changed in real time.
      await Task.Delay(50);
 
      // Attempt to recalc whether the user is allowed to edit stuff...
      UpdateEnabled(null, new PropertyChangedEventArgs("UserCanEdit"));
    };
 
    CheckBox tooltipsActive = new() { Text = Localization.LocalizeString("Allow ToolTips", 4837) };
    DualBinding<bool?> tooltipBind = tooltipsActive.Bind(
      c => c.Checked,
      DisplayToolBar,
      Binding.Property((FlexiContainer fc) => fc.Options)
        .Convert(
          o => o.AllowToolTips,
          val => DisplayToolBar.Options with { AllowToolTips = val })
        .ToBool());
    DisplayToolBar.MouseUp += (s, e) => tooltipBind.Update(BindingUpdateMode.Destination);
 
    PropertiesTopRow<NewToolBar> dd = new(Model, false);
    dd.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);
 
    DynamicLayout hlToolbarActions = new()
    {
      Spacing = new Size(4, 0)
    };
    hlToolbarActions.BeginHorizontal();
    hlToolbarActions.Add(tooltipsActive);
    hlToolbarActions.AddSpace();
    hlToolbarActions.EndHorizontal();
 
    AllMacroPanel = new Panel
    {
      Content = Collection,
      Padding = 2
    };
    AllMacroGroup = new GroupBox
    {
      Content = AllMacroPanel
    };
 
    AllMacroGroup.BindDataContext(
     amg => amg.Text,
     Binding.Property<ToolBarExplorerViewModel, string>(vm => vm.SearchString)
      .Convert(s => string.Format(Localization.LocalizeString("All buttons | {0}/{1}", 4838), Collection.Model.FilteredMacros.Count, Collection.Model.AllMacros.Count)));
 
    DynamicLayout toolbarRenderLayout = new();
    toolbarRenderLayout.BeginVertical(null, new Size(4, 8), true, true);
    toolbarRenderLayout.AddSeparateRow(hlToolbarActions);
    toolbarRenderLayout.AddSeparateRow(DisplayToolBar);
    toolbarRenderLayout.EndVertical();
 
    RoundedPanel hlToolbarRender = new() { Content = toolbarRenderLayout };
 
    DynamicLayout dlListItem = new();
    dlListItem.BeginVertical(null, new Size(4, 8), true, true);
    dlListItem.AddSeparateRow(null, null, true, false, new[] { dd });
    dlListItem.AddSeparateRow(null, null, true, false, new[] { new LabelSeparator { Text = Localization.LocalizeString("Toolbar", 4839) } });
    dlListItem.AddSeparateRow(hlToolbarRender);
    dlListItem.AddSeparateRow(AllMacroGroup);
    dlListItem.EndVertical();
 
    Content = dlListItem;
  }
 
  private void CustomCallbackEventArgs(object sender, FlexiContainer.CustomCallbackEventArgs args)
  {
    // Only the "ContextMenu" callback is handled. `GetRange(0, 2)` keeps just the first two
    // commands, the new-button and divider entries.
    if (args.Name != "ContextMenu") return;
 
    ContextMenu cm = new();
    List<ToolbarCommand> coms = GetContextMenuItems().ToList().GetRange(0, 2);
    cm.Items.AddRange(coms.Select(c => c.CreateMenuItem()));
    cm.Show();
  }
 
  protected override void OnLoad(EventArgs e)
  {
    base.OnLoad(e);
 
    // Subscribing here and then calling once applies the current permission state immediately
    // instead of waiting for the first change.
    Model.PropertyChanged += UpdateEnabled;
    UpdateEnabled(null, new("UserCanEdit"));
  }
 
  private void UpdateEnabled(object? a, PropertyChangedEventArgs e)
  {
    // Ordinal comparison, so only the exact "UserCanEdit" property name reaches the enabling code.
    if (!string.Equals(e.PropertyName, "UserCanEdit", StringComparison.Ordinal)) return;
    Collection.Enabled = Model.UserCanEdit;
 
    if (AllMacroPanel is not null) AllMacroPanel.Enabled = Model.UserCanEdit;
  }
 
  #endregion
 
  /// <summary>
  /// A toolbar gets a "ToolBar : name" prefix and a group gets "Group : name"; any other node shows
  /// its bare name.
  /// </summary>
  private string GetText(IToolbarNode t) => t is NewToolBar ? string.Format(Localization.LocalizeString("ToolBar : {0}", 4840), t.Name.GetText()) : t is NewToolbarGroup ? string.Format(Localization.LocalizeString("Group : {0}", 4841), t.Name.GetText()) : t.Name.GetText();
 
  private enum TempToolbarDisplayStyle
  {
    Bitmap,
    Text,
    BitmapAndText,
  }
 
  /// <summary>
  /// Breadcrumbs are updated later on the UI loop. A double click also opens the editor for the
  /// selected button.
  /// </summary>
  private void InvalidateFlexisAndRelatedControls(bool doubleClick = false)
  {
    DisplayToolBar?.Invalidate(true, true);
    Application.Instance.AsyncInvoke(() => Navigation.UpdateBreadCrumbs(this));
 
    if (doubleClick)
      EditSelectedToolbarItem(this, EventArgs.Empty);
  }
 
  /// <summary>
  /// A static placeholder with an empty Guid that always heads the sidebar list.
  /// </summary>
  private static ToolbarMacro NoSideBar { get; } = new(Guid.Empty)
  {
    Name = Localization.LocalizeString("No Sidebar", 4842),
  };
 
  /// <summary>
  /// Returns an empty list when the node has no `RuiFile` ancestor. Otherwise the order is the
  /// placeholder, then the file's groups, then its toolbars.
  /// </summary>
  private List<IToolbarNode> GetSidebarToolbars(IToolbarNode node)
  {
    if (!node.TryGetParent<RuiFile>(out RuiFile? rf)) return new();
 
    var sidebarToolbars = new List<IToolbarNode> { NoSideBar };
    sidebarToolbars.AddRange(rf.Groups);
    sidebarToolbars.AddRange(rf.Toolbars);
 
    return sidebarToolbars;
  }
 
  #region *** ADD AND EDIT ***
 
  private void RemoveToolbarItem(object sender, EventArgs e)
  {
    if (!TryGetSelectedItem(out ToolbarItem? found, out _)) return;
    if (found?.Parent == null) return;
 
    // In case we're removing the selected one, change the selected item.
    IToolbarNode[] items = found.Parent.Children.ToArray();
 
    IToolbarNode? next = null;
    for (int i = 0; i < items.Length; i++)
    {
      if (items[i].Id != found.Id) continue;
 
      // Chooses the neighbour to select after removal. With 4 items: i=1 gives 2, and i=3 gives 2.
      // With 2 items: i=0 gives 1, and i=1 gives 0. With a single item the index is 0, the removed
      // item itself.
      int index = i switch
      {
        _ when items.Length == 1 => 0,
        1 when items.Length == 2 => 0,
        _ when i < items.Length - 1 => i + 1,
        _ => i - 1
      };
 
      next = items[index];
    }
 
    // The snapshot and the next selection are taken before the undoable removal changes
    // `Children`.
    UIInstance.State.PerformUndoableAction(() => found.Parent.TryRemove(found));
 
    Model.Parent.Instance.UIState.SetSelected(next);
    DisplayToolBar?.Invalidate(true);
    OldCodeExtensions.RefreshIcons();
  }
 
  private bool TryGetSelectedItem<TNode>(out TNode node, out InteractiveFlexControl control) where TNode : IToolbarNode
  {
    TNode? foundData = default;
    InteractiveFlexControl? foundControl = null;
 
    // Walks the preview's flex tree. The callback records a match only for a selected
    // `InteractiveFlexControl` whose Data is a `TNode`, and returns true for it.
    FlexLayoutHandler.CalculateUpwardsConditional(DisplayToolBar?.Child, fc =>
    {
      if (fc is not InteractiveFlexControl i) return false;
      if (i is { IsSelected: true, Data: TNode t })
      {
        foundData = t;
        foundControl = i;
        return true;
      }
 
      return false;
    });
 
    // Both outputs may be null here, so callers must rely on the return value, which is true only
    // when both were found.
    node = foundData!;
    control = foundControl!;
 
    return node is not null && control is not null;
  }
 
  private void AddDividerItem(object sender, EventArgs e)
  {
    if (Model.Current is not NewToolBar toolBar) return;
 
    UIInstance.State.PerformUndoableAction(() =>
    {
      var separator = ToolbarItem.CreateSeparator();
      // The separator goes through the same insert-after-selection logic as a new button.
      AddNewToolbarItem(toolBar, separator);
      return true;
    });
 
    DisplayToolBar?.Invalidate(true);
    OldCodeExtensions.RefreshIcons();
  }
 
  private void EditSelectedToolbarItem(object sender, EventArgs e)
  {
    if (!TryGetSelectedItem(out ToolbarItem? selected, out _)) return;
    // Separators have no edit page, so they are ignored.
    if (selected.Style == ButtonStyle.Separator) return;
 
    // Editing works only from the "toolbar" or "group-toolbar" pages. Any other page id yields an
    // empty key and nothing opens.
    string iconKey = Model.Parent.CurrentPageItem?.Id switch
    {
      "toolbar" => "all-toolbars-icon",
      "group-toolbar" => "group-toolbar-icon",
      _ => string.Empty
    };
    if (string.IsNullOrEmpty(iconKey)) return;
 
    Model.Parent.SetCurrent(selected, iconKey);
  }
 
  private void AddNewToolbarItem(object sender, EventArgs e)
  {
    if (Model.Current is not NewToolBar toolBar) return;
 
    // A new button needs the toolbar to belong to an `RuiFile` and the user to grant edit
    // permission.
    if (!toolBar.TryGetParent(out RuiFile? _)) return;
    if (!Model.ObtainUserPermissionToEdit(this)) return;
 
    UIInstance.State.PerformUndoableAction(() =>
    {
      var newItem = new ToolbarItem(Guid.NewGuid());
      AddNewToolbarItem(toolBar, newItem);
      return true;
    });
 
    DisplayToolBar?.Invalidate(true);
    OldCodeExtensions.RefreshIcons();
  }
 
  private void AddNewToolbarItem(NewToolBar parent, ToolbarItem newItem)
  {
    // By default index + 1 equals `Children.Count`, so the item is appended. If the selected
    // button is found at `Items` position 2, the new item is inserted at 3, right after it.
    int index = parent.Children.Count - 1;
 
    if (TryGetSelectedItem(out ToolbarItem? selected, out _))
    {
      for (int i = 0; i < parent.Items.Count; i++)
      {
        ToolbarItem item = parent.Items[i];
        if (item.Id != selected.Id) continue;
 
        // Found the item being edited...
        index = i;
        break;
      }
    }
 
    parent.TryInsertAt(newItem, index + 1);
    DisplayToolBar?.Invalidate(true, true);
    ParentWindow?.Invalidate(true);
  }
 
  #endregion
 
  #region *** PROPERTIES ***
 
  protected override void OnShown(EventArgs e)
  {
    base.OnShown(e);
 
    // Syncs once on show, then again whenever `Current` changes.
    SetToolBar();
    Model.PropertyChanged += (_, b) =>
    {
      if (b.PropertyName != nameof(ToolBarExplorerViewModel.Current)) return;
      SetToolBar();
    };
  }
 
  protected override void OnDataContextChanged(EventArgs e)
  {
    base.OnDataContextChanged(e);
    SetToolBar();
  }
 
  private void InvalidateData(object? sender, PropertyChangedEventArgs e) => SetToolBar();
 
  private void SetToolBar()
  {
    // Check if the model has changed to something different...
    if (Model.Current == DisplayToolBar?.Data) return;
    // Skips when the same object is already shown, when `Current` is not a toolbar, or before the
    // container exists.
    if (Model.Current is not NewToolBar tb) return;
    if (DisplayToolBar is null) return;
 
    DisplayToolBar.SetChild(tb);
    DisplayToolBar.Settings = new ToolbarSettings(true);
    // Keeps a lone tab visible in the preview rather than hiding it when docked.
    DisplayToolBar.Settings.Tabs.HideSingleTabWhenDocked = false;
 
    DisplayToolBar.MinimumSize = new Size(100, 50);
    // The icon group follows the shown toolbar's icon. The final invalidate is deferred until
    // after the synchronous layout pass.
    IconGroup.Model.Icon = tb.Icon;
    FlexLayoutHandler.Layout(DisplayToolBar, true);
 
    Application.Instance.AsyncInvoke(() => DisplayToolBar.Invalidate(true, true));
  }
 
  #endregion
}
