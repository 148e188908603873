/*
 * Four list item events: mouse up, mouse down, selected and modified.
 */
namespace Rhino.UI.Internal.OptionsPages
{
  enum ListItemEvent
  {
    MouseUp,
    MouseDown,
    Selected,
    Modified
  }
}
