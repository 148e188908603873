/*
 * OS bits where Unix is Linux|OSX, which is 6, and Any is 7.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO
{
  [Flags]
  enum OS
  {
    Unknown = 0,
    Windows = 1,
    OSX = 2,
    Linux = 4,
    Unix = Linux | OSX,
    Any = Unknown | Windows | Unix,
  }
}
