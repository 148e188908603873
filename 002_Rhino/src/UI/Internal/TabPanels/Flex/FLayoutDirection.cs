/*
 * Flex layout direction bits, where Default is 0 with no direction set.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.Flex
{
  [Flags]
  internal enum FLayoutDirection
  {
    Default = 0,

    TopToBottom = 1,
    BottomToTop = 2,
    LeftToRight = 4,
    RightToLeft = 8,
  }
}
