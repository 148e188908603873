/*
 * Single-row strip of square buttons, sized from the toolbar button setting scaled by 22/16 (for
 * example 32 gives 44). While loaded, it follows theme changes by resetting the item size and
 * laying out again. It also lays out once more after the next Shown.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Controls
{
    public class TopRowButtonLayout : ControlGridLayout
    {
        private bool m_needs_layout_on_visible;

        public TopRowButtonLayout()
        {
            ItemSize = new Size(ItemSizeFromSettings, ItemSizeFromSettings);
            // Wrapping stays off until OnSizeChanged sees a positive width.
            Wrap = false;
            Load += (s, e) =>
            {
                ThemeSettings.ThemeChanged += OnThemeChanged;
                // Picks up a setting change that happened while the control was unloaded.
                if (ItemSize.Width != ItemSizeFromSettings)
                    OnThemeChanged(this, System.EventArgs.Empty);
            };
            UnLoad += (s, e) => ThemeSettings.ThemeChanged -= OnThemeChanged;
            Shown += (s, e) =>
            {
                if (!m_needs_layout_on_visible)
                    return;
                // The relayout is posted, and the flag is checked again inside, so several Shown
                // events lead to a single relayout.
                Application.Instance.AsyncInvoke(() =>
                {
                    if (!m_needs_layout_on_visible)
                        return;
                    m_needs_layout_on_visible = false;
                    InvalidateAndRelayout();
                });
            };
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            // Set before the base handler, so the layout it starts already uses the new Wrap
            // value.
            Wrap = Size.Width > 0;
            base.OnSizeChanged(e);
        }

        internal static int ItemSizeFromSettings
        {
            get
            {
                return ToolbarSettings.Instance.Buttons.PanelButtonSize * 22 / 16;
            }
        }

        void OnThemeChanged(object sender, System.EventArgs e)
        {
            ItemSize = new Size(ItemSizeFromSettings,ItemSizeFromSettings);
            m_needs_layout_on_visible = true;
            InvalidateAndRelayout();
        }
    }
}
