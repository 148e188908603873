/*
 * Lists where a legacy dock site sits: an edge, floating, or none.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  enum LegacyDockSiteLocation
  {
    None,
    Left,
    Top,
    Right,
    Bottom,
    Floating
  }
}
