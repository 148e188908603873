/*
 * Provides the base for borderless, topmost popups that are not activated when shown and that
 * close themselves when they lose focus or when Escape is pressed. MoveMenu is a variant that
 * starts hidden.
 */
using System;
using Rhino.UI.Internal.TabPanels;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanelForms
{
    internal abstract class MenuForm : Form
    {
        protected static IToolbarSettings TS => ToolbarSettings.Instance;
        protected bool HasBeenShown { get; set; }

        public MenuForm()
        {
            Resizable = false;
            WindowStyle = WindowStyle.None;
            ShowActivated = false;
            ShowInTaskbar = false;
            Topmost = true;
            AutoSize = true;
            CanFocus = true;
            Maximizable = false;
            Minimizable = false;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Close();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyData == Keys.Escape)
            {
                Close();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Focus();
            HasBeenShown = true;
        }

        /// <summary>
        /// Closes the popup when application activity changes. Once the form is not loaded, or has
        /// been shown and is now hidden, it only detaches itself from
        /// Application.Instance.IsActiveChanged.
        /// </summary>
        protected virtual void CloseOnLeaving(object? sender, EventArgs __)
        {
            if (!Loaded || (!Visible && HasBeenShown))
            {
                Application.Instance.IsActiveChanged -= CloseOnLeaving;
                return;
            }
            Close();
        }
    }

    internal sealed class MoveMenu : MenuForm
    {
        public MoveMenu()
        {
            Visible = false;
        }
    }
}
