/*
 * Holds the native panel and window created for one panel definition within one document,
 * identified by the definition id and the document's runtime serial number. The native objects are
 * created lazily in a chain: reading Control reads Hwnd, and Hwnd reads PointerToPanel. Each step
 * is cached after its first successful creation. Dispose deletes the native panel and resets its
 * pointer.
 */
using System;
using Rhino.UI.Runtime;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Represents a panel that can be docked inside of Rhino
  /// </summary>
  internal class TabPanelInstance : IDisposable
  {
    internal TabPanelInstance(TabPanelDefinition definition, uint documentRuntimeSerialNumber)
    {
      DefinitionId = definition.Id;
      DocumentRuntimeSerialNumber = documentRuntimeSerialNumber;
    }

    public Guid DefinitionId { get; }

    public uint DocumentRuntimeSerialNumber { get; }

    public void Dispose()
    {
      global::UnsafeNativeMethods.RhinoPanels_Delete(_pointerToPanel);
      _pointerToPanel = IntPtr.Zero;
    }

    Eto.Forms.Control _control;

    /// <summary>
    /// On first access this goes through Hwnd, which creates the native tab and its window if
    /// needed, then wraps the window handle as an Eto control and caches it.
    /// </summary>
    public Eto.Forms.Control Control => _control ??
      (_control =
        PlatformServiceProvider.Service.ToEtoControl(Hwnd));

    /// <summary>
    /// Unlike Control, this never creates anything and stays null until Control has been read.
    /// </summary>
    public Eto.Forms.Control CachedControl => _control;

    IntPtr _pointerToPanel = IntPtr.Zero;

    public nint PointerToPanel
    {
      get
      {
        if (_pointerToPanel == IntPtr.Zero)
        {
          // The native tab is created on first read, and again after Dispose has reset the pointer
          // to zero.
          _pointerToPanel = global::UnsafeNativeMethods.RhinoPanels_NewTab(DefinitionId, DocumentRuntimeSerialNumber);
        }

        return _pointerToPanel;
      }
    }

    IntPtr _hWnd = IntPtr.Zero;
    public nint Hwnd
    {
      get
      {
        if (_hWnd == IntPtr.Zero)
        {
          _hWnd = global::UnsafeNativeMethods.RhinoPanels_CreatePanelWindow(PointerToPanel);
        }

        return _hWnd;
      }
    }
  }
}
