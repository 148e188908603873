/*
 * Four enumerated values, Top, Bottom, Left and Right, numbered zero to three.
 */
namespace Rhino.UI.Controls.NewContentControl
{
  internal enum BorderType
  {
    Top,
    Bottom,
    Left,
    Right,
  }
}
