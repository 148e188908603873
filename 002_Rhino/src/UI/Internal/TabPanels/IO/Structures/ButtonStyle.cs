/*
 * Button kinds: bitmap, separator, sticky or combo box, numbered 0 to 3.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  enum ButtonStyle
  {
    Bitmap,
    Separator,
    Sticky,
    ComboBox
  }
}
