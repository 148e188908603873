using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// macOS: each document window (window controller) has its own runtime serial number and shows
  /// one document. This map keeps which document each window shows, and per window the layout
  /// files read for it, so they are read once. On Windows nothing is kept: there is one window.
  /// Nothing in the library fills the window-to-document part (the host's
  /// "MRDocumentModelWindowController" callback is registered as a no-op in NewCallbacks).
  /// </summary>
  internal static class MRDocumentModelWindowControllerMap
  {
    static ConcurrentDictionary<uint, uint> WindowDocuments { get; } = new ConcurrentDictionary<uint, uint>();
    static ConcurrentDictionary<uint, WindowLayoutFile> WindowLayoutFiles { get; } = new ConcurrentDictionary<uint, WindowLayoutFile>();

    /// <summary>
    /// Raised when a window shows another document.
    /// </summary>
    public static event EventHandler<MacDocumentChangedArgs> MacDocumentChanged;

    public static bool IsValidSerialNumber(uint windowRuntimeSerialNumber) => windowRuntimeSerialNumber > 0 && WindowDocuments.ContainsKey(windowRuntimeSerialNumber);

    /// <summary>
    /// The document a window shows.
    /// </summary>
    public static bool TryGetDocumentRuntimeSerialNumber(uint windowRuntimeSerialNumber, out uint documentRuntimeSerialNumber)
    {
      return WindowDocuments.TryGetValue(windowRuntimeSerialNumber, out documentRuntimeSerialNumber);
    }

    public static RhinoDoc Document(uint windowRuntimeSerialNumber)
    {
      return TryGetDocumentRuntimeSerialNumber(windowRuntimeSerialNumber, out var sn) ? RhinoDoc.FromRuntimeSerialNumber(sn) : null;
    }

    /// <summary>
    /// The window that shows a document.
    /// </summary>
    public static bool TryGetRuntimeSerialNumber(uint documentRuntimeSerialNumber, out uint windowRuntimeSerialNumber)
    {
      foreach (var pair in WindowDocuments)
      {
        if (pair.Value == documentRuntimeSerialNumber)
        {
          windowRuntimeSerialNumber = pair.Key;
          return true;
        }
      }
      windowRuntimeSerialNumber = 0;
      return false;
    }

    public static bool TryGetRuntimeSerialNumber(RhinoDoc doc, out uint windowRuntimeSerialNumber)
    {
      windowRuntimeSerialNumber = 0;
      return doc != null && TryGetRuntimeSerialNumber(doc.RuntimeSerialNumber, out windowRuntimeSerialNumber);
    }

    public static WindowLayoutFile TryGetCachedWindowLayoutFile(uint windowRuntimeSerialNumber) => WindowLayoutFiles.TryGetValue(windowRuntimeSerialNumber, out var file) ? file : null;

    public static void SetCachedWindowLayoutFile(uint windowRuntimeSerialNumber, WindowLayoutFile file)
    {
      if (file == null)
        WindowLayoutFiles.TryRemove(windowRuntimeSerialNumber, out _);
      else
        WindowLayoutFiles[windowRuntimeSerialNumber] = file;
    }
  }
}
