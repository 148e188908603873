/*
 * Builds a divider row through the base class's protected parameterless constructor.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.Resources;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    class MenuItemSeparator_old : MenuItemHost_old
    {
        public MenuItemSeparator_old()
        {
        }
    }
}
