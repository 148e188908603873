/*
 * Internal choice of one group box border side, with Bottom as 0.
 */
namespace Rhino.UI.Controls
{
  enum GroupBoxBorderType
  {
    Bottom,
    Top,
    Right,
    Left,
  }
}
