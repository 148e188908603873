/*
 * Stores which SVG editor features are enabled, as the integer value of SvgEditorFeatures flags in
 * the application settings, and opens the editor. Regular reduces the stored flags to one of two
 * sets: the Stable flag alone, or the Experimental bundle with zoom, layers and text editing.
 * Debug can expose the raw stored flags instead. Opening the editor also removes the older
 * settings key.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal static class SvgSwitcher
    {
        internal const string SvgToggleKey = "Options.TabPanels.SvgEditor.Preferred";
        internal const string OldSvgToggleKey = "TestSvgEdit";

        private static PersistentSettings Settings => PersistentSettings.RhinoAppSettings;

        /// <summary>
        /// A missing key reads as 0, which is cast to the enum as an empty flag set.
        /// </summary>
        private static SvgEditorFeatures InternalEditorStatus => (SvgEditorFeatures)Settings.GetInteger(SvgToggleKey, 0);

        private static SvgEditorFeatures Stable
        {
            get { return SvgEditorFeatures.Stable; }
        }

        private static SvgEditorFeatures Experimental
        {
            get
            {
                return SvgEditorFeatures.Experimental |
                       SvgEditorFeatures.Zoom |
                       SvgEditorFeatures.Layers |
                       SvgEditorFeatures.TextEdit;
            }
        }

        internal static SvgEditorFeatures Regular
        {
            get
            {
                // Only the Experimental bit is checked, and other stored bits are dropped; for
                // example, a stored value with Zoom alone yields Stable.
                if (InternalEditorStatus.HasFlag(SvgEditorFeatures.Experimental))
                {
                    return Experimental;
                }
                else
                {
                    return Stable;
                }
            }
        }

        internal static SvgEditorFeatures Debug
        {
            // Only users for whom IsLoggedInAsTelteRaUser is true see the raw stored flags;
            // everyone else gets the normalized Regular set.
            get { return RhinoApp.IsLoggedInAsTelteRaUser ? InternalEditorStatus : Regular; }
        }

        internal static void SetSvgEditor(SvgEditorFeatures status)
        {
            // The flags are stored exactly as given; reading them back through Regular normalizes
            // them.
            Settings.SetInteger(SvgToggleKey, (int)status);
        }

        internal static bool OpenSvgEditor(Eto.Forms.Control owner, ISvgData svgData, out string svgOut, SvgViewOptions options)
        {
            // The older key is deleted each time the editor opens, before the view is shown.
            Settings.DeleteItem(OldSvgToggleKey);
            return SvgView.Show(owner, svgData, out svgOut, options);
        }
    }
}
