/*
 * An explorer page for editing one toolbar group. It shows a live preview of the group's tabs
 * above a grid of the file's toolbars, with an up/down strip between them that moves toolbars into
 * or out of the group. Adding a toolbar first detaches it from any group that holds it, inside one
 * undoable action. The view model's Current, the grid bindings and the preview are then refreshed.
 * SetGroup rebuilds the preview when Current, the data context or the root model changes, and
 * skips the work when the preview already shows that group. The comparer matches toolbar cells by
 * link, name, left and right macros and icon, and compares names and macros without regard to
 * case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Result = Rhino.Commands.Result;


using Binding = Eto.Forms.Binding;
using BindingUpdateMode = Eto.Forms.BindingUpdateMode;
using DualBindingMode = Eto.Forms.DualBindingMode;
namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

class ToolbarItemComparer : IEqualityComparer<ToolBarMacroCellItem> {
  public bool Equals(ToolBarMacroCellItem x, ToolBarMacroCellItem y) {
    if (x == y)
      return true;
    if (x == null)
      return false;
    if (y == null)
      return false;

    // A pair where exactly one item is a link is rejected here, in either order.
    if (x.Item.Link.IsEmpty() != y.Item.Link.IsEmpty())
      return false; // One is a link, other is not.

    // Check if links are the same.
    if (!x.Item.Link.IsEmpty() && !y.Item.Link.IsEmpty()) {
      // Two linked items match only if both the link id and the source file id agree.
      if (x.Item.Link.Id != y.Item.Link.Id)
        return false;
      if (x.Item.Link.SourceFileId != y.Item.Link.SourceFileId)
        return false;
    }

    // If x.Name is null the null-conditional yields null, which is not true, so such a pair is
    // unequal even when y.Name is also null.
    if (x.Name?.Equals(y.Name, StringComparison.OrdinalIgnoreCase) != true)
      return false;
    if (! x.Item.Left.Equals(
      y.Item.Left,
      ToolbarEquality.Content,
      StringComparison.OrdinalIgnoreCase
    ))
      return false;
    if (! x.Item.Right.Equals(
      y.Item.Right,
      ToolbarEquality.Content,
      StringComparison.OrdinalIgnoreCase
    ))
      return false;

    if (!x.Item.Icon.RoughlyEquals(y.Item.Icon))
      return false;

    return true;
  }
  /// <summary>
  /// Only the name is hashed, case-insensitively, which agrees with Equals because equal items must
  /// have names that are equal when case is ignored.
  /// </summary>
  public int GetHashCode(ToolBarMacroCellItem obj) => StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name);
  /// <summary>
  /// Overwrites the plug-in, visibility, style, display and platform fields with fixed values, so
  /// two items that differed only in these fields no longer differ.
  /// </summary>
  public static void RemoveUncomparableProperties(ToolbarItem item) {
    item.PlugInId = Guid.Empty;
    item.PlugInLoaded = false;
    item.Visible = true;
    item.Style = ButtonStyle.Bitmap;
    item.DisplayStyle = ButtonDisplayMode.Inherit;
    item.Platforms = FilePlatform.All;
  }
}

[Eto.HotReload(nameof(InitializeComponent))]
sealed class ToolbarGroupEditor : Panel, IExplorerPage {
  public const string PageID = "group";
  public string Name => Localization.LocalizeString("Toolbar Group", 4843);
  public Control GetSearchHighlightControl() => Parent;

  public IExplorerModel? Context => DataContext as IExplorerModel;
  FlexiContainer DisplayGroup { get; set; }
  FlexiGridView<NewToolBar> Collection { get; set; }
  TextBox GroupName { get; set; }
  public ToolbarGroupViewModel? Model => DataContext as ToolbarGroupViewModel;

  public ToolbarGroupEditor(RuiExplorerViewModel model) {
    DataContext = new ToolbarGroupViewModel(model);
    InitializeComponent();
    // Any property change on the root model re-runs SetGroup through InvalidateData, but only
    // while this page's model is visible.
    Model.Parent.Root.PropertyChanged += InvalidateData;
  }

  /// <summary>
  /// The settings are created here with fixed button and tab sizes, and the group box height is
  /// derived from them so that one button row plus the tab strip fits.
  /// </summary>
  public void InitializeComponent() {
    var settings = (
      !ToolbarSettings.UseNewWindowLayouts
        ? (IToolbarSettings)new OldToolbarSettings(readOnly: false)
        : new ToolbarSettings(readOnly: false)
    );
    settings.Tabs.HideSingleTabWhenDocked = false;
    settings.Buttons.ButtonSize = 24;
    settings.Buttons.ButtonPadding = 3;
    settings.Tabs.TabIconSize = 16;
    settings.Tabs.TabRadius = 8;
    DisplayGroup = new FlexiContainer(Model.Parent.Instance) {
      PermanentForceRecalc = true,
      MinimumSize = new Size(100, 50),
      Options = new() {
        AllowActions = false,
        AllowToolTips = false,
        AllowSelectItems = false,
        AllowDrag = true,
        AllowMenus = true,
        WarnBeforeDragDelete = false,
      },
      Settings = settings,
    };
    var groupBox = new BetterGroupBox {
      Text = string.Empty,
      InternalContent = DisplayGroup,
      Padding = Padding.Empty,
    };
    groupBox.Group.Height = settings.Buttons.TotalButtonSize + settings.Tabs.TabHeight + groupBox.Padding.Vertical + 6;

    // Update the nav if the text changes.
    GroupName = new LocaleTextBox(
      Binding.Property<IExplorerModel, IToolbarNode>(vm => vm.Current)
    , nameof(IToolbarNode.Name));
    GroupName.LostFocus += UpdateNavBar;

    Collection = new GroupToolbarGrid(Model, GetContextMenuItems, InteractivityOptions.Nothing) {
      RowHeight = HostUtils.RunningOnWindows ? 88 : 68,
      Border = BorderType.None,
      AllowDrop = true,
    };
    Collection.BindDataContext(c => c.DataStore, Model.ItemsBinding);
    Collection.DragPreview = GetPreview;
    Collection.CellClick += SelectCell;
    Collection.CellDoubleClick += (_, e) => { if (e.Buttons != MouseButtons.Primary) return; AddToolbar(this, EventArgs.Empty); };
    Collection.KeyDown += (_, args) => {
      if (args.KeyData == (Keys)71) {
        if (Collection.SelectedItem != null)
          AddToolbar(null, args);
      }
    };

    var swappyboi = new SwapStrip();
    var upEnabledBinding = swappyboi.UpButton.BindDataContext(ss => ss.Enabled, Binding.Property<IExplorerModel, IToolbarNode>(vm => vm.Current).Convert(CanAddSelectedToolbar));
    Collection.SelectedItemsChanged += (object? s, EventArgs e) => {
      upEnabledBinding.Update(BindingUpdateMode.Destination);
    };
    var downEnabledBinding = swappyboi.DownButton.BindDataContext(ss => ss.Enabled, Binding.Property<ToolbarGroupViewModel, IToolbarNode>(vm => vm.Current).Convert(CanRemoveSelectedToolbar));

    DisplayGroup.MouseUp += (_, _) => Application.Instance.AsyncInvoke(() => {
      upEnabledBinding.Update(BindingUpdateMode.Destination);
      downEnabledBinding.Update(BindingUpdateMode.Destination);
    });

    swappyboi.UpClick += AddToolbar;
    swappyboi.DownClick += (s, e) => {
      if (!Model.TryGetCurrent(out var group)) return;
      if (group.SelectedItem.Cast<NewToolBar>() is not Some<NewToolBar> { Value: var item })
        return;
      if (!item.TryGetParent<RuiFile>(out var file1))
        return;
      if (!Model.ObtainUserPermissionToEdit(this))
        return;
      UIInstance.State.PerformUndoableAction(() => group.TryRemove(item));
      Model.RaisePropertyChanged(nameof(Model.Current));
      Collection.UpdateBindings(BindingUpdateMode.Destination);
      DisplayGroup.Invalidate(true, true);

      upEnabledBinding.Update(BindingUpdateMode.Destination);
      downEnabledBinding.Update(BindingUpdateMode.Destination);
    };

    Content = new TableLayout {
      Rows = {
        new TableRow(GroupName),
        new TableRow(groupBox),
        new TableRow(swappyboi),
        new TableRow(new GroupBox { Text = Localization.LocalizeString("All Toolbars", 4845), Content = Collection }),
      }
    };
  }

  /// <summary>
  /// Runs when the name box loses focus and raises a Root change on the parent model so that
  /// anything bound to it can pick up the new name.
  /// </summary>
  void UpdateNavBar(object? a, EventArgs __) {
    Model.Parent.RaisePropertyChanged(nameof(Model.Parent.Root));
  }

  /// <summary>
  /// Wraps the selected toolbar in a throwaway group so that its tab can be rendered at maximum
  /// width as the drag image, and returns whatever bitmap TryGetPreview produces.
  /// </summary>
  Bitmap? GetPreview() {
    var toolbar = Collection?.SelectedItem as NewToolBar;
    if (toolbar is null) return null;
    var group = new NewToolbarGroup(Guid.NewGuid());
    group.TryAdd(toolbar);
    var tab = new TabIcon(toolbar, group, null, null);
    tab.SetWidthTo(tab.Sizing.Width.Maximum);
    DragDropHelper.TryGetPreview(tab, out var bitmap);
    return bitmap;
  }

  /// <summary>
  /// After the move, the same row stays selected if it still exists, otherwise the last row. For
  /// example, with the last of 5 rows (index 4) selected, 4 rows remain; 4 is not below 4, so index
  /// 3 is selected.
  /// </summary>
  void AddToolbar(object? a, EventArgs __) {
    if (Collection is null) return;
    var originalIndex = Collection.SelectedRow;
    if (originalIndex < 0) return;
    var toolbarItem = Collection.SelectedItem;
    if (toolbarItem is not NewToolBar model) return;
    if (!model.TryGetParent<RuiFile>(out var file)) return;
    if (!Model.ObtainUserPermissionToEdit(this))
      return;

    UIInstance.State.PerformUndoableAction(() => {
      // The toolbar leaves its old group before joining the current one, and the old group's
      // selected item is then revalidated.
      if (model.Parent is NewToolbarGroup oldGroup) {
        oldGroup.TryRemove(model);
        oldGroup.EnsureValidSelectedItem();
      }
      return Model.Current.TryAdd(model);
    });
    Model.RaisePropertyChanged(nameof(Model.Current));
    Collection.UpdateBindings(BindingUpdateMode.Destination);
    DisplayGroup?.Invalidate(true, true);
    var count = Collection.DataStore.Count();
    Collection.SelectedRow = originalIndex < count ? originalIndex : count >= 0 ? count - 1 : 0;

    // Refreshes the swap strip's bindings so that the up and down buttons reflect the new state.
    FindChild<SwapStrip>().Bindings.Update(BindingUpdateMode.Destination);
  }

  Result AddToolbarCommand() {
    AddToolbar(this, EventArgs.Empty);
    return Result.Success;
  }

  public IEnumerable<ToolbarCommand> GetContextMenuItems() {
    return [
      new(Localization.LocalizeString("Add to Group", 5404), AddToolbarCommand, GetShortcut(Keys.A)) {
        EnabledWhen = () => Collection?.SelectedItem is not null,
      },
    ];

  }
  /// <summary>
  /// Shortcuts appear in the menu only when the accessibility setting shows cascade menu shortcuts;
  /// otherwise Keys.None is used.
  /// </summary>
  static Keys GetShortcut(Keys shortcut) {
    return !ToolbarSettings.Instance.Accessibility.ShowCascadeMenuShortcuts
      ? Keys.None
      : shortcut;
  }

  /// <summary>
  /// Here node is the current explorer node. Up is enabled only when a real toolbar row is selected
  /// and that node belongs to a file that is not read-only.
  /// </summary>
  bool? CanAddSelectedToolbar(IToolbarNode? node) {
    if (Collection?.SelectedItem is null or NonExistantNode) return false;
    if (!node.TryGetParent<RuiFile>(out var file)) return false;
    if (file.IsReadOnly) return false;
    return true;
  }

  /// <summary>
  /// Down is enabled only when the current node is a group with a selected tab, inside a file that
  /// is not read-only.
  /// </summary>
  bool? CanRemoveSelectedToolbar(IToolbarNode? node) {
    if (node is not NewToolbarGroup group) return false;
    if (!group.SelectedItem.IsSome()) return false;
    if (!node.TryGetParent<RuiFile>(out var file)) return false;
    if (file.IsReadOnly) return false;
    return true;
  }

  bool GroupTabIsSelected() => Model.Current is NewToolbarGroup group && group.SelectedItem.IsSome();

  void SelectCell(object? a, GridCellMouseEventArgs e) {
    Collection?.SelectRow(e.Row);
  }

  void EditSelectedToolbar(object? sender, EventArgs e) {
    if (Model.Current is not NewToolbarGroup group)
      return;
    if (group.SelectedItem.Cast<NewToolBar>() is not Some<NewToolBar> { Value: var item })
      return;
    Model.Parent.SetCurrent(item, "group-toolbar");
  }
  /// <summary>
  /// Unsubscribing before subscribing keeps a single handler across repeated loads. The current
  /// edit permission is then applied once, and the up button starts disabled.
  /// </summary>
  protected override void OnLoad(EventArgs e) {
    base.OnLoad(e);
    Model.PropertyChanged -= UpdateEnabled;
    Model.PropertyChanged += UpdateEnabled;
    UpdateEnabled(null, new(nameof(Model.UserCanEdit)));
    if (FindChild<SwapStrip>() is { } s) s.UpButton.Enabled = false;
  }

  void UpdateEnabled(object? a, PropertyChangedEventArgs e) {
    if (!string.Equals(e.PropertyName, nameof(Model.UserCanEdit), System.StringComparison.Ordinal))
      return;
    if (GroupName is not null)
      GroupName.Enabled = Model.UserCanEdit;
    if (Collection is not null)
      Collection.Enabled = Model.UserCanEdit;
  }

  /// <summary>
  /// Uses the same unsubscribe-then-subscribe pattern, so later changes to Current keep the preview
  /// in step.
  /// </summary>
  protected override void OnShown(EventArgs e) {
    base.OnShown(e);
    SetGroup(this);
    Model.PropertyChanged -= CurrentChanged;
    Model.PropertyChanged += CurrentChanged;
  }

  void CurrentChanged(object? a, PropertyChangedEventArgs e) {
    if (e.PropertyName != nameof(Model.Current)) return;
    SetGroup(this);
  }

  protected override void OnDataContextChanged(EventArgs e) {
    base.OnDataContextChanged(e);
    SetGroup(this);
  }

  void InvalidateData(object? sender, PropertyChangedEventArgs e) {
    if (!Model.Visible)
      return;
    SetGroup(this);
  }

  /// <summary>
  /// Returns early when the preview already shows Current, when Current is not a group, or before
  /// InitializeComponent has built DisplayGroup; the box title falls back to a localized "Unknown"
  /// when the group has no name text.
  /// </summary>
  static void SetGroup(ToolbarGroupEditor editor) {
    if (editor.Model.Current == editor.DisplayGroup?.Data)
      return;
    if (editor.Model.Current is not NewToolbarGroup tab)
      return;
    if (editor.DisplayGroup is null)
      return;

    editor.DisplayGroup.SetChild(tab);
    if (editor.DisplayGroup.Parent is BetterGroupBox box) {
      var name = tab.Name.GetText() ?? Localization.LocalizeString("Unknown", 4846);
      box.Text = string.Format(Localization.LocalizeString("Group : {0}", 5517), name);
    }

    editor.DisplayGroup.Invalidate(true, true);
  }
}
