using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Runtime;

namespace Rhino.UI
{
  /// <summary>
  /// Provides Rhino Eto specific properties
  /// </summary>
  public static class RhinoEtoApp
  {
    /// <summary>
    /// The default RhinoApp MainWindow.
    /// </summary>
    public static Window MainWindow => PlatformServiceProvider.Service.MainRhinoWindow;

    /// <summary>
    /// Gets the Rhino MainWindow if on Windows, otherwise returns null to keep our main window
    /// hidden panels from changing the main window. On mac they will independently show in their own window.
    /// </summary>
    public static Window MainWindowForOwner => !Rhino.Runtime.HostUtils.RunningOnWindows ? null : MainWindow;

    /// <summary>
    /// Gets the main window to use for a RhinoDoc
    /// </summary>
    /// <param name="doc">Document to find the appropriate window for</param>
    /// <returns>Window for the passed in RhinoDoc, or null when doc is null</returns>
    public static Window MainWindowForDocument(RhinoDoc doc)
    {
      // Returns null for a null doc. Otherwise the window is looked up by the document's runtime
      // serial number.
      return doc != null ? PlatformServiceProvider.Service.GetRhinoDocumentWindow(doc.RuntimeSerialNumber) : null;
    }
    /// <summary>
    /// Gets the document properties main window, the page parameter for determining a document actually exists
    /// </summary>
    public static Window DocumentPropertiesWindowForPage(OptionsDialogPage page)
    {
      // The page is used to decide whether a document properties window exists.
      return PlatformServiceProvider.Service.GetRhinoDocumentPropertiesWindow(page);
    }
    /// <summary>
    /// Gets the preferences main window, this doesn't really require a page but we need to determine that Preferences actually exist
    /// </summary>
    public static Window ApplicationPreferencesWindowForPage(OptionsDialogPage page)
    {
      // The page is used to decide whether a preferences window exists.
      return PlatformServiceProvider.Service.GetRhinoPreferencesWindow(page);
    }
  }
}
