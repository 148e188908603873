/*
 * Resize handles numbered from 10, so Left is 10, Right 11 and BottomRight 17.
 */
namespace Rhino.UI.Internal.TabPanels
{
  enum ControlBarResizeMode
  {
    Left = 10,
    Right,
    Top,
    TopLeft,
    TopRight,
    Bottom,
    BottomLeft,
    BottomRight,
  };
}
