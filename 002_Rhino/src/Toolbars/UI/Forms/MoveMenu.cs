/*
 * A pop-up form with MenuForm's behavior that starts out hidden.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Forms;

internal sealed class MoveMenu : MenuForm
{
    public MoveMenu()
    {
        Visible = false;
    }
}
