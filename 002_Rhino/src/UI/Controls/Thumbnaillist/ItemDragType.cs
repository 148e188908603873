/*
 * Three enumerated values, Down, Drag and Up, numbered zero to two.
 */
namespace Rhino.UI.Controls.Thumbnaillist
{
  internal enum ItemDragType
  {
    Down,
    Drag,
    Up,
  }
}
