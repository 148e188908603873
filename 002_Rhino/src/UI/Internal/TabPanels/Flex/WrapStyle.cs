/*
 * Three wrap styles, None, Hide and NewLine, numbered 0 to 2.
 */
namespace Rhino.UI.Internal.TabPanels.Flex
{
  internal enum WrapStyle
  {
    None,
    Hide,
    NewLine,
  }
}
