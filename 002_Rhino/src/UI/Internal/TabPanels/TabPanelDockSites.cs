using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// The four dock sites (left, top, right, bottom) and the status bar of one main window. On
  /// Windows there is one window per document and the sites are found by document; on macOS each
  /// document window has its own set, found by the window's runtime serial number.
  /// </summary>
  internal class TabPanelDockSites : IDisposable
  {
    static ConcurrentDictionary<uint, TabPanelDockSites> Items { get; } = new ConcurrentDictionary<uint, TabPanelDockSites>();
    static bool RunningOnOSX { get; } = HostUtils.RunningOnOSX;

    TabPanelDockSites(uint windowRuntimeSerialNumber, uint documentRuntimeSerialNumber)
    {
      MacRuntimeSerialNumber = windowRuntimeSerialNumber;
      _documentRuntimeSerialNumber = documentRuntimeSerialNumber;
      Left = new TabPanelDockSite(this, ControlBarDockLocation.Left);
      Top = new TabPanelDockSite(this, ControlBarDockLocation.Top);
      Right = new TabPanelDockSite(this, ControlBarDockLocation.Right);
      Bottom = new TabPanelDockSite(this, ControlBarDockLocation.Bottom);
    }

    public TabPanelDockSite Left { get; }
    public TabPanelDockSite Top { get; }
    public TabPanelDockSite Right { get; }
    public TabPanelDockSite Bottom { get; }

    /// <summary>
    /// The window's runtime serial number on macOS; 0 on Windows.
    /// </summary>
    public uint MacRuntimeSerialNumber { get; }

    readonly uint _documentRuntimeSerialNumber;
    /// <summary>
    /// The document shown in the window; with none given, the active document.
    /// </summary>
    public uint DocumentRuntimeSerialNumber => _documentRuntimeSerialNumber > 0 ? _documentRuntimeSerialNumber : RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;

    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(DocumentRuntimeSerialNumber);

    StatusBar _statusBar;
    /// <summary>
    /// The window's status bar, created on first use.
    /// </summary>
    public StatusBar StatusBar => _statusBar ?? (_statusBar = new StatusBar(this));

    /// <summary>
    /// The native handle of the status bar, handed to the host to place in its frame.
    /// </summary>
    public IntPtr StatusBarHandle => StatusBar.NativeHandle;

    /// <summary>
    /// The container that holds the side bar.
    /// </summary>
    public TabPanelCollection SideBarCollection => TabPanelCollections.FromDockBarId(RunningOnOSX ? PanelIds.MacSidebar : PanelIds.Sidebar);

    /// <summary>
    /// The dock bar of the container whose selected toolbar decides what the side bar shows.
    /// </summary>
    public Guid SideBarOwnerDockBarId { get; set; }

    public TabPanelDockSite FromControlBarDockLocation(ControlBarDockLocation location)
    {
      switch (location)
      {
        case ControlBarDockLocation.Left: return Left;
        case ControlBarDockLocation.Top: return Top;
        case ControlBarDockLocation.Right: return Right;
        case ControlBarDockLocation.Bottom: return Bottom;
        default: return null;
      }
    }

    IEnumerable<TabPanelDockSite> All => new[] { Left, Top, Right, Bottom };

    /// <summary>
    /// Rebuilds each site's bands from a saved layout.
    /// </summary>
    internal void Restore(WindowLayoutFile file)
    {
      if (file == null)
        return;
      foreach (var site in All)
      {
        file.DockSites.TryGetValue(site.DockLocation, out var placement);
        site.Restore(placement);
      }
    }

    public void Dispose()
    {
      foreach (var site in All)
        site.Dispose();
    }

    #region static

    static uint KeyFrom(uint windowRuntimeSerialNumber, uint documentRuntimeSerialNumber) => RunningOnOSX ? windowRuntimeSerialNumber : documentRuntimeSerialNumber;

    /// <summary>
    /// The sites of the window, made on first request. On Windows a document serial below 1 means
    /// the active document.
    /// </summary>
    public static TabPanelDockSites FindOrCreate(uint windowRuntimeSerialNumber, uint documentRuntimeSerialNumber)
    {
      if (!RunningOnOSX && documentRuntimeSerialNumber < 1)
        documentRuntimeSerialNumber = RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;
      var key = KeyFrom(windowRuntimeSerialNumber, documentRuntimeSerialNumber);
      return Items.GetOrAdd(key, k => new TabPanelDockSites(windowRuntimeSerialNumber, documentRuntimeSerialNumber));
    }

    public static TabPanelDockSites FindOrCreate(uint windowRuntimeSerialNumber, RhinoDoc doc) => FindOrCreate(windowRuntimeSerialNumber, doc?.RuntimeSerialNumber ?? 0);

    /// <summary>
    /// The sites showing the document, or null.
    /// </summary>
    public static TabPanelDockSites FromDocument(uint documentRuntimeSerialNumber)
    {
      if (documentRuntimeSerialNumber < 1)
        documentRuntimeSerialNumber = RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;
      if (!RunningOnOSX)
        return Items.TryGetValue(documentRuntimeSerialNumber, out var sites) ? sites : null;
      return Items.Values.FirstOrDefault(s => s.DocumentRuntimeSerialNumber == documentRuntimeSerialNumber);
    }

    public static TabPanelDockSites FromDocument(RhinoDoc doc) => FromDocument(doc?.RuntimeSerialNumber ?? 0);

    public static TabPanelDockSites FromDocumentRuntimeSerialNumber(uint documentRuntimeSerialNumber) => FromDocument(documentRuntimeSerialNumber);

    /// <summary>
    /// The sites of a window by its runtime serial number (the document's on Windows).
    /// </summary>
    public static TabPanelDockSites FromRuntimeSerialNumber(uint runtimeSerialNumber)
    {
      if (Items.TryGetValue(runtimeSerialNumber, out var sites))
        return sites;
      return RunningOnOSX ? null : FromDocument(runtimeSerialNumber);
    }

    /// <summary>
    /// Native hook: shows the command prompt's dock bar in the window or document given.
    /// </summary>
    internal static void ShowCommandDockSiteHook(uint runtimeSerialNumber)
    {
      var sites = FromRuntimeSerialNumber(runtimeSerialNumber) ?? FromDocument(runtimeSerialNumber);
      var docRuntimeSerialNumber = sites?.DocumentRuntimeSerialNumber ?? runtimeSerialNumber;
      TabPanelDockBars.Show(docRuntimeSerialNumber, PanelIds.CommandPrompt, true);
      TabPanelDockBars.RecalculateRhinoLayout(docRuntimeSerialNumber);
    }

    #endregion
  }
}
