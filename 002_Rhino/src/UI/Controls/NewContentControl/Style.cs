/*
 * Five uint-backed values, numbered explicitly from Material (0) to MaterialAssignByIPE (4).
 */
namespace Rhino.UI.Controls.NewContentControl
{
  internal enum Style : uint
  {
    Material = 0,
    Environment = 1,
    Texture = 2,
    MaterialIPE = 3,
    MaterialAssignByIPE = 4,
  }
}
