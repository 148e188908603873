using System;

namespace Rhino.UI.Internal.TabPanels.IO
{
  /// <summary>
  /// Wherever the <see cref="IGuid"/> interface is present it indicates that object
  /// internally caches a unique identifier used for UI state management
  /// </summary>
  interface IGuid
  {
    Guid Id { get; }
  }
}
