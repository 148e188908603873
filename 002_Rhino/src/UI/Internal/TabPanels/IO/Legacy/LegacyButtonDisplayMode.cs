/*
 * Legacy button display: none, bitmap, text or both, with None as 0.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  enum LegacyButtonDisplayMode
  {
    None,
    Bitmap,
    Text,
    BitmapAndText
  }
}
