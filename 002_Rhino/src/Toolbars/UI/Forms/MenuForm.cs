/*
 * The base for borderless pop-up forms: they cannot be resized, stay on top, are not activated
 * when shown, stay out of the taskbar and size to their content. They close when they lose focus
 * or when an Escape key reaches the form.
 */
using Eto.Forms;

namespace Rhino.Toolbars.UI.Forms;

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

        if (e.KeyData is Keys.Escape)
            Close();
    }
}
