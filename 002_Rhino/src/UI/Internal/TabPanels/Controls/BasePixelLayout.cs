/*
 * Pixel layout base whose background follows either the tab-panel frame color or the content
 * color, fixed at construction. Its ColorChangedHook reapplies that color on theme changes while
 * loaded.
 */
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    class BasePixelLayout : Eto.Forms.PixelLayout, IBaseControl
    {
        public BasePixelLayout(bool useFrameColor)
        {
            UseFrameColor = useFrameColor;
            UpdateBackgroundColor();

            ColorChanged = new ColorChangedHook(this);
        }

        ColorChangedHook ColorChanged { get; }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The theme subscription is detached on dispose as well as on unload.
            ColorChanged.SetColorChangedHook(false);
        }

        public bool UseFrameColor { get; }

        public void UpdateBackgroundColor()
        {
            var useColor = UseFrameColor ? TabPanelColors.FrameBackgroundColor : TabPanelColors.BackgroundColor;
            if (BackgroundColor != useColor)
                BackgroundColor = useColor;
        }
    }
}
