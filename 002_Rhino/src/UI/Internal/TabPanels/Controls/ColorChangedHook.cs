using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Hooks <see cref="ThemeSettings.ThemeChanged"/>, update background color, and raise <see cref="ColorChanged"/>
    /// whenever Rhino's UI appearance settings change (ie light vs. dark mode): use this rather than writing out the
    /// same subscribe + update + invalidate dance, see <see cref="BasePixelLayout"/> and <see cref="BaseDrawable"/>.
    /// </summary>
    class ColorChangedHook
    {
        /// <summary>
        /// Hooks on load complete and unhooks on unload, so theme events reach only loaded
        /// controls.
        /// </summary>
        public ColorChangedHook(Control control)
        {
            Control = control;
            BaseControl = control as IBaseControl;

            Control.LoadComplete += (s, e) => SetColorChangedHook(true);
            Control.UnLoad += (s, e) => SetColorChangedHook(false);
        }

        public Control Control { get; }
        public IBaseControl BaseControl { get; }

        public void SetColorChangedHook(bool set)
        {
            // Always detaches first, so repeated calls never subscribe twice.
            ThemeSettings.ThemeChanged -= OnColorThemeChanged;

            if (set)
            {
                ThemeSettings.ThemeChanged += OnColorThemeChanged;
                // Runs once immediately so colors match the theme current at load time.
                OnColorThemeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised whenever the color theme changes and <see cref="Control"/> hasn't been disposed.
        /// </summary>
        public event EventHandler ColorChanged;

        /// <summary>
        /// Subclasses that change colors should handle this and call base.OnColorThemeChanged to get the built-in
        /// updating behavior + base handling of the ColorChanged event. Otherwise, handle this event instead.
        /// </summary>
        protected virtual void OnColorThemeChanged(object sender, EventArgs e)
        {
            // A disposed control gets no color update, event or redraw.
            if (!Control.IsDisposed)
            {
                BaseControl?.UpdateBackgroundColor();

                ColorChanged?.Invoke(this, e);

                // Redraw only matters for a loaded, visible control.
                if (Control.Loaded && Control.Visible)
                    Control.Invalidate();
            }
        }
    }
}
