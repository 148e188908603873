/*
 * Three enumerated values, TopRight, BottomRight and BottomLeft, numbered zero to two.
 */
namespace Rhino.UI.Controls.Thumbnaillist
{
  internal enum CornerType
  {
    TopRight,
    BottomRight,
    BottomLeft,
  }
}
