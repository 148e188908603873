/*
 * Four border sides, ordered Left, Top, Right and Bottom from 0 to 3.
 */
namespace Rhino.UI.Controls
{
  public enum borderSide
  {
    Left,
    Top,
    Right,
    Bottom
  }
}
