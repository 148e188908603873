/*
 * Control bar placement values: dock locations as distinct codes, a combinable flag set of allowed
 * dock sides with Any covering all four, and resize handles by edge or corner.
 */
using Rhino.Runtime.InteropWrappers;
using System;

namespace Rhino.UI.TabPanels
{
  enum ControlBarDockLocation : uint
  {
    Top = 0xE81B,
    Left = 0xE81C,
    Right = 0xE81D,
    Bottom = 0xE81E,
    Floating = 0xE81F
  }

  [Flags]
  enum ControlBarDockStyle : uint
  {
    Left = 0x1000,
    Top = 0x2000,
    Right = 0x4000,
    Bottom = 0x8000,
    LeftAndRight = Left | Right,
    TopAndBottom = Top | Bottom,
    Any = Left | Top | Right | Bottom
  }

  public enum ControlBarResizeMode
  {
    Left = 10,
    Right = 11,
    Top = 12,
    TopLeft = 13,
    TopRight = 14,
    Bottom = 15,
    BottomLeft = 16,
    BottomRight = 17
  }
}
