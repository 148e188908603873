/*
 * Legacy button kinds: bitmap, separator, sticky or combo box.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  enum LegacyButtonStyle
  {
    Bitmap,
    Separator,
    Sticky,
    ComboBox
  }
}
