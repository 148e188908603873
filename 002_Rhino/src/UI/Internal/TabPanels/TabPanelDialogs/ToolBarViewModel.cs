/*
 * Backs the item list of one toolbar. Current is the selected toolbar, Filter matches items by
 * lower-cased name or id, and ControlConstructor wraps each item's icon control in a
 * FlexiContainer whose DataContext is the item's node model.
 */
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs;

internal sealed class ToolBarViewModel(UIInstance instance) : SimpleViewModel
{
    private UIInstance Instance { get; } = instance;
    public NewToolBar Current { get; set; }

    public Func<object, Control> ControlConstructor => CreateMacro;

    public Func<object, string, bool> Filter => FilterMacros;

    /// <summary>
    /// Data that is not a ToolbarItem never matches; searchText must already be lower case.
    /// </summary>
    public bool FilterMacros(object data, string searchText)
    {
        if (data is not ToolbarItem tbi)
        {
            return false;
        }

        var name = tbi.Name.GetText().ToLowerInvariant();
        var id = tbi.Id.ToString().ToLowerInvariant();
        if (name.Contains(searchText))
        {
            return true;
        }

        if (id.Contains(searchText))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null for anything that is not a ToolbarItem; each call builds a new container and a
    /// new node model.
    /// </summary>
    public Control CreateMacro(object data)
    {
        if(data is not ToolbarItem tbi)
        {
            return default;
        }

        var container = new FlexiContainer(Instance)
        {
            DataContext = DataNodeViewModel.NodeToModel(tbi),
            Child = new ToolbarIconControl(tbi)
        };
        return container;
    }
}
