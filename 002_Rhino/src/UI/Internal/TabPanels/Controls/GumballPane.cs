/*
 * Drives the status-bar pane for the Gumball. Its label and icon follow the auto-gumball alignment
 * mode read from the native app settings, and clicking the pane turns the auto gumball on or off.
 * Every label goes through GetDisplayString, which keeps a one-entry static cache keyed by mode,
 * and the icon comes from GetDisplayResourceString. Toggle flips the setting, echoes the new state
 * to the command line and then calls UpdateUI, which refreshes the text or icon, the tooltip and
 * the pushed state. In icon mode the pane width is fixed up front from the widest label that any
 * defined drag-plane value produces.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Resources;
using System;
using System.Reflection;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Represents that panel that controls the orientation of the Gumball widget
    /// </summary>
    class GumballPane : StatusBarPane
    {
        /// <summary>
        /// In icon mode the width is the widest measured label rounded up, so a measure of 97.3
        /// (Margin included) becomes 98. Otherwise the base auto-size width is used.
        /// </summary>
        public GumballPane(StatusBar statusBar)
            : base(statusBar, Localization.LocalizeString("Gumball", TabPanelUtilities.Assembly, 1879), TabPanelSettings.UseIconsInStatusBar
                ? (int)Math.Ceiling(CalculateMaxWidth())
                : AutoSizeFixedWidth)
        {
            ContextMenu = GumballContextMenu.CreateStatusBarMenu();
        }

        protected override bool LoadIfIconModeIsSet()
        {
            // When the base does not load in icon mode, the tooltip is left alone and false is
            // passed back.
            if (!base.LoadIfIconModeIsSet())
            {
                return false;
            }
            // This tooltip is the bare mode label, without the F4 hint that UpdateUI adds.
            ToolTip = GetDisplayString(UnsafeNativeMethods.CRhinoAppSettings_AutoGumballAlignment());
            return true;
        }
        public override string ResourceIdString
        {
            get { return GetDisplayResourceString(UnsafeNativeMethods.CRhinoAppSettings_AutoGumballAlignment()); }
        }

        // Cache the latest gumball mode so we can quickly update the UI on UpdateUI.
        static int _cachedDisplayStringMode = -1000;
        /// <summary>
        /// A null string forces a rebuild even when the mode matches, so the -1000 start value only
        /// has to differ from the modes that are handled.
        /// </summary>
        static string _cachedDisplayString = null;

        internal override void UseIconsChaged(bool useIcons)
        {
            base.UseIconsChaged(useIcons);

            // UpdateUI writes Text only while no image is set, so switching back to text mode
            // restores the mode label here.
            if (!useIcons)
            {
                Text = GetDisplayString(UnsafeNativeMethods.CRhinoAppSettings_AutoGumballAlignment());
            }
        }

        protected override void Toggle()
        {
            bool enableGumball = !ModelAidSettings.AutoGumballEnabled;
            ModelAidSettings.AutoGumballEnabled = enableGumball;
            if (enableGumball)
                RhinoApp.WriteLine(Localization.LocalizeString("Gumball On", 1000));
            else
                RhinoApp.WriteLine(Localization.LocalizeString("Gumball Off", 1001));

            // UpdateUI runs after the setting is written, so the label and Pushed show the new
            // value.
            UpdateUI();
        }

        public override void UpdateUI()
        {
            // Update button text
            string label = GetDisplayString(UnsafeNativeMethods.CRhinoAppSettings_AutoGumballAlignment());
            // With an icon present, the icon is reloaded instead of setting the text.
            if (Image == null)
            {
                Text = label;
            }
            else
            {
                LoadImage();
            }
            // Add label to the tooltip
            ToolTip = string.Format(Localization.LocalizeString("Press F4 to cycle through Gumball modes\n{0}", this, 2446), label);

            Pushed = ModelAidSettings.AutoGumballEnabled;
        }

        private static float CalculateMaxWidth()
        {
            Font font = ButtonStateColors.GetFont(true);
            float maxWidth = 0;

            // Tries 0, 1, 2 and so on, and stops at the first integer that GumballDragPlane does
            // not define. Each call also overwrites the shared label cache.
            for (int i = 0; Enum.IsDefined(typeof(GumballDragPlane), i); i++)
            {
                maxWidth = Math.Max(font.MeasureString(GetDisplayString(i)).Width, maxWidth);
            }

            return maxWidth + Margin;
        }

        private static string GetDisplayResourceString(int mode)
        {
            // Modes 3 and 4 share the object icon. Any unlisted mode falls back to the CPlane
            // icon, the same as mode 1.
            switch (mode)
            {
                case 1:
                    return ResourceIds.Svg_GumballAlignmentCPlaneSvg;
                case 3:
                case 4:
                    return ResourceIds.Svg_GumballAlignmentObjectSvg;
                case 0:
                    return ResourceIds.Svg_GumballAlignmentWorldSvg;
                case 2:
                    return ResourceIds.Svg_GumballAutoresetSvg;
                default:
                    return ResourceIds.Svg_GumballAlignmentCPlaneSvg;
            }
        }

        private static string GetDisplayString(int mode)
        {
            // Only the last requested mode is cached, so alternating between two modes localizes
            // the string again on every call.
            if (_cachedDisplayStringMode != mode || _cachedDisplayString == null)
            {
                _cachedDisplayStringMode = mode;

                Assembly assembly = typeof(GumballPane).Assembly;

                switch (mode)
                {
                    case 0:
                        _cachedDisplayString = Localization.LocalizeString("Gumball (World)", assembly, 1915);
                        break;
                    case 1:
                        _cachedDisplayString = Localization.LocalizeString("Gumball (CPlane)", assembly, 1913);
                        break;
                    case 2:
                        _cachedDisplayString = Localization.LocalizeString("Gumball (View)", assembly, 1916);
                        break;
                    case 3:
                        _cachedDisplayString = Localization.LocalizeString("Gumball (Object)", assembly, 1914);
                        break;
                    case 4:
                        _cachedDisplayString = Localization.LocalizeString("Gumball (Control Polygon)", assembly, 5033);
                        break;
                    // Any other mode, negatives included, gets the plain "Gumball" label.
                    default:
                        _cachedDisplayString = Localization.LocalizeString("Gumball", assembly, 1912);
                        break;
                }
            }

            return _cachedDisplayString;
        }
    }
}
