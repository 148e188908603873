/*
 * Bit flags for command UI features; None is 0, so features combine with OR.
 */
using System;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  [Flags]
  enum CommandUIFeatures
  {
    None = 0,
    TypeHints = 1,
    ExpandDockbar = 2,
    SimpleControls = 4,
  }
}
