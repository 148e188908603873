/*
 * Legacy tab type where None is 0 and SideBar is 1.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  enum LegacyTabType
  {
    None,
    SideBar
  }
}
