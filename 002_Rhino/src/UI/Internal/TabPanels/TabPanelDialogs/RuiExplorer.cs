/*
 * Dialog that browses RUI files, then one file's toolbars, then a toolbar's items, then an item's
 * icon. A single RuiExplorerViewModel decides which of four markup-loaded containers is current.
 * Each Create overload climbs from the given object to its parent and builds the dialog for that
 * parent first, then narrows the view one level; when a parent is missing it falls back to the
 * overview. Text typed in the search box is pushed, lower-cased, into every CollectionLayout
 * directly inside the current container.
 */
using Eto.Drawing;
using Eto.Forms;
using ExtendedXeto;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.TabPanelDialogs.Controls;
using System;
using System.Linq;
using XEto;
using SearchBox = Eto.Forms.SearchBox;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs;

/// <summary>
/// Prototype for final design
/// </summary>
internal sealed class RuiExplorer : ToolbarDialog, IXEtoControl
{
    public void OnEdit() => XEtoExtensions.Edit(this);

    /// <summary>
    /// one model for the entire tree is needed
    /// </summary>
    private RuiExplorerViewModel? Model => DataContext as RuiExplorerViewModel;

    /// <summary>
    /// DataContext is assigned before the markup loads, so the loaded controls inherit the view
    /// model.
    /// </summary>
    private RuiExplorer(UIInstance instance)
    {
        Title = "Rui Explorer";
        Resizable = true;
        AutoSize = true;
        Minimizable = false;
        MinimumSize = new Size(800, 500);

        DataContext = new RuiExplorerViewModel(instance);
        try
        {
            this.AddHotReload();
            this.LoadXeto();
        }
        catch(Exception ex)
        {
            this.HandleXetoError(ex);
        }
    }

    public static RuiExplorer Create(UIInstance instance)
    {
        var dialog = new RuiExplorer(instance);
        dialog.Model.Current = RuiExplorerViewModel.CurrentContainer.Overview;
        return dialog;
    }

    /// <summary>
    /// Opens at the RUI level with the file selected in the RUI sub-model.
    /// </summary>
    public static RuiExplorer Create(UIInstance instance, RuiFile ruiFile)
    {
        var dialog = new RuiExplorer(instance);
        dialog.Model.Current = RuiExplorerViewModel.CurrentContainer.Rui;
        dialog.Model.RuiModel.Current = ruiFile;
        return dialog;
    }

    /// <summary>
    /// For a toolbar whose parent is a RuiFile, this first builds the RUI dialog for that file,
    /// then moves to the ToolBar level and selects the toolbar, so the sub-model for each level
    /// above stays filled. A toolbar without a RuiFile parent gives the plain overview.
    /// </summary>
    public static RuiExplorer Create(UIInstance instance, NewToolBar toolbar)
    {        
        if (toolbar.TryGetParent<RuiFile>(out var rui))
        {            
            var dialog = Create(instance, rui);
            dialog.Model.Current = RuiExplorerViewModel.CurrentContainer.ToolBar;
            dialog.Model.ToolBarModel.Current = toolbar;
            return dialog;
        }

        return Create(instance);
    }

    /// <summary>
    /// Same pattern one level down, ending at the Icon level. If the toolbar has no parent file,
    /// the nested call returns an overview dialog and this method still switches it to Icon.
    /// </summary>
    public static RuiExplorer Create(UIInstance instance, ToolbarItem item)
    {
        if (item.TryGetParent<NewToolBar>(out var toolbar))
        {
            var dialog = Create(instance, toolbar);
            dialog.Model.Current = RuiExplorerViewModel.CurrentContainer.Icon;
            dialog.Model.IconModel.Current = item;
            return dialog;
        }

        return Create(instance);
    }

    /// <summary>
    /// Icons resolve only through their parent item; no icon-level selection is made.
    /// </summary>
    public static RuiExplorer Create(UIInstance instance, ToolbarIcon icon)
    {
        if(icon.TryGetParent<ToolbarItem>(out var item))
        {
            return Create(instance, item);
        }

        return Create(instance);
    }

    private OverviewContainer OverviewContainer { get; set; }
    private RuiContainer RuiContainer { get; set; }
    private ToolBarContainer ToolbarContainer { get; set; }
    private IconContainer IconContainer { get; set; }

    /// <summary>
    /// Maps the current level to its container; a value outside the four levels gives null.
    /// </summary>
    public Panel? CurrentView => Model.Current switch
    {
        RuiExplorerViewModel.CurrentContainer.Overview => OverviewContainer,
        RuiExplorerViewModel.CurrentContainer.Rui => RuiContainer,
        RuiExplorerViewModel.CurrentContainer.ToolBar => ToolbarContainer,
        RuiExplorerViewModel.CurrentContainer.Icon => IconContainer,
        _ => default
    };

    public void CloseOnly(object _, System.EventArgs __)
    {
        Close();
    }

    public void CloseAndRevert(object _, System.EventArgs __)
    {
        Close();
    }

    /// <summary>
    /// Looked up by name on each access, so the markup must contain a SearchBox with this id.
    /// </summary>
    private SearchBox Search => FindChild<SearchBox>("navigation-search");

    /// <summary>
    /// Wires the search box on load, once the controls from the markup exist.
    /// </summary>
    protected override void OnLoad(System.EventArgs e)
    {
        Search.TextChanged += SearchTextChanged;
    }

    private void SearchTextChanged(object? s, System.EventArgs e)
    {
        // Only the direct children of the current container are searched. A null view gives an
        // empty sequence, and nothing is updated.
        var collection = CurrentView?.Children.OfType<CollectionLayout>() ?? [];
        foreach (CollectionLayout view in collection)
        {
            // Lower-cased because the filters compare it against lower-cased names, paths and ids.
            view.SearchString = Search.Text.ToLowerInvariant();
        }
    }
}
