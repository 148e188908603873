/*
 * Legacy dock positions with None first and Floating last, 0 to 5.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  enum LegacyDockLocation
  {
    None,
    Top,
    Bottom,
    Left,
    Right,
    Floating
  }
}
