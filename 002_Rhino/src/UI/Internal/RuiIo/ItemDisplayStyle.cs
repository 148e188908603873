/*
 * Whether an item shows a bitmap, text, or both together.
 */
namespace Rhino.UI.Internal.RuiIo;

enum ItemDisplayStyle
{
  Bitmap,
  Text,
  BitmapAndText
}
