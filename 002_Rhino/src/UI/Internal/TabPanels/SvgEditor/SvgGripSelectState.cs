/*
 * Grip selection bits; Selected and Shift combine into 3.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  [Flags]
  enum SvgGripSelectState
  {
    UnSelected = 0,
    Selected = 1,
    Shift = 1 << 1
  }
}
