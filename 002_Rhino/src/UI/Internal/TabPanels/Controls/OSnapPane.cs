/*
 * Builds the Osnap status-bar pane. Clicking it turns object snaps on or off. Its context menu can
 * enable or disable snaps, open the Osnap panel, flip five snap filters held in ModelAidSettings
 * and open the modeling-aids options page. The menu commands only write settings, so
 * OnContextMenuOpening reads every setting back into the check marks each time the menu opens.
 * Enabling snaps through EnableState also opens the Osnap panel without making it active. UpdateUI
 * sets the pushed look from the Osnap setting combined with whether Alt is held during point
 * picking.
 */
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Input;
using Rhino.Resources;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Represents that panel that controls object snaps
    /// </summary>
    class OSnapPane : StatusBarPane
    {
        public OSnapPane(StatusBar statusBar)
            : base(statusBar, Localization.LocalizeString("Osnap", TabPanelUtilities.Assembly, 1877), AutoSizeFixedWidth)
        {
            ContextMenu contextMenu = new ContextMenu();

            // The radio and check items are kept in get-only properties assigned here, so the
            // opening handler can set their Checked state later.
            contextMenu.Items.Add(OnMenuItem = new RadioMenuItem
            {
                Text = Localization.LocalizeString("Enable Osnaps", this, 1922),
                Command = new Command((s, e) => EnableState(true))
            });

            contextMenu.Items.Add(OffMenuItem = new RadioMenuItem
            {
                Text = Localization.LocalizeString("Disable Osnaps", this, 1930),
                Command = new Command((s, e) => EnableState(false))
            });
            
            contextMenu.Items.Add(new SeparatorMenuItem());
            contextMenu.Items.Add(new ButtonMenuItem
            {
                Text = Localization.LocalizeString("Show Osnap panel", this,  2768),
                Command = new Command((s, e) => ShowPanel(true))
            });
            contextMenu.Items.Add(new SeparatorMenuItem());
            // Each check item's command inverts the current setting rather than reading Checked,
            // so the result does not depend on the menu's own check state.
            contextMenu.Items.Add(LockedMenuItem = new CheckMenuItem
            { 
                Text = Localization.LocalizeString("Snap to locked objects", this, 1923),
                Command = new Command((s, e) => ModelAidSettings.SnapToLocked = !ModelAidSettings.SnapToLocked)
            });
            contextMenu.Items.Add(OccludedMenuItem = new CheckMenuItem
            {
                Text = Localization.LocalizeString("Snap to occluded objects", this, 1924),
                Command = new Command((s, e) => ModelAidSettings.SnapToOccluded = !ModelAidSettings.SnapToOccluded)
            });
            contextMenu.Items.Add(FilteredMenuItem = new CheckMenuItem
            {
                Text = Localization.LocalizeString("Snap to filtered objects", this, 1925),
                Command = new Command((s, e) => ModelAidSettings.SnapToFiltered = !ModelAidSettings.SnapToFiltered)
            });
            contextMenu.Items.Add(SelectedMenuItem = new CheckMenuItem
            {
                Text = Localization.LocalizeString("Only snap to selected objects", this, 1926),
                Command = new Command((s, e) => ModelAidSettings.OnlySnapToSelected = !ModelAidSettings.OnlySnapToSelected)
            });
            contextMenu.Items.Add(ApparentMenuItem = new CheckMenuItem
            {
                Text = Localization.LocalizeString("Snap to apparent intersections", this, 1927),
                Command = new Command((s, e) => ModelAidSettings.ExtendToApparentIntersection = !ModelAidSettings.ExtendToApparentIntersection)
            });
            contextMenu.Items.Add(new SeparatorMenuItem());
            contextMenu.Items.Add(new ButtonMenuItem
            {
                Text = Localization.LocalizeString("Settings...", this, 1928),
                Command = new Command((s, e) => 
                    RunScript("!_OptionsPage _ModelingAids", Localization.LocalizeString("Osnap Settings...", this, 1929)))
            });

            ContextMenu = contextMenu;
            // The handler is attached to the menu that is now the pane's ContextMenu, so it runs
            // before each display.
            ContextMenu.Opening += OnContextMenuOpening;
        }

        public override string ResourceIdString
        {
            get { return ResourceIds.StatusBarObjectSnapSvg; }
        }

        protected override void OnLoadComplete(System.EventArgs e)
        {
            base.OnLoadComplete(e);
            // Runs once loading finishes, so the pushed state matches the settings before any
            // other refresh.
            UpdateUI();
        }

        private void OnContextMenuOpening(object sender, System.EventArgs e)
        {
            // The On and Off radio items come from a state snapshot, and the filter checks come
            // from the live settings.
            ModelAidSettingsState state = ModelAidSettings.GetCurrentState();

            OnMenuItem.Checked = state.Osnap;
            OffMenuItem.Checked = !state.Osnap;
            LockedMenuItem.Checked = ModelAidSettings.SnapToLocked;
            OccludedMenuItem.Checked = ModelAidSettings.SnapToOccluded;
            FilteredMenuItem.Checked = ModelAidSettings.SnapToFiltered;
            SelectedMenuItem.Checked = ModelAidSettings.OnlySnapToSelected;
            ApparentMenuItem.Checked = ModelAidSettings.ExtendToApparentIntersection;
        }

        RadioMenuItem OnMenuItem { get; }
        RadioMenuItem OffMenuItem { get; }
        CheckMenuItem LockedMenuItem { get; }
        CheckMenuItem OccludedMenuItem { get; }
        CheckMenuItem FilteredMenuItem { get; }
        CheckMenuItem SelectedMenuItem { get; }
        CheckMenuItem ApparentMenuItem { get; }

        private void EnableState(bool enable)
        {
            ModelAidSettings.Osnap = enable;
            if (enable)
            {
                // Enabling opens the Osnap panel with makeActive false. Disabling leaves the
                // panels alone.
                ShowPanel(false);
            }
        }
        private void ShowPanel(bool makeActive)
        {
            Panels.OpenPanel(PanelIds.ObjectSnap, makeActive);
        }

        protected override void Toggle()
        {
            ModelAidSettingsState state = ModelAidSettings.GetCurrentState();
            // The inverse is taken from a fresh state snapshot, not from Pushed.
            EnableState(!state.Osnap);

            // Asks the status bar to resync this pane type instead of setting Pushed directly.
            StatusBar.SyncStatusBarPane(StatusBarPaneType.OSnap);
        }

        public override void UpdateUI()
        {
            bool osnap = ModelAidSettings.Osnap;
            // Alt held during a point pick in this pane's document inverts the state that is
            // shown.
            bool altDown = UnsafeNativeMethods.RHC_InGetPointAndAltDown(DocumentRuntimeSerialNumber);
            // This is an exclusive-or: snaps on with Alt up shows pushed, snaps on with Alt down
            // shows released, and snaps off with Alt down shows pushed.
            Pushed = (osnap && !altDown) || (!osnap && altDown);
        }
    }
}
