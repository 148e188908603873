/*
 * Flex layout alignment: none, center, left or right.
 */
namespace Rhino.UI.Internal.TabPanels.Flex
{
  internal enum AlignmentStyle
  {
    None,
    Center,
    Left,
    Right,
  }
}
