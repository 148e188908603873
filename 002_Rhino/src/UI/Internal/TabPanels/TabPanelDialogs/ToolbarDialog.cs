/*
 * Base for toolbar dialogs that return a CommandReturnResult, with 8 pixels of padding around the
 * content.
 */
using Eto.Forms;
using Rhino.UI.Internal.Interfaces;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs;

internal abstract class ToolbarDialog : Dialog<CommandReturnResult>
{
    protected ToolbarDialog()
    {
        Padding = 8;
    }
}
