/*
 * Tab placement options: None, the four edges, Inside and Outside.
 */
namespace Rhino.UI.Internal.TabPanels
{
  enum ToolbarTabOrientation
  {
    None,
    Top,
    Bottom,
    Left,
    Right,
    Inside,
    Outside
  }
}
