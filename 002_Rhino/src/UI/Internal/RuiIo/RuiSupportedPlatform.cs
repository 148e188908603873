using System;

namespace Rhino.UI.Internal.RuiIo
{
  [Flags]
  enum RuiSupportedPlatform : uint
  {
    /// <summary>
    /// Visible on Windows
    /// </summary>
    Win = 0x0001,
    /// <summary>
    /// Visible on Mac
    /// </summary>
    Mac = 0x0002,
    /// <summary>
    /// Visible on both Win and Mac
    /// </summary>
    Both = 0xFFFF_FFFF
  }
}
