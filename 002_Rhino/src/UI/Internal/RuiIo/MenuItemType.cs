/*
 * Menu item kinds: normal, separator, check or radio.
 */
namespace Rhino.UI.Internal.RuiIo;

enum MenuItemType
{
  Normal,
  Separator,
  Check,
  Radio
}
