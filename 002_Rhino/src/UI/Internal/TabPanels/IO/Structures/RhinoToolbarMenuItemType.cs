/*
 * Menu item kinds: normal, separator, check or radio.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  enum RhinoToolbarMenuItemType
  {
    Normal,
    Separator,
    Check,
    Radio
  }
}
