/*
 * Hosts floating toolbars and panels from a workspace in a utility window whose size and position
 * come from the container data's placement. The data is reached through the form's DataContext
 * view model, so it is null until Create sets that. Moving the window merges it into the first
 * other floating container whose stored placement it overlaps. Closing the window removes its data
 * from the current workspace.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.TabPanelForms;

//Defines the form which contains one or more floating bars
internal class FloatingContainer : Form
{
    private UIInstance Instance { get; }
    
    /// <summary>
    /// Null whenever DataContext is not a floating view model; both methods that use it check for
    /// this.
    /// </summary>
    private UnOrientatedContainerData? Data => Model?.Container;
    private FloatingDataViewModel? Model => DataContext as FloatingDataViewModel;
    
    private ToolbarSettings TS => ToolbarSettings.Instance;

    /// <summary>
    /// Generate a floating container from its container data
    /// </summary>
    public static FloatingContainer Create(UIInstance instance, UnOrientatedContainerData data)
    {
        var container = new FlexiContainer(instance)
        {
            ID = "floating",
            Child = new FloatingTabbedContainer()
        };

        // A container without a selection opens on its first child, or stays on Guid.Empty if it
        // has no children.
        if (data.Selected == Guid.Empty)
        {
            data.Selected = data.Children.FirstOrDefault()?.Id ?? Guid.Empty;
        }
        var result =  new FloatingContainer(container, data)
        {
            DataContext = DataNodeViewModel.NodeToModel(data)
        };
        
        return result;
    }

    public FlexiContainer? Child => Children.OfType<FlexiContainer>().FirstOrDefault();

    private FloatingContainer(FlexiContainer container, UnOrientatedContainerData data)
    {
        Maximizable = false;
        Minimizable = false;
        ShowActivated = false;
        ShowInTaskbar = false;
        Topmost = false;
        AutoSize = true;
        CanFocus = true;
        Resizable = true;
        ID = "floating";

        Size = new Size(-1, -1);
        Title = data.Name.GetText() ?? "Container";
        var panel = new Panel
        {
            Content = container,
            MinimumSize = new Size(TS.Buttons.TotalButtonSize, TS.Buttons.TotalButtonSize + TS.Tabs.TabHeight),
            ClientSize = new Size(-1, -1),
            Width = data.Placement.Width,
            Height = data.Placement.Height,
        };
        Instance = container.Instance;
        Content = panel;

        Location = data.Placement.Location;
        WindowStyle = WindowStyle.Utility;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        if (IsDisposed) return;

        base.OnClosing(e);
        if (Data is not null)
        {
            //Remove the container from the workspace
            Instance.State.Cache?.CurrentWorkspace?.TryRemove(Data);
        }
    }

    protected override void OnLocationChanged(EventArgs e)
    {
        if (IsDisposed) return;
        
        base.OnLocationChanged(e);
        // Runs on every location change, so a merge happens as soon as the window overlaps another
        // floating container.
        CombineOverlappingFloatingContainers();
    }

    /// <summary>
    /// If this floating container overlaps another floating container, move the bars over to that container and close
    /// </summary>
    private bool CombineOverlappingFloatingContainers()
    {
        if (Instance.State.Cache.CurrentWorkspace is null) return false;
        if (Data is null) return false;
        var allFloating = Instance.State.Cache.CurrentWorkspace.Floating.Values;
        foreach (var floatingData in allFloating)
        {
            // Containers without a stored placement cannot be hit-tested, so they are skipped.
            if (floatingData.Placement.IsEmpty) continue;
            
            //Ignore floating containers that this floating container does not overlap
            if (floatingData.Id == Data.Id) continue;
            if (!floatingData.Placement.Intersects(this.Bounds))
            {
                continue;
            }
            
            //Move anything inside this floating container into the next floating container
            foreach (var node in Data.ToolbarsAndPanels)
            {
                // Copies are added because this container's own data is removed from the workspace
                // just below.
                floatingData.TryAdd(node.ReturnCopy(true));
            }

            // The target switches to its first child after the merge, whatever it had selected
            // before.
            floatingData.Selected = (floatingData.Children.FirstOrDefault()?.Id ?? Guid.Empty);
            var container = Instance.Floating.FirstOrDefault(fc => fc.Data?.Id == floatingData.Id);

            Instance.State?.Cache.CurrentWorkspace?.TryRemove(Data);
            
            // The target form is refreshed through its data context so it shows the added bars.
            // Only the first overlapping container receives them, since the method returns here.
            container?.RaiseDataContextChanged();
            Application.Instance.Invoke(Close);
            return true;
        }

        return false;
    }
}
