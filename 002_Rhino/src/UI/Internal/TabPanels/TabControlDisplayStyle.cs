/*
 * A tab control shows a bitmap, text or both, numbered 0 to 2.
 */
namespace Rhino.UI.Internal.TabPanels
{
  enum TabControlDisplayStyle
  {
    Bitmap,
    Text,
    BitmapAndText
  }
}
