/*
 * Legacy item display: none, bitmap, text, or both together.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  enum LegacyItemDisplayStyle
  {
    None,
    Bitmap,
    Text,
    BitmapAndText
  }
}
