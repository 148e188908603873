/*
 * Feature flag bits where None is 0 and each other value is one bit.
 */
using System;

namespace Rhino.UI.Internal.TabPanels
{
  [Flags]
  enum FlagType
  {
    None = 0,
    Anyone = (1 << 0),
    DeveloperOnly = (1 << 1),
    UseNewWindowLayout = (1 << 2),
  }
}
