using System;

namespace Rhino.UI.Internal.TabPanels.IO;

/// <summary>
/// Gets low-level instrumentation for the OS File System
/// </summary>
static class RuiFileCallback
{
  /// <summary>
  /// Callback for testing if the current in-memory version of a file is valid to the version found
  /// </summary>
  public static Func<RuiFile, bool> IsModified;
}
