/*
 * Five enumerated values, the three drag mouse events first, numbered zero to four.
 */
namespace Rhino.UI.Controls.Thumbnaillist
{
  internal enum ThumbEvent
  {
    DragMouseUp,
    DragMouseDown,
    DragMouseDrag,
    MouseUp,
    MouseDown,
  }
}
