/*
 * Base for borderless, always-on-top pop-up forms that take focus when shown and close on focus
 * loss or Escape. The two sealed variants start hidden for their owners to show.
 */
using System;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.TabPanelForms;

internal abstract class MenuForm : Form
{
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

    /// <summary>
    /// Derived forms such as cascade panels override this to limit when the close happens.
    /// </summary>
    protected override void OnLostFocus(EventArgs e)
    {
        base.OnLostFocus(e);
        Close();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        //Escape case
        if (e.KeyData == Keys.Escape) Close();
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        Focus();
    }
}

internal sealed class MoveMenu : MenuForm
{
    public MoveMenu()
    {
        //Let toolbars set this to visible
        Visible = false;
    }
}

internal sealed class ToolMenu : MenuForm
{
    public ToolMenu()
    {
        //Let toolbars set this to visible
        Visible = false;
    }
}
