/*
 * Builds the Planar status-bar pane. It shows and switches ModelAidSettings.Planar, either by
 * clicking the pane or through an On/Off radio context menu.
 */
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Represents that panel that controls planar mode
    /// </summary>
    class PlanarPane : StatusBarPane
    {
        public PlanarPane(StatusBar statusBar)
            : base(statusBar, Localization.LocalizeString("Planar", TabPanelUtilities.Assembly, 1876), AutoSizeFixedWidth)
        {
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Items.Add(OnMenuItem = new RadioMenuItem
            {
                Text = Localization.LocalizeString("Planar Mode On", this, 1931),
                Command = new Command((s,e) => ModelAidSettings.Planar = true)
            });
            contextMenu.Items.Add(OffMenuItem = new RadioMenuItem
            {
                Text = Localization.LocalizeString("Planar Mode Off", this, 1932),
                Command = new Command((s, e) => ModelAidSettings.Planar = false)
            });

            ContextMenu = contextMenu;
            // The menu commands only write the setting, so the handler hooked here reads it back
            // into the radio checks each time the menu opens.
            ContextMenu.Opening += OnContextMenuOpening;
        }
        public override string ResourceIdString
        {
            get { return ResourceIds.StatusBarPlanarSvg; }
        }

        private void OnContextMenuOpening(object sender, System.EventArgs e)
        {
            // The On and Off items are always set as opposites, so exactly one shows checked.
            OnMenuItem.Checked = ModelAidSettings.Planar;
            OffMenuItem.Checked = !ModelAidSettings.Planar;
        }

        RadioMenuItem OnMenuItem { get; }
        RadioMenuItem OffMenuItem { get; }

        protected override void Toggle()
        {
            bool state = !ModelAidSettings.Planar;
            ModelAidSettings.Planar = state;
            // Pushed is set straight from the new value instead of calling UpdateUI, with the same
            // result.
            Pushed = state;
        }

        public override void UpdateUI()
        {
            // Mirrors the setting, so changes made elsewhere show up on refresh.
            Pushed = ModelAidSettings.Planar;
        }
    }
}
