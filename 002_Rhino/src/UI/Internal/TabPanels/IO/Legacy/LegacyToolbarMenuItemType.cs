/*
 * Legacy menu items are either normal or separators, 0 and 1.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  enum LegacyToolbarMenuItemType
  {
    Normal,
    Separator
  }
}
