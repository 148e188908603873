/*
 * Hosts a floating dock site in its own utility window: Create wraps a FlexiContainer built from
 * the site, and the window is sized and placed from the site's stored placement. Closing the
 * window removes the site from the current workspace. Moving it over another floating site merges
 * its contents into that site and closes this window. The site is read from a
 * FloatingDataViewModel in DataContext, so both behaviours do nothing when no such model is set.
 */
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanelForms
{
    internal class FloatingContainer : Form
    {
        private UIInstance Instance { get; }

        private FloatingDockSite? Data => Model?.Container;

        private FloatingDataViewModel? Model => DataContext as FloatingDataViewModel;

        private IToolbarSettings TS => ToolbarSettings.Instance;

        private FloatingContainer(FlexiContainer container, FloatingDockSite data)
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
            // Size and ClientSize of -1 leave sizing to Eto. The panel takes the stored placement
            // width and height and is kept at least one button wide and one button plus a tab
            // strip tall.
            Size = new Size(-1,-1);
            Title = data.Name.GetText() ?? Localization.LocalizeString("Container", 4873);
            var panel = new Panel
            {
                Content = container, 
                MinimumSize = new Size(TS.Buttons.TotalButtonSize,TS.Buttons.TotalButtonSize + TS.Tabs.TabHeight), ClientSize = new Size(-1,-1),
                Width = data.Placement.Width, Height = data.Placement.Height
            };
            Instance = container.Instance;
            Content = panel;
            
            Location = data.Placement.Location;

            WindowStyle = WindowStyle.Utility;
        }

        public static FloatingContainer Create(UIInstance instance, FloatingDockSite data)
        {
            // The inner container receives the site as its child before the window is built around
            // it.
            var containerForm = new FlexiContainer(instance) { ID = "floating"};
            containerForm.SetChild(data);
            return new FloatingContainer(containerForm, data);
        }

        public FlexiContainer? Child => Children.OfType<FlexiContainer>().FirstOrDefault();

        protected override void OnClosing(CancelEventArgs e)
        {
            if (IsDisposed)
                return;
            base.OnClosing(e);
            if (Data != null)
            {
                // Any close, including the one after a merge, asks the current workspace to drop
                // this site.
                Instance?.CurrentWorkspace?.TryRemove(Data);
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            if (IsDisposed)
                return;
            base.OnLocationChanged(e);
            CombineOverlappingFloatingContainers();
        }

        private bool CombineOverlappingFloatingContainers()
        {
            if (Instance.CurrentWorkspace == null)
                return false;
            if (Data is null)
                return false;

            // Only the first other floating site whose placement is non-empty and intersects this
            // window's bounds is merged; this site itself is skipped by Id.
            foreach (var floatingData in Instance.CurrentWorkspace.Floating.Values)
            {
                if (floatingData.Placement.IsEmpty || floatingData.Id == Data.Id)
                    continue;
                if (!floatingData.Placement.Intersects(Bounds))
                    continue;

                if (Data.Child is not Some<ContainerData> child)
                    continue;

                // Copies of this site's items are added to the target. This site's container then
                // selects the target's first item, or Guid.Empty if the target has none.
                foreach (var toolbar in child.Value.Children)
                    floatingData.TryAdd(toolbar.ReturnCopy(true, true));
                
                child.Value.SelectedId = floatingData.Children.FirstOrDefault()?.Id ?? Guid.Empty;
                
                // The target's window is notified so it rebuilds from its changed data. This site
                // is removed from the workspace, and the window is closed through
                // Application.Instance.Invoke rather than inside the location-change handler
                // itself.
                var floatingContainer = Instance.Floating.FirstOrDefault(fc => fc.Data?.Id == floatingData.Id);
                Instance.CurrentWorkspace?.TryRemove(Data);
                floatingContainer?.RaiseDataContextChanged();
                Application.Instance.Invoke(() => Close());
                return true;
            }

            return false;
        }
    }
}
