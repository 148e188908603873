using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Drawable counterpart to <see cref="BasePixelLayout"/>: same use-'frame' vs. 'content' background color
    /// defaulting + <see cref="ColorChangedHook"/> behavior, plus <see cref="OnColorsChanged"/> for custom redraw
    /// logic.
    /// </summary>
    class BaseDrawable : Eto.Forms.Drawable, IBaseControl
    {
        /// <summary>
        /// Changing this at runtime recolors the background immediately.
        /// </summary>
        bool _useFrameColor;

        public BaseDrawable(bool useFrameColor)
        {
            UseFrameColor = useFrameColor;
            UpdateBackgroundColor();

            ColorChanged = new ColorChangedHook(this);
            // Forwarded so subclasses can override OnColorsChanged instead of subscribing.
            ColorChanged.ColorChanged += (s, e) => OnColorsChanged();
        }

        ColorChangedHook ColorChanged { get; }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Detaches from the static theme event on dispose.
            ColorChanged.SetColorChangedHook(false);
        }

        public bool UseFrameColor
        {
            get { return _useFrameColor; }
            set
            {
                if (value != _useFrameColor)
                {
                    _useFrameColor = value;
                    UpdateBackgroundColor();
                }
            }
        }

        public void UpdateBackgroundColor()
        {
            var useColor = UseFrameColor ? TabPanelColors.FrameBackgroundColor : TabPanelColors.BackgroundColor;
            // Assigning only on change avoids needless background updates.
            if (BackgroundColor != useColor)
                BackgroundColor = useColor;
        }

        /// <summary>
        /// Called on loaded drawables when Rhino's UI appearance settings change. Use this to redraw control(s) being
        /// paint drawn, if needed.
        /// </summary>
        protected virtual void OnColorsChanged() {}
    }
}
