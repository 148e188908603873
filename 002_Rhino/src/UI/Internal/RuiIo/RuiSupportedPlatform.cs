using System;

namespace Rhino.UI.Internal.RuiIo
{
  [Flags]
  enum RuiSupportedPlatform : uint
  {
    None = 0,
    /// <summary>
    /// Visible on Windows
    /// </summary>
    Windows = 0x0001,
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
