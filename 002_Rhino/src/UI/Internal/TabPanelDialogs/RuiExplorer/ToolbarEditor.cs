/*
 * Edits one toolbar in the RUI explorer. The selected toolbar is drawn live in a FlexiContainer,
 * and below it sits a searchable list of all known buttons that can be added to it. Adds, inserts,
 * dividers and removals are run through UIInstance.State.PerformUndoableAction, and the container
 * is then invalidated so it redraws. Selection lives in the flex controls: TryGetSelectedItem
 * finds the selected button, and that position drives insertion, removal, keyboard moves and the
 * context menu. Model.Current picks the toolbar to show, and SetToolBar is rerun when it, the data
 * context or the root model changes.
 */
#pragma warning disable CS0612

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using Eto;
using Eto.Drawing;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Result = Rhino.Commands.Result;
using Binding = Eto.Forms.Binding;
using Flex = Rhino.UI.Internal.TabPanels.Flex;
using LabelSeparator = Rhino.UI.Controls.LabelSeparator;
using ToolbarCommand = Rhino.UI.Internal.TabPanels.ToolbarCommand;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
  [HotReload("InitializeComponent")]
  sealed class ToolBarEditor : Panel, IExplorerPage
  {
    public string Name => Localization.LocalizeString("Toolbar", 4828);
    static IToolbarSettings TS => ToolbarSettings.Instance;

    public Control GetSearchHighlightControl()
    {
      return AllMacroPanel;
    }

    ToolBarExplorerViewModel Model => DataContext as ToolBarExplorerViewModel;

    Flex.FlexiContainer DisplayToolBar { get; set; }

    MacroListLayout Collection { get; set; }

    IconGroup IconGroup { get; } = new IconGroup();
    public IExplorerModel Context => DataContext as IExplorerModel;

    /// <summary>
    /// The order matters here. DataContext must be set before MacroListLayout is built from Model,
    /// and Collection must exist before InitializeComponent wires its events.
    /// </summary>
    public ToolBarEditor(RuiExplorerViewModel model)
    {
      DataContext = new ToolBarExplorerViewModel(model);
      Collection = new MacroListLayout(Model);

      InitializeComponent();

      Model.Parent.Root.PropertyChanged += InvalidateData;
    }

    /// <summary>
    /// The menu is built afresh each time it is asked for, and the enabled predicates are evaluated
    /// lazily. Add and divider need edit rights, edit only needs a selected button, and delete
    /// needs both.
    /// </summary>
    public IEnumerable<ToolbarCommand> GetContextMenuItems()
    {
      // contextual clicked on toolbar item
      var add = new ToolbarCommand(GetAddName, AsResult(() => AddNewToolbarItem(this, EventArgs.Empty)),
        GetShortcut(Keys.N));

      var addDivider = new ToolbarCommand(GetDividerName, AsResult(() => AddDividerItem(this, EventArgs.Empty)),
        GetShortcut(Keys.D));

      var edit = new ToolbarCommand(Localization.LocalizeString("Edit Button", 4830), AsResult(() => EditSelectedToolbarItem(this, EventArgs.Empty)),
        GetShortcut(Keys.E));

      var remove = Model.Parent.Instance.Commands.Delete();

      add.EnabledWhen = () => Model.UserCanEdit;
      addDivider.EnabledWhen = () => Model.UserCanEdit;
      edit.EnabledWhen = ItemIsSelected;
      remove.EnabledWhen = () => Model.UserCanEdit && ItemIsSelected();

      var items = ToolbarCommand.CutCopyPaste(Model.Parent.Instance);
      items.Add(add);
      items.Add(addDivider);
      items.Add(edit);
      items.Add(remove);

      return items;
    }

    /// <summary>
    /// Letter shortcuts are shown in cascade menus only when the accessibility setting asks for
    /// them; otherwise Keys.None is used.
    /// </summary>
    static Keys GetShortcut(Keys shortcut)
    {
      return TS.Accessibility.ShowCascadeMenuShortcuts ? shortcut : Keys.None;
    }

    /// <summary>
    /// Adapts a plain action to the command delegate, reporting Success whatever the action did.
    /// </summary>
    static Func<Result> AsResult(Action action)
    {
      return () =>
      {
        action?.Invoke();
        return Result.Success;
      };
    }

    /// <summary>
    /// The label says "Insert" when a button is selected, because AddNewToolbarItem then places the
    /// new button after the selection instead of at the end.
    /// </summary>
    string GetAddName()
    {
      return this.TryGetSelectedItem<ToolbarItem>(out _, out _)
        ? Localization.LocalizeString("Insert New Button", 4833)
        : Localization.LocalizeString("Add New Button", 4834);
    }

    bool ItemIsSelected()
    {
      return this.TryGetSelectedItem<ToolbarItem>(out _, out _);
    }

    string GetDividerName()
    {
      return this.TryGetSelectedItem<ToolbarItem>(out _, out _)
        ? Localization.LocalizeString("Insert Divider", 4835)
        : Localization.LocalizeString("Add Divider", 4836);
    }

    enum TempToolbarDisplayStyle
    {
      Bitmap,
      Text,
      BitmapAndText
    }

    GroupBox AllMacroGroup { get; set; }

    Panel AllMacroPanel { get; set; }

    /// <summary>
    /// Builds the whole page. The container's maximum height is a whole number of button rows that
    /// fits in 400 pixels: with a total button size of 28 it allows 400 / 28 = 14 rows, which is
    /// 392 pixels. Adding from the list, by double-click or Enter, goes through undoable actions.
    /// Mouse and selection events redraw the container and refresh the breadcrumbs. Enabled states
    /// are rechecked 50 ms after mouse-up so context menu state can settle first. The group box
    /// title shows the total and filtered button counts and is re-evaluated through its binding on
    /// SearchString.
    /// </summary>
    public void InitializeComponent()
    {
      var rows = 400 / TS.Buttons.TotalButtonSize;
      var maxHeight = rows * TS.Buttons.TotalButtonSize;

      DisplayToolBar = new Flex.FlexiContainer(Model.Parent.Instance)
      {
        Padding = 1,
        PermanentForceRecalc = true,
        MinimumSize = new Size(100, TS.Buttons.TotalButtonSize),
        MaximumSize = new Size(-1, maxHeight),
        Options = new InteractivityOptions()
        {
          AllowActions = false,
          AllowToolTips = true,
          AllowSelectItems = true,
          AllowClick = true,
          AllowMenus = true,
          WarnBeforeDragDelete = false,
          HideSeparatorsOnMultipleRows = false
        },
        SizingSource = FSizingSource.DataHeight
      };
      DisplayToolBar.CustomCallback += CustomCallbackEventArgs;
      DisplayToolBar.KeyDown += ShiftSelection;

      Collection.Add += (_, item) =>
      {
        var model = Model.Current;
        if (!(model is NewToolBar toolBar))
        {
          return;
        }

        UIInstance.State.PerformUndoableAction(() =>
        {
          return toolBar.TryAdd(item);
        });
        Application.Instance.AsyncInvoke(() =>
        {
          DisplayToolBar.Invalidate(true, true);
        });
      };

      Collection.MouseDoubleClick += (_, _) =>
      {
        HandleAdd();
      };

      Collection.KeyDown += (_, args) =>
      {
        if (args.KeyData != Keys.Enter)
        {
          return;
        }

        HandleAdd();
      };

      DisplayToolBar.MouseUp += (_, _) =>
      {
        InvalidateFlexisAndRelatedControls(false);
      };
      DisplayToolBar.MouseDoubleClick += (_, _) =>
      {
        InvalidateFlexisAndRelatedControls(true);
      };
      Collection.SelectionChanged += (_, _) =>
      {
        InvalidateFlexisAndRelatedControls(false);
      };

      DisplayToolBar.MouseUp += async (s, e) =>
      {
        // we need a delay so that the context menu items can catch up
        await Task.Delay(50);
        UpdateEnabled(null, new PropertyChangedEventArgs(nameof(ToolBarExplorerViewModel.UserCanEdit)));
      };

      var tabPage = new PropertiesTopRow<NewToolBar>(Model, false);
      tabPage.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);
      AllMacroPanel = new Panel()
      {
        Content = Collection,
        Padding = 2
      };

      AllMacroGroup = new GroupBox()
      {
        Content = AllMacroPanel
      };

      AllMacroGroup.BindDataContext(amg => amg.Text,
        Binding.Property((ToolBarExplorerViewModel vm) => vm.SearchString).Convert(s =>
          string.Format(
            Localization.LocalizeString("All buttons | {0}/{1}", 4838),
            Collection.Model.Items.TotalCount, Collection.Model.Items.Count)));

      var roundedPanel = new RoundedPanel
      {
        Content = DisplayToolBar
      };
      var layout = new DynamicLayout();
      layout.BeginVertical(null, new Size(4, 8), true, true);
      layout.Add(tabPage);
      layout.Add(new LabelSeparator()
      {
        Text = Localization.LocalizeString("Toolbar", 4839)
      });
      layout.Add(roundedPanel, true, false);
      layout.Add(AllMacroGroup, true, true);
      layout.EndVertical();
      Content = layout;
    }

    /// <summary>
    /// Adds a copy of the selected list macro, not the cached item itself, to the current toolbar
    /// as an undoable action. The redraw is deferred to the UI queue.
    /// </summary>
    void HandleAdd()
    {
      var o = Collection.SelectedItem;
      if (!(o is ToolBarMacroCellItem cellItem))
      {
        return;
      }

      var model = Model.Current;
      if (!(model is NewToolBar toolBar))
      {
        return;
      }

      UIInstance.State.PerformUndoableAction(() =>
      {
        return toolBar.TryAdd(cellItem.Item.ReturnCopy(true));
      });
      Application.Instance.AsyncInvoke(() =>
      {
        DisplayToolBar?.Invalidate(true, true);
      });
    }

    /// <summary>
    /// Left and Right move the selection one icon control along the toolbar. If no icon control is
    /// selected, index stays 0. With three icons and the middle one selected, Left selects the
    /// first; at either end nothing happens and the key is left unhandled.
    /// </summary>
    void ShiftSelection(object sender, KeyEventArgs e)
    {
      if (InitialItemIsNotSelected())
      {
        return;
      }

      if (DisplayToolBar?.Child == null)
      {
        return;
      }

      var list = DisplayToolBar.Child.Children.OfType<Flex.ToolbarIconControl>().ToList();
      var index = 0;
      for (var i = 0; i < list.Count; i++)
      {
        var item = list[i];
        if (item is { IsSelected: true })
        {
          index = i;
          break;
        }
      }

      if (e.KeyData == Keys.Left)
      {
        if (index <= 0)
        {
          return;
        }

        var item = list[index - 1];

        Model.Parent.Instance.UIState.SetSelected(item);
        e.Handled = true;
        return;
      }

      if (e.KeyData == Keys.Right)
      {
        if (index >= list.Count - 1)
        {
          return;
        }

        var item = list[index + 1];

        Model.Parent.Instance.UIState.SetSelected(item);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Returns true only when nothing is displayed. When children exist but none is selected, it
    /// first selects the first child as a side effect, so arrow keys have a starting point.
    /// </summary>
    bool InitialItemIsNotSelected()
    {
      if (DisplayToolBar?.Child == null)
      {
        return true;
      }

      if (DisplayToolBar.Child.Children.Count <= 0)
      {
        return true;
      }

      if (!DisplayToolBar.Child.Children.Any(c => c is Flex.InteractiveFlexControl { IsSelected: true }))
      {
        Model.Parent.Instance.UIState.SetSelected(DisplayToolBar.Child.Children.First());
      }

      return false;
    }

    /// <summary>
    /// Only the "ContextMenu" callback is handled; it builds a new menu so labels and enabled
    /// states match the current selection.
    /// </summary>
    void CustomCallbackEventArgs(object sender, Flex.FlexiContainer.CustomCallbackEventArgs args)
    {
      if (args.Name != "ContextMenu")
      {
        return;
      }

      var list = GetContextMenuItems();
      var menu = list.CreateContextMenu();
      menu.Show();
    }

    /// <summary>
    /// Unsubscribing before subscribing keeps repeated loads from attaching the handler twice. The
    /// direct call then syncs the enabled state at once.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      Model.PropertyChanged -= UpdateEnabled;
      Model.PropertyChanged += UpdateEnabled;
      UpdateEnabled(null, new PropertyChangedEventArgs(nameof(ToolBarExplorerViewModel.UserCanEdit)));
    }

    /// <summary>
    /// The button list and its panel follow UserCanEdit, so read-only users cannot add buttons from
    /// it.
    /// </summary>
    private void UpdateEnabled(object a, PropertyChangedEventArgs e)
    {
      if (!string.Equals(e.PropertyName, nameof(ToolBarExplorerViewModel.UserCanEdit), StringComparison.Ordinal))
      {
        return;
      }

      Collection.Enabled = Model.UserCanEdit;
      if (AllMacroPanel != null)
      {
        AllMacroPanel.Enabled = Model.UserCanEdit;
      }
    }

    /// <summary>
    /// Prefixes toolbar and group names with their kind; any other node shows its bare name.
    /// </summary>
    string GetText(IToolbarNode t)
    {
      return t is NewToolBar
        ? string.Format(Localization.LocalizeString("ToolBar : {0}", 4840), t.Name.GetText())
        :
        t is NewToolbarGroup
          ? string.Format(Localization.LocalizeString("Group : {0}", 4841), t.Name.GetText())
          : t.Name.GetText();
    }

    /// <summary>
    /// A double-click on the toolbar also opens the editor for the selected button.
    /// </summary>
    void InvalidateFlexisAndRelatedControls(bool doubleClick = false)
    {
      DisplayToolBar?.Invalidate(true, true);

      Application.Instance.AsyncInvoke(() =>
      {
        Navigation.UpdateBreadCrumbs(this);
      });

      if (doubleClick)
      {
        EditSelectedToolbarItem(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Picks the node to select after removal from the removed node's position among its siblings.
    /// With one sibling it picks index 0, the removed node itself. With two it picks the other one.
    /// Otherwise it picks the next node, or the previous one when the last is removed: of five,
    /// removing index 2 selects 3, and removing index 4 selects 3.
    /// </summary>
    private void RemoveToolbarItem(object sender, EventArgs e)
    {
      if (!this.TryGetSelectedItem<ToolbarItem>(out var found, out _))
      {
        return;
      }

      if (found?.Parent == null)
      {
        return;
      }

      var children = found.Parent.Children.ToArray();
      var index = 0;
      IToolbarNode newSelectItem = null;
      index = 0;
      foreach (var child in children)
      {
        if (child.Id == found.Id)
        {
          var i = index;
          var newSelectedIndex = children.Length switch
          {
            1 => 0,
            2 when i == 1 => 0,
            2 => 1,
            _ => i < children.Length - 1 ? i + 1 : i - 1
          };

          newSelectItem = children[newSelectedIndex];
        }

        index++;
      }

      UIInstance.State.PerformUndoableAction(() => found.Parent.TryRemove(found));
      Model.Parent.Instance.UIState.SetSelected(newSelectItem);
      DisplayToolBar?.Invalidate(true);
      OldCodeExtensions.RefreshIcons();
    }

    /// <summary>
    /// Searches the displayed tree with FlexLayoutHandler.CalculateUpwardsConditional, using a
    /// predicate that accepts a selected interactive control whose Data is a TNode. It succeeds
    /// only when both the node and its control were recorded.
    /// </summary>
    bool TryGetSelectedItem<TNode>(out TNode node, out Flex.InteractiveFlexControl control) where TNode : IToolbarNode
    {
      node = default;
      var foundData = default(TNode);
      Flex.InteractiveFlexControl foundControl = null;

      Flex.FlexLayoutHandler.CalculateUpwardsConditional(DisplayToolBar?.Child, fc =>
      {
        if (fc is not Flex.InteractiveFlexControl ifc)
        {
          return false;
        }

        if (!ifc.IsSelected)
        {
          return false;
        }

        if (ifc.Data is TNode tNode)
        {
          foundData = tNode;
          foundControl = ifc;
          return true;
        }

        return false;
      });

      node = foundData;
      control = foundControl;
      return node != null && control != null;
    }

    /// <summary>
    /// Inserts a separator at the same position rule as a new button, inside one undoable action.
    /// </summary>
    private void AddDividerItem(object sender, EventArgs e)
    {
      var model = Model.Current;
      if (!(model is NewToolBar toolBar))
      {
        return;
      }

      UIInstance.State.PerformUndoableAction(() =>
      {
        var newItem = ToolbarItem.CreateSeparator();
        AddNewToolbarItem(toolBar, newItem);
        return true;
      });

      DisplayToolBar?.Invalidate(true);
      OldCodeExtensions.RefreshIcons();
    }

    /// <summary>
    /// Separators have no editor. The page id picks the icon page to open, and on any other page
    /// nothing happens.
    /// </summary>
    void EditSelectedToolbarItem(object sender, EventArgs e)
    {
      if (!this.TryGetSelectedItem(out ToolbarItem data, out _))
      {
        return;
      }

      if (data.Style == ButtonStyle.Separator)
      {
        return;
      }

      var name = Model.Parent.CurrentPageItem?.Id switch
      {
        "toolbar" => "all-toolbars-icon",
        "group-toolbar" => "group-toolbar-icon",
        _ => string.Empty
      };

      if (string.IsNullOrEmpty(name))
      {
        return;
      }

      Model.Parent.SetCurrent(data, name);
    }

    /// <summary>
    /// Needs a current toolbar that belongs to an RuiFile and the user's consent to edit. The new
    /// button gets a fresh Guid.
    /// </summary>
    void AddNewToolbarItem(object sender, EventArgs e)
    {
      var tb = Model.Current;
      if (!(tb is NewToolBar toolBar))
      {
        return;
      }

      if (!toolBar.TryGetParent(out RuiFile _))
      {
        return;
      }

      if (!Model.ObtainUserPermissionToEdit(this))
      {
        return;
      }

      UIInstance.State.PerformUndoableAction(() =>
      {
        var item = new ToolbarItem(Guid.NewGuid());
        AddNewToolbarItem(toolBar, item);
        return true;
      });
      DisplayToolBar?.Invalidate(true);
      OldCodeExtensions.RefreshIcons();
    }

    /// <summary>
    /// By default the new item goes to Children.Count, the end; on an empty toolbar that is 0. With
    /// a button selected it goes right after it: if the selection is at index 1, the item is
    /// inserted at 2.
    /// </summary>
    private void AddNewToolbarItem(NewToolBar parent, ToolbarItem newItem)
    {
      var count = parent.Children.Count - 1;
      if (this.TryGetSelectedItem<ToolbarItem>(out var item, out _))
      {
        for (var i = 0; i < parent.Items.Count; i++)
        {
          if (parent.Items[i].Id != item.Id)
          {
            continue;
          }

          count = i;
          break;
        }
      }

      parent.TryInsertAt(newItem, count + 1);
      DisplayToolBar?.Invalidate(true, true);
      ParentWindow?.Invalidate(true);
    }

    /// <summary>
    /// Re-subscribing here mirrors OnLoad, so repeated showings do not stack handlers.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      SetToolBar();
      Model.PropertyChanged -= CurrentChanged;
      Model.PropertyChanged += CurrentChanged;
    }

    private void CurrentChanged(object a, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != nameof(ToolBarExplorerViewModel.Current))
      {
        return;
      }

      SetToolBar();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
      base.OnDataContextChanged(e);

      SetToolBar();
    }

    /// <summary>
    /// Root changes are ignored while the page is hidden.
    /// </summary>
    private void InvalidateData(object sender, PropertyChangedEventArgs e)
    {
      if (!Model.Visible)
      {
        return;
      }

      SetToolBar();
    }

    /// <summary>
    /// Rebuilds only when the current toolbar differs from the one shown. It also returns early
    /// when the container does not exist yet, as when the constructor sets DataContext before
    /// InitializeComponent has run. Fresh settings are applied on each rebuild, and the tab stays
    /// visible even when it is the only one.
    /// </summary>
    private void SetToolBar()
    {
      if (Model.Current == DisplayToolBar?.Data)
      {
        return;
      }

      if (!(Model.Current is NewToolBar toolBar))
      {
        return;
      }

      if (DisplayToolBar == null)
      {
        return;
      }

      DisplayToolBar.SetChild(toolBar);
      DisplayToolBar.Settings = new ToolbarSettings(true);
      DisplayToolBar.Settings.Tabs.HideSingleTabWhenDocked = false;

      IconGroup.Model.Icon = toolBar.Icon;
      Application.Instance.AsyncInvoke(() =>
      {
        DisplayToolBar.Invalidate(true, true);
      });
    }
  }
}
