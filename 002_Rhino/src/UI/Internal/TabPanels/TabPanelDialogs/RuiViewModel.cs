/*
 * Backs the toolbar list of one RUI file. Current is the selected file, Filter matches toolbars by
 * lower-cased name or id, and ControlConstructor wraps each toolbar's tab contents in a
 * FlexiContainer bound to the UI instance.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs;

internal sealed class RuiViewModel(UIInstance instance) : SimpleViewModel
{
    private UIInstance Instance { get; } = instance;

    public RuiFile Current { get; set; }

    public Func<object, Control> ControlConstructor => CreateToolBar;

    public Func<object, string, bool> Filter => FilterToolbars;

    /// <summary>
    /// Data that is not a NewToolBar never matches; searchText must already be lower case.
    /// </summary>
    public bool FilterToolbars(object data, string searchText)
    {
        if (data is not NewToolBar toolbar)
        {
            return false;
        }

        var name = toolbar.Name.GetText().ToLowerInvariant();
        var id = toolbar.Id.ToString().ToLowerInvariant();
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
    /// Returns null for anything that is not a NewToolBar; each call builds a new container.
    /// </summary>
    public FlexiContainer CreateToolBar(object data)
    {
        if (data is not NewToolBar toolbar)
        {
            return default;
        }

        var flexiContainer = new FlexiContainer(Instance) { Child = new ToolbarTabContents(toolbar) };
        return flexiContainer;
    }
}
