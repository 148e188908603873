/*
 * Two enumerated values: TopRight is zero and BottomRight is one.
 */
namespace Rhino.UI.Controls.NewContentControl
{
  internal enum CornerType
  {
    TopRight,
    BottomRight,
  }
}
