/*
 * Declares a sealed toolbar dialog whose constructor sets up nothing of its own.
 */
namespace Rhino.Toolbars.UI.Forms;

internal sealed class ContainerManager : ToolbarDialog
{
    public ContainerManager()
    {

    }
}
