/*
 * Abstract base for toolbar dialogs, whose result is a CommandReturnResult.
 */
using Eto.Forms;

namespace Rhino.Toolbars.UI.Forms;

internal abstract class ToolbarDialog : Dialog<CommandReturnResult>
{
    protected ToolbarDialog()
    {

    }
}
