/*
 * Bit flags for allowed dock edges; combinations are ORed, so Any is 0xF000 and covers all four
 * edges.
 */
using System;

namespace Rhino.UI.Internal.TabPanels
{
  [Flags]
  enum ControlBarDockStyle : uint
  {
    Left         = 0x00001000,
    Top          = 0x00002000,
    Right        = 0x00004000,
    Bottom       = 0x00008000,
    LeftAndRight = Left | Right,
    TopAndBottom = Top | Bottom,
    Any          = LeftAndRight | TopAndBottom,
  }
}
