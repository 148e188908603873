using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  [Flags]
  /// <summary>
  /// Indicates what platform a toolbar file is appropriate for
  /// </summary>
  enum LegacyXmlFilePlatform
  {
    /// <summary>
    /// Can not be included in any platform?
    /// </summary>
    None = 0,

    Win = 0x01,
    Mac = 0x02,
    Linux = 0x04,

    /// <summary>
    /// All is 7, the union of the three platform bits; None means no platform.
    /// </summary>
    All = Win | Mac | Linux
  }
}
