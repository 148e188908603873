/*
 * Four dock edges, Top, Left, Right and Bottom, numbered 0 to 3.
 */
namespace Rhino.UI.Internal.RuiIo
{
  enum DockLocation
  {
    Top,
    Left,
    Right,
    Bottom
  }
}
