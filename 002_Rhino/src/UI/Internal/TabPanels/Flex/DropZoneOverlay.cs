/*
 * A borderless-style, always-on-top, non-activating window at 60% opacity that hosts a
 * DropZoneDrawable. ShowOnTop builds the drawable's zones, then lays the window over the given
 * parent and shows it. Escape or Close hides it and resets the cursor.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    internal class DropZoneOverlay : Form
    {
        private DropZoneDrawable Overlay => Content as DropZoneDrawable;

        /// <summary>
        /// A null parent leaves the overlay hidden and its zones unbuilt. InitData runs before the
        /// window is moved and resized.
        /// </summary>
        public void ShowOnTop(Window parent)
        {
            if (parent == null) return;
            Overlay.InitData();
            Location = parent.Location;
            Size = parent.Size;
            Show();
        }

        public DropZoneOverlay(UIInstance instance)
        {
            Maximizable = false;
            Minimizable = false;
            Closeable = false;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;

            Opacity = 0.60;
            Content = new DropZoneDrawable(instance);

            BackgroundColor = Colors.Transparent;
            Cursor = Cursors.Pointer;
        }

        /// <summary>
        /// Forces a full repaint once the window is visible so the freshly built zones are drawn.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Invalidate(true);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Escape closes the overlay; the key is marked handled so it goes no further.
            if (e.KeyData == Keys.Escape)
            {
                e.Handled = true;
                Close();
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        /// <summary>
        /// The pointer cursor set in the constructor is put back to the default after closing.
        /// </summary>
        public override void Close()
        {
            base.Close();
            Cursor = Cursors.Default;
        }
    }
}
