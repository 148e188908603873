using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Use to draw the separator used for TabPanels Menus.
  /// </summary>
  class MenuItemSeparator : MenuItemHost
  {
    /// <summary>
    /// Drawing comes from MenuItemHost; this type adds nothing.
    /// </summary>
    public MenuItemSeparator()
    {
    }
  }
}
