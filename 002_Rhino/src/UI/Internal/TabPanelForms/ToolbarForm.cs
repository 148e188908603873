/*
 * Provides a resizable, focusable window base that is activated when shown, keeps the UIInstance
 * it was created for, takes focus once shown and closes on Escape. ToolMenu is a MenuForm variant
 * that starts hidden.
 */
using System;
using Rhino.UI.Internal.TabPanels;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanelForms
{
    internal abstract class ToolbarForm : Form
    {
        protected UIInstance Instance { get; }

        protected static IToolbarSettings TS => ToolbarSettings.Instance;


        public ToolbarForm(UIInstance instance)
        {
            Resizable = true;
            ShowActivated = true;
            ShowInTaskbar = false;
            AutoSize = true;
            CanFocus = true;
            Maximizable = false;
            Minimizable = false;
            Instance = instance;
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
        }
    }

    internal sealed class ToolMenu : MenuForm
    {

        public ToolMenu()
        {
            Visible = false;
        }
    }
}
