/*
 * Toolbar item kinds: bitmap, separator, sticky or combo box button.
 */
namespace Rhino.UI.Internal.RuiIo
{
  enum ToolbarItemButtonType
  {
    Bitmap,
    Separator,
    Sticky,
    ComboBox
  }
}
