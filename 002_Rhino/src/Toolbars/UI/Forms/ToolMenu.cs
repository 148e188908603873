/*
 * A pop-up form with MenuForm's behavior that starts out hidden.
 */
using Eto.Forms;

namespace Rhino.Toolbars.UI.Forms;

internal sealed class ToolMenu : MenuForm
{
    public ToolMenu()
    {
        Visible = false;
    }
}
