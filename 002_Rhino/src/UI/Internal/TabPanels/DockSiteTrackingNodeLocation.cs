/*
 * Four edges a dock site tracking node can sit on, with Left as 0.
 */
namespace Rhino.UI.Internal.TabPanels
{
  enum DockSiteTrackingNodeLocation
  {
    Left,
    Top,
    Right,
    Bottom
  }
}
