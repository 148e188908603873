/*
 * Displays an explorer page for editing one toolbar group. The page holds a name box bound to the
 * current node, a live preview of the group in a FlexiContainer, an up/down swap strip, and a grid
 * listing the file's toolbars that are not in the group, filtered by the search string. Toolbars
 * move into or out of the group only after the user grants permission to edit the owning file.
 * Each move runs as an undoable action, then raises Current changed, refreshes the grid bindings
 * and invalidates the preview. The preview is rebuilt when the page is shown and whenever the
 * "RuiCache" queue fires.
 */
using Eto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Result = Rhino.Commands.Result;
using static Rhino.UI.Internal.TabPanels.AssembledSerialization;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
  [HotReload("InitializeComponent")]
  internal sealed class ToolbarGroupContainer : Panel, IExplorerPage
  {
    public const string PageID = "group";
    public string Name => Localization.LocalizeString("Toolbar Group", 4843);

    public Control GetSearchHighlightControl() => Parent;

    public IExplorerModel Context => DataContext as IExplorerModel;

    private FlexiContainer DisplayContainer { get; set; }

    private FlexiGridView<NewToolBar> Collection { get; set; }

    public ToolbarGroupViewModel Model => DataContext as ToolbarGroupViewModel;

    public IReadOnlyList<PageAction> Actions { get; }

    public ToolbarGroupContainer(RuiExplorerViewModel model)
    {
      DataContext = new ToolbarGroupViewModel(model);

      // Edit Selected is enabled only when the model is writable and a grid row is selected;
      // ItemIsSelected ignores its argument.
      Actions = new[]
      {
        new PageAction(Localization.LocalizeString("Edit Selected", 4844),
          () => !Model.IsReadOnly && ItemIsSelected(Model.Current),
          () => EditSelectedContainerItem(this, EventArgs.Empty)),
      };
      
      // InitializeComponent reads Model.Parent.Instance, so DataContext must already be set here.
      InitializeComponent();
      EventQueue.GlobalInstance.Listen("RuiCache", this, UpdateGroup, 1);
    }

    /// <summary>
    /// Builds the rows top to bottom: name box, preview box, swap strip and the "All Toolbars"
    /// grid. Content briefly holds the grid, then the layout replaces it. The grid's data store is
    /// the Current binding passed through GetAllOtherToolbars. Up adds the selected grid toolbar,
    /// and Down removes the group's selected toolbar.
    /// </summary>
    public void InitializeComponent()
    {
      IToolbarSettings tabSettings = !ToolbarSettings.UseNewWindowLayouts
        ? new OldToolbarSettings(true)
        : new ToolbarSettings(true);

      tabSettings.Tabs.HideSingleTabWhenDocked = false;
      tabSettings.Buttons.ButtonSize = 24;
      tabSettings.Buttons.ButtonPadding = 3;
      tabSettings.Tabs.TabIconSize = 16;
      tabSettings.Tabs.TabRadius = 8;

      DisplayContainer = new FlexiContainer(Model.Parent.Instance)
      {
        PermanentForceRecalc = true,
        MinimumSize = new Size(100, 50),
        Options = new InteractivityOptions
        {
          AllowActions = false,
          AllowToolTips = false,
          AllowSelectItems = false,
          AllowDrag = true,
          AllowMenus = true,
          WarnBeforeDragDelete = false,
        },
        Settings = tabSettings,
      };

      var display = new BetterGroupBox
      {
        Text = string.Empty,
        InternalContent = DisplayContainer,
        Padding = Padding.Empty
      };

      display.Group.Height = tabSettings.Buttons.TotalButtonSize + tabSettings.Tabs.TabHeight + display.Padding.Horizontal + 6;


      Collection = new GroupToolbarGrid(Model, GetContextMenuItems, InteractivityOptions.Nothing)
      {
        RowHeight = HostUtils.RunningOnWindows ? 88 : 68,
        Border = BorderType.None,
        AllowDrop = true,
      };

      Collection.BindDataContext(
        c => c.DataStore,
        Model.CurrentBinding.Convert(GetAllOtherToolbars));

      Collection.DragPreview = GetPreview;
      Collection.MouseDoubleClick += AddToolbar;
      
      Model.PropertyChanged += UpdateSearch;


      Content = Collection;

      var name = new TextBox();
      var nameBinding = name.BindDataContext(
        c => c.Text,
        Binding.Property((IExplorerModel vm) => vm.Current)
        .Child(c => c.Name)
        .Child(n => (string)n.Text));
      name.WrapFocusWithUndo(nameBinding);
      
      name.LostFocus += UpdateNavBar;

      var swap = new SwapStrip();
      
      var upEnabledBinding = swap.UpButton.BindDataContext(
        ss => ss.Enabled,
        Binding.Property((IExplorerModel vm) => vm.Current).Convert(SelectedIsEditable));
      
      Collection.SelectedItemsChanged += (s, e) => upEnabledBinding.Update();

      var downEnabledBinding = swap.DownButton.BindDataContext(
        ss => ss.Enabled,
        Binding.Property((ToolbarGroupViewModel vm) => vm.Current).Convert(SelectedIsEditable2));

      swap.UpClick += AddToolbar;
      swap.DownClick += (s, e) =>
      {
        if (!Model.TryGetCurrent(out var group)) return;
        Option<NewToolBar> maybe = group.SelectedItem.Cast<NewToolBar>();

        if(maybe is not Some<NewToolBar> some) return;
        if(!some.Value.TryGetParent(out RuiFile file)) return;

        if(!ObtainUserPermissionToEdit(this, file)) return;

        UIInstance.State.PerformUndoableAction(() =>
        {
          var removed = group.TryRemove(some.Value);
          group.EnsureValidSelectedItem();
          return removed;
        });

        Model.RaisePropertyChanged(nameof(ToolbarGroupViewModel.Current));
        Collection.UpdateBindings();
        Collection.UpdateBindings();

        DisplayContainer.Invalidate(true, true);

        upEnabledBinding.Update();
        downEnabledBinding.Update();
      };

      var layout =  new TableLayout
      {
        Rows =
        {
          new TableRow(name),
          new TableRow(display),
          new TableRow(swap),
          new TableRow(new GroupBox { Text = Localization.LocalizeString("All Toolbars", 4845), Content = Collection })
        }
      };

      Content = layout;
    }

    /// <summary>
    /// Raising Root changed after the name box loses focus makes bindings on Root re-read the
    /// renamed node.
    /// </summary>
    private void UpdateNavBar(object a, EventArgs __)
    {
      Model.Parent.RaisePropertyChanged(nameof(RuiExplorerViewModel.Root));
    }

    /// <summary>
    /// Wraps the selected toolbar in a throwaway group with a fresh Guid, so a tab icon at maximum
    /// width can be rendered as the drag image. Returns null with no selection.
    /// </summary>
    private Bitmap GetPreview()
    {
      if(Collection?.SelectedItem is not NewToolBar tb) return null;
      var group = new NewToolbarGroup(Guid.NewGuid());
      group.TryAdd(tb);
      var _layout = new TabIcon(tb, group);
      _layout.SetWidthTo(_layout.Sizing.Width.Maximum);
      DragDropHelper.TryGetPreview(_layout, out Bitmap preview);
      return preview;
    }

    private void AddToolbar(object a, EventArgs __)
    {
      if(Collection is null) return;
      // Right and middle double-clicks are ignored, so only a primary click adds.
      if(Mouse.Buttons == MouseButtons.Alternate) return;
      if(Mouse.Buttons == MouseButtons.Middle) return;
      var oldIndex = Collection.SelectedRow;
      if(oldIndex < 0) return;
      var item = Collection.SelectedItem;
      if (item is not NewToolBar newToolBar) return;
      if(!newToolBar.TryGetParent(out RuiFile file)) return;
      if(!ObtainUserPermissionToEdit(this, file)) return;

      UIInstance.State.PerformUndoableAction(() =>
      {
        // A toolbar belongs to one group, so it is taken out of its old group before joining the
        // current one.
        if (newToolBar.Parent is NewToolbarGroup oldGroup)
        {
          oldGroup.TryRemove(newToolBar);
          oldGroup.EnsureValidSelectedItem();
        }
        return Model.Current.TryAdd(newToolBar);
      });
      Model.RaisePropertyChanged(nameof(ToolbarGroupViewModel.Current));
      Collection.UpdateBindings();
      Collection.UpdateBindings();
      DisplayContainer?.Invalidate(true, true);

      var newCount = Collection.DataStore.Count();
      // Keeps the same row index, clamped to the last row: old row 4 with 4 rows left selects row
      // 3.
      Collection.SelectedRow = oldIndex switch
      {
        _ when oldIndex >= newCount => newCount - 1,
        < 0 => 0,
        _ => oldIndex,
      };
    }
    
    private Result AddToolbarCommand()
    {
      AddToolbar(this, EventArgs.Empty);
      return Result.Success;
    }

    public IEnumerable<ToolbarCommand> GetContextMenuItems()
    {
      var addCommand = new ToolbarCommand(Localization.LocalizeString("Add to Group", 5404), AddToolbarCommand);
      // Validate recomputes Enabled each time it runs, so Add to Group follows the grid selection.
      addCommand.Validate = (_, __) => addCommand.Enabled = Collection?.SelectedItem is not null;
      return new List<ToolbarCommand>() { addCommand, };
    }

    private void UpdateSearch(object a, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if(e.PropertyName != nameof(Model.SearchString)) return;
      // Re-raising Current reruns the converted grid binding, so GetAllOtherToolbars applies the
      // new filter.
      Model.RaisePropertyChanged(nameof(ToolbarGroupViewModel.Current));
    }
    
    private bool? SelectedIsEditable(IToolbarNode node)
    {
      // The node is the explorer's Current. Up needs a grid selection and a writable file.
      if(Collection?.SelectedItem is null) return false;
      if(!node.TryGetParent(out RuiFile file)) return false;
      if(file.IsReadOnly) return false;

      return true;
    }

    /// <summary>
    /// Down removes from the group, so it needs a group with a selected item in a writable file.
    /// </summary>
    private bool? SelectedIsEditable2(IToolbarNode node)
    {
      // Group is empty, can't remove, disable down button.
      if(node is not NewToolbarGroup group) return false;
      if(!group.SelectedItem.IsSome()) return false;
      if(!group.TryGetParent(out RuiFile file)) return false;
      if(file.IsReadOnly) return false;
      
      return true;
    }

    private bool ItemIsSelected(IToolbarNode _) => Collection?.SelectedRow > -1;

    /// <summary>
    /// An empty search matches every name.
    /// </summary>
    private IEnumerable<object> GetAllOtherToolbars(IToolbarNode node)
    {
      // When there is no group, no file or no match, a one-item list holding a NonExistantNode is
      // returned.
      if(node is not NewToolbarGroup group) return new List<object>() { new NonExistantNode() };
      if(!group.TryGetParent(out RuiFile file)) return new List<object>() { new NonExistantNode() };

      string searchText = Model.SearchString?.ToLowerInvariant() ?? string.Empty;

      var inFile = new List<IToolbarOrPanel>(50);
      foreach(NewToolBar tb in file.Toolbars)
      {
        if(group.Contains(tb.Id)) continue;
        if(!(tb.Name.GetText()?.ToLowerInvariant() ?? string.Empty).Contains(searchText)) continue;
        inFile.Add(tb);
      }
      if(inFile.Count == 0) return new List<object>() { new NonExistantNode() };

      return new ObservableCollection<object>(inFile);
    }
    
    private void EditSelectedContainerItem(object sender, EventArgs e)
    {
      if(Model.Current is not NewToolbarGroup container) return;
      // Opens the group's selected toolbar under "group-toolbar", passing null when nothing is
      // selected.
      Model.Parent.SetCurrent(container.SelectedItem.UnwrapOr(null), "group-toolbar");
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      UpdateGroup();
    }

    private void UpdateGroup()
    {
      // This does nothing until InitializeComponent has created the preview and Current is a
      // group.
      if(Model.Current is not NewToolbarGroup group) return;
      if(DisplayContainer is null) return;
      IToolbarSettings tabSettings = !ToolbarSettings.UseNewWindowLayouts
        ? new OldToolbarSettings(true)
        : new ToolbarSettings(true);
      
      tabSettings.Tabs.HideSingleTabWhenDocked = false;

      DisplayContainer.SetChild(group);
      DisplayContainer.MinimumSize = new Size(100, 50);

      if(DisplayContainer.Parent is BetterGroupBox parent)
      {
        // The title reads "Container : name", and falls back to the localized "Unknown".
        var name = group.Name.GetText() ?? Localization.LocalizeString("Unknown", 4846);
        parent.Text = string.Format(Localization.LocalizeString("Container : {0}", 4847), name);
      }

      DisplayContainer.Invalidate(true, true);
    }
  }
}
