/*
 * Five sizing sources for flex layout, where Flexi is 0 and None is 4.
 */
namespace Rhino.UI.Internal.TabPanels.Flex
{
  internal enum FSizingSource
  {
    Flexi,
    DataWidth,
    DataHeight,
    Data,
    None,
  }
}
