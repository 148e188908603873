/*
 * Shows the current container in a preview above a list of the toolbars it does not yet hold, and
 * lets the user move toolbars between the two. InitializeComponent builds the layout and hooks the
 * view model's PropertyChanged so that the lower list follows the model's current node and search
 * string. Up moves the selected list toolbar out of its parent into the current container. Down
 * moves the container's selected toolbar into the invisible-toolbar container. Both run as
 * undoable actions and then rebind and redraw, and OnShown hands the current container to the
 * preview through SetContainer.
 */
using System.Collections.ObjectModel;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.Extensions;
using System.ComponentModel;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

[Eto.HotReload("InitializeComponent")]
sealed class ContainerOverviewContainer : Panel, IExplorerPage
{
  public const string PageID = "container";

  public IExplorerModel? Context => DataContext as IExplorerModel;

  static IToolbarSettings TS => ToolbarSettings.Instance;

  FlexiContainer? DisplayContainer { get; set; }
  AllToolbarsContainer? Collection { get; set; }
  public ContainerOverviewViewModel? Model => DataContext as ContainerOverviewViewModel;
  public Button? SpareButtonTwo { get; }
  public Button? SpareButtonThree { get; }
  public Button? SpareButtonFour { get; }
  public Button? SpareButtonOne { get; } = new() { Text = "Edit Selected" };

  public ContainerOverviewContainer(RuiExplorerViewModel model)
  {
    // DataContext must be set first, because InitializeComponent reads Model with a null-forgiving
    // operator and would throw otherwise.
    DataContext = new ContainerOverviewViewModel(model);
    InitializeComponent();
  }

  public void InitializeComponent()
  {
    var settings = ToolbarSettings.UseNewWindowLayouts ? new ToolbarSettings() : (IToolbarSettings)new OldToolbarSettings();
    settings.Tabs.HideSingleTabWhenDocked = false;
    DisplayContainer = new FlexiContainer(Model!.Parent.Instance!)
    {
      PermanentForceRecalc = true,
      MinimumSize = new Eto.Drawing.Size(100, 50),
      Options = new InteractivityOptions
      {
        AllowActions = false,
        AllowToolTips = false,
        AllowSelectItems = false,
        AllowDrag = true,
        AllowMenus = true,
        WarnBeforeDragDelete = false
      },
      Settings = settings
    };

    var displayContainerHolder = new BetterGroupBox
    {
      Text = string.Empty,
      InternalContent = DisplayContainer,
      Padding = Eto.Drawing.Padding.Empty
    };
    displayContainerHolder.Group.Height = TS.Buttons.TotalButtonSize + TS.Tabs.TabHeight + displayContainerHolder.Padding.Horizontal + 6;

    Collection = new AllToolbarsContainer(Model!.Parent) { Filter = FilterOutCurrentContainerItems };
    Collection.Collection.AllowDragDrop = true;

    Model.PropertyChanged += (s, e) =>
    {
      Collection.Model.Current = Model.Current;
      Collection.UpdateBindings();
      Collection.Model.SearchString = Model.SearchString;
    };

    var borderContainer = new RoundedPanel
    {
      BackgroundColor = Eto.Drawing.Colors.Transparent,
      FillColor = Eto.Drawing.Colors.Transparent,
      Content = Collection
    };

    var searchBar = new TextBox().BindDataContext(
      c => c.Text,
      Binding.Property<IExplorerModel, IToolbarNode>(vm => vm.Current)
        .Child(c => c.Name)
        .Child(n => (string)n.Text));

    var moveButtons = new SwapStrip();
    var upEnabledBinding = moveButtons.UpButton.BindDataContext(
      ss => ss.Enabled,
      Binding.Property<IExplorerModel, IToolbarNode>(vm => vm.Current)
        .Convert(SomethingSelected));

    Collection.Collection.SelectedItemsChanged += (s, e) => upEnabledBinding.Update();

    var downEnabledBinding = moveButtons.DownButton.BindDataContext(
      ss => ss.Enabled,
      Binding.Property<ContainerOverviewViewModel, IToolbarNode>(vm => vm.Current)
        .Convert(c => c is ContainerData data && data.SelectedItem.IsSome()));

    moveButtons.UpClick += (s, e) =>
    {
      var index = Collection.Collection.SelectedRow;
      if (index < 0)
        return;

      var allContainer = this.FindChild<AllToolbarsContainer>();
      if (allContainer == null)
        return;

      var currentItem = allContainer.Collection?.SelectedItem;
      if (currentItem is not NewToolBar selectedToolbar)
        return;

      UIInstance.State.PerformUndoableRuiAction(() => 
      {
        if (selectedToolbar.Parent is ContainerData sourceContainerObj)
        {
          sourceContainerObj.TryRemove(selectedToolbar);
          sourceContainerObj.EnsureValidSelectedItem();
        }
        return Model.Current.TryAdd(selectedToolbar);
      });

      Model.RaisePropertyChanged(nameof(Model.Current));
      Collection.UpdateBindings();
      Collection.Collection.UpdateBindings();
      DisplayContainer.Invalidate(true, true);
      Collection.Collection.SelectedRow = index >= Collection.Collection.DataStore.Count() ? 
        Collection.Collection.DataStore.Count() - 1 :
        Math.Max(0, index);
    };

    moveButtons.DownClick += (s, e) =>
    {
      if (!Model.TryGetCurrent(out var current))
        return;

      var selectedToolbarOption = current.SelectedItem.Cast<NewToolBar>();
      if (selectedToolbarOption is not Some<NewToolBar> { Value: var removedItem })
        return;

      var noContainerContainer = current.Parent
        .Children
        .OfType<ContainerData>()
        .FirstOrDefault(c => c.Id == ContainerData.InvisibleToolbarContainerGuid);

      if (noContainerContainer == null)
        return;

      UIInstance.State.PerformUndoableRuiAction(() =>
      {
        current.TryRemove(removedItem);
        return noContainerContainer.TryAdd(removedItem);
      });

      Model.RaisePropertyChanged(nameof(Model.Current));
      Collection.UpdateBindings();
      Collection.Collection.UpdateBindings();
      DisplayContainer.Invalidate(true, true);
      upEnabledBinding.Update();
      downEnabledBinding.Update();
    };

    var layout = new TableLayout();
    layout.Rows.Add(new TableRow(searchBar));
    layout.Rows.Add(new TableRow(displayContainerHolder));
    layout.Rows.Add(new TableRow(moveButtons));
    layout.Rows.Add(new TableRow(new Label { Text = "All Toolbars", TextAlignment = Eto.Forms.TextAlignment.Left }));
    layout.Rows.Add(new TableRow(borderContainer));
    Content = layout;

    var editBind = SpareButtonOne!.BindDataContext(
      b => b.Enabled,
      Binding.Property<ContainerOverviewViewModel, IToolbarNode>(vm => vm.Current)
        .Convert(ItemIsSelected));

    Collection.Collection.SelectedItemsChanged += (_, __) => editBind.Update();
    SpareButtonOne.Click += EditSelectedContainerItem;
  }

  private bool? SomethingSelected(IToolbarNode node)
  {
    var all = this.FindChild<AllToolbarsContainer>();
    if (all == null)
      return false;

    var currentItem = all.Collection?.SelectedItem;
    // Ignores the node argument and only checks whether the all-toolbars list has a selected item,
    // giving false when the list is missing.
    return currentItem == null ? false : true;
  }

  /// <summary>
  /// When Collection is null the lifted comparison null &gt; -1 is false, so the edit button stays
  /// disabled.
  /// </summary>
  private bool ItemIsSelected(IToolbarNode data) => Collection?.Collection?.SelectedRow > -1;

  private bool FilterOutCurrentContainerItems(NewToolBar bar)
  {
    // A bar is hidden only when the current node is a container and one of its children has the
    // same Id.
    return Model.Current is not ContainerData dat || dat.Children.All(c => c.Id != bar.Id);
  }

  ObservableCollection<NewToolBar> GetToolbars(ContainerData data)
  {
    // Keeps only toolbars that also appear as children by Id, and NodeComparer collapses
    // duplicates.
    var unique = data.Toolbars.Where(nt => data.Children.Any(ct => ct.Id == nt.Id)).ToHashSet(new NodeComparer<NewToolBar>());
    return new ObservableCollection<NewToolBar>(unique);
  }

  void RemoveContainerItem( object sender, EventArgs e )
  {
		if (!this.TryGetSelectedItem(out NewToolBar? node))
      return;

    if (node?.Parent == null)
      return;

    // Removes the toolbar selected in the preview from its parent, then redraws both the preview
    // and the docked toolbars.
    node.Parent.TryRemove(node);
    DisplayContainer?.Invalidate( true );
    RefreshIcons();
  }

  static void RefreshIcons()
  {
    // Invalidates every child control on each dock site's four edges and its status bar so that
    // icons repaint.
    var all = TabPanelDockSites.GetDockSites();

    var framesAndFlowPanels = new List<Control>();
    foreach (var site in all)
    {
      // This only works with one flow container per dock
      framesAndFlowPanels.AddRange( site.Top.Control.Children );
      framesAndFlowPanels.AddRange( site.Left.Control.Children );
      framesAndFlowPanels.AddRange( site.Right.Control.Children );
      framesAndFlowPanels.AddRange( site.Bottom.Control.Children );
      framesAndFlowPanels.AddRange( site.StatusBar.Children );
    }

    foreach (var control in framesAndFlowPanels)
    {
      control.Invalidate(true);
    }
  }

  bool TryGetSelectedItem<TNode>( out TNode? node ) where TNode : IToolbarNode
  {
    node = default;
    TNode? found = default;
    // The callback records and accepts only a selected InteractiveFlexControl whose data is a
    // TNode.
    FlexLayoutHandler.CalculateUpwardsConditional(DisplayContainer?.Child,
      fc =>
      {
        if (fc is not InteractiveFlexControl { IsSelected: true } interactive)
          return false;

        if (interactive.Data is TNode selected)
        {
          found = selected;
          return true;
        }
        return false;
      });
    
    node = found;
    return node != null;
  }

  void EditSelectedContainerItem(object? sender, EventArgs e)
  {
    if (Model.Current is not ContainerData child)
      return;

    // Opens the container's selected item, or null when none is selected, on the page id
    // "container-toolbar".
    Model.Parent
      .SetCurrent(child.SelectedItem.UnwrapOr(null), ContainerOverviewContainer.PageID + "-toolbar");
  }

  void AddNewContainerItem(object? sender, EventArgs e)
  {
    if (Model.Current is not ContainerData child)
      return;

    var newItem = NewToolBar.CreateNewKit();
    AddNewContainerItem(child, newItem);
    // Inserts the item into the layout first, then registers it as a toolbar of the container.
    child.AddToolbar(newItem);

    RefreshIcons();
  }

  void AddNewContainerItem(ContainerData parent, NewToolBar newItem)
  {
    // With no selection the item goes at Children.Count + 1. If the selected toolbar sits at index
    // 2, it goes at 3, just after it.
    var newItemIndex = parent.Children.Count;
    if (this.TryGetSelectedItem(out NewToolBar? selected))
    {
      for( var i = 0; i < parent.Toolbars.Count; i++ )
      {
        var tb = parent.Toolbars[i];
        if (tb.Id != selected!.Id)
          continue;

        newItemIndex = i;
        break;
      }
    }

    parent.TryInsertAt( newItem, newItemIndex + 1 );
    DisplayContainer?.Invalidate( true, true );
    ParentWindow?.Invalidate( true );
  }

  protected override void OnShown( EventArgs e )
  {
    base.OnShown( e );
    SetContainer();
  }

  void SetContainer()
  {
    if (Model.Current is not ContainerData data)
      return;

    if( DisplayContainer == null )
      return;

    var settings = ToolbarSettings.UseNewWindowLayouts ? new ToolbarSettings() : (IToolbarSettings)new OldToolbarSettings();
    settings.Tabs.HideSingleTabWhenDocked = false;

    DisplayContainer.SetChild( data );
    DisplayContainer.MinimumSize = new Eto.Drawing.Size( 100, 50);

    if( DisplayContainer.Parent is BetterGroupBox bgb )
    {
      // Falls back to "Unknown" when the name has no text.
      var name = data.Name.GetText() ?? "Unknown";
      bgb.Text = $"Container : {name}";
    }
  }
}
