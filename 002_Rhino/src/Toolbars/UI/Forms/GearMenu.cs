/*
 * The gear context menu of a toolbar UI instance. Layout comes first: Horizontal and Vertical are
 * radio items in one group, and show panels, show toolbars, new button, new separator and help are
 * built from commands that Instance.Commands returns. The other items carry only text and have no
 * handler attached here. Bindings run after layout and only set an empty GearMenuViewModel as
 * DataContext.
 */
using Rhino.Toolbars.IO.Structures;

using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Forms;

internal sealed class GearMenu : ContextMenu
{
    private new GearMenuViewModel Model => DataContext as GearMenuViewModel;

    private ToolbarUIInstance Instance { get; }

    public GearMenu(ToolbarUIInstance instance)
    {
        // Must be set before InitLayout, because the menu items are built from Instance.Commands.
        Instance = instance;

        InitLayout();
        InitBindings();
    }

    private void InitBindings()
    {
        DataContext = new GearMenuViewModel();
    }

    private void InitLayout()
    {
        // Clearing first makes each build replace the items rather than add to them.
        Items.Clear();

        // gr acts as the group controller. Passing it to both radio items makes Horizontal and
        // Vertical mutually exclusive.
        RadioMenuItem gr = new();

        Items.AddRange([
            new RadioMenuItem(gr)
            {
                Text = "Horizontal"
            },
            new RadioMenuItem(gr)
            {
                Text = "Vertical"
            },

            new SeparatorMenuItem { },

            new ButtonMenuItem(Instance.Commands.ShowPanels(new Point(12345, 6789), Parent as Control)),
            new ButtonMenuItem(Instance.Commands.ShowToolbars(new Point(12345, 6789), Parent as Control)),
            
            new SeparatorMenuItem { },
            
            new ButtonMenuItem() { Text = "New Toolbar" },
            new ButtonMenuItem(Instance.Commands.NewButton()),
            new ButtonMenuItem(Instance.Commands.NewSeparator()),
            new ButtonMenuItem() { Text = "Edit Button" },
            
            new SeparatorMenuItem { },
            
            new ButtonMenuItem() { Text = "Properties" },

            new SeparatorMenuItem { },
            new CheckMenuItem() { Text = "Lock Docked Containers" },
            
            new ButtonMenuItem(Instance.Commands.Help()),
            
            new SeparatorMenuItem { },
            new CheckMenuItem() { Text = "Export Container" },
            
            new SeparatorMenuItem { },
            new CheckMenuItem() { Text = "Close" },
            ]);
    }
}

internal class GearMenuViewModel : SimpleViewModel
{
    public GearMenuViewModel()
    {

    }
}
