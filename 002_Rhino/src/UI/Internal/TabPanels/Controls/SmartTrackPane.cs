/*
 * Builds the SmartTrack status-bar pane. Clicking it toggles SmartTrackSettings.UseSmartTrack. Its
 * context menu offers On and Off radio items and a Settings entry that runs a script opening the
 * SmartTrack options page. The radio checks are refreshed from the setting each time the menu
 * opens, and both Toggle and UpdateUI keep Pushed equal to the setting.
 */
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Represents that panel that controls SmartTrack
    /// </summary>
    class SmartTrackPane : StatusBarPane
    {
        public SmartTrackPane(StatusBar statusBar)
            : base(statusBar, Localization.LocalizeString("SmartTrack", TabPanelUtilities.Assembly, 1878), AutoSizeFixedWidth)
        {
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Items.Add(OnMenuItem = new RadioMenuItem
            {
                Text = Localization.LocalizeString("SmartTrack On", this, 1917),
                Command = new Command((s,e) => SmartTrackSettings.UseSmartTrack = true)
            });
            contextMenu.Items.Add(OffMenuItem = new RadioMenuItem
            {
                Text = Localization.LocalizeString("SmartTrack Off", this, 1918),
                Command = new Command((s, e) => SmartTrackSettings.UseSmartTrack = false)
            });
            contextMenu.Items.Add(new SeparatorMenuItem());
            // The Settings entry passes the base RunScript a macro for the SmartTrack options page
            // together with a localized caption.
            contextMenu.Items.Add(new ButtonMenuItem
            {
                Text = Localization.LocalizeString("Settings ...", this, 1919),
                Command = new Command((s, e) => 
                    RunScript("! _OptionsPage _SmartTrack", Localization.LocalizeString("SmartTrack Settings...", this, 1920)))
            });

            ContextMenu = contextMenu;
            ContextMenu.Opening += OnContextMenuOpening;
        }

        public override string ResourceIdString
        {
            get { return ResourceIds.StatusBarSmartTrackSvg; }
        }

        private void OnContextMenuOpening(object sender, System.EventArgs e)
        {
            // The radio commands only write the setting, so the checks are read back on every
            // opening.
            OnMenuItem.Checked = SmartTrackSettings.UseSmartTrack;
            OffMenuItem.Checked = !SmartTrackSettings.UseSmartTrack;
        }

        RadioMenuItem OnMenuItem { get; }
        RadioMenuItem OffMenuItem { get; }

        protected override void Toggle()
        {
            bool on = !SmartTrackSettings.UseSmartTrack;
            SmartTrackSettings.UseSmartTrack = on;
            // Pushed follows the new value directly, matching what UpdateUI would set.
            Pushed = on;
        }

        public override void UpdateUI()
        {
            // Reads the live setting, so a change made from the menu or elsewhere appears on the
            // next refresh.
            Pushed = SmartTrackSettings.UseSmartTrack;
        }
    }
}
