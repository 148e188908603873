/*
 * Connects native code to managed navigation panels. SetHooks passes four static callbacks to the
 * native library, and native code then calls them by host id to create, destroy, update and
 * reselect the panel for that host. The create, update and current-panel hooks share the
 * NavigationPanels dictionary, so updates and selection changes only reach a panel that an earlier
 * create stored under the same host id. Property-panel destruction is handed to
 * PropertiesEditorPanel and never touches the dictionary.
 */
using Eto.Drawing;
using Rhino.UI.ObjectProperties;
using Rhino.UI.Runtime;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnsafeNativeMethods = global::UnsafeNativeMethods;

namespace Rhino.UI.DialogPanels
{
  static class NavigationController
  {
    #region callbacks and hooks
    delegate IntPtr CreateManagedNavigationControlCallback(Guid hostId, uint documentSerialNumber);
    /// <summary>
    /// Each delegate is held in a static readonly field so it stays reachable while native code
    /// keeps its function pointer; a temporary delegate could be garbage collected while native
    /// code can still call it.
    /// </summary>
    private static readonly CreateManagedNavigationControlCallback CreateManagedNavigationControlHook = CreateManagedNavigationControl;
    delegate void DestroyManagedNavigationControlCallback(Guid hostId, int isPropertyPanel);
    private static readonly DestroyManagedNavigationControlCallback DestroyManagedNavigationControlHook = DestroyManagedNavigationControl;
    delegate void UpdateManagedNavigationControlCallback(Guid hostId, uint documentSerialNumber, Guid currentPanelTypeId, IntPtr onSimpleArryOfGuids);
    private static readonly UpdateManagedNavigationControlCallback UpdateManagedNavigationControlHook = UpdateManagedNavigationControl;
    delegate void CurrentPanelManagedNavigationControlCallback(Guid hostId, uint documentSerialNumber, Guid prevSelected, Guid selected);
    private static readonly CurrentPanelManagedNavigationControlCallback CurrentPanelManagedNavigationControlHook = CurrentPanelManagedNavigationControl;
    /// <summary>
    /// Must run before native code can request navigation controls; all four hooks are registered
    /// in one call.
    /// </summary>
    public static void SetHooks()
    {
      Interop.RhinoPanelsIInterop_SetNavigationPanelHooks(
        CreateManagedNavigationControlHook, 
        DestroyManagedNavigationControlHook,
        UpdateManagedNavigationControlHook,
        CurrentPanelManagedNavigationControlHook
        );
    }

    private static Dictionary<Guid, NavigationPanel> NavigationPanels { get; } = new Dictionary<Guid, NavigationPanel>();

    static IntPtr CreateManagedNavigationControl(Guid hostId, uint documentSerialNumber)
    {
      // A repeated create for the same host disposes the earlier panel and replaces it, so each
      // host id maps to at most one live panel; the return value is the native page window that
      // wraps the new panel.
      NavigationPanels.TryGetValue(hostId, out NavigationPanel p);
      if (p != null)
        p.Dispose();
      NavigationPanels[hostId] = p = new NavigationPanel(hostId, true, documentSerialNumber);
      return StackedDialogPage.Service.GetNativePageWindow(p, forceStandardWidth:false, true, out _);
    }

    static void DestroyManagedNavigationControl(Guid hostId, int isPropertyPanel)
    {
      // Any positive flag routes to property-panel navigation, which is handled elsewhere, so the
      // dictionary is left unchanged.
      if (isPropertyPanel > 0)
      {
        PropertiesEditorPanel.DeleteNavigationControl(hostId);
        return;
      }

      // For an unknown host id, p stays null and nothing happens.
      if(NavigationPanels.TryGetValue(hostId, out NavigationPanel p))
        NavigationPanels.Remove(hostId);
      p?.Dispose();
    }
    static void UpdateManagedNavigationControl(Guid hostId, uint documentSerialNumber, Guid currentPanelTypeId, IntPtr onSimpleArryOfGuids)
    {
      // Update and selection calls for a host with no stored panel are ignored.
      NavigationPanels.TryGetValue(hostId, out NavigationPanel p);
      p?.UpdatePages(currentPanelTypeId, onSimpleArryOfGuids);
    }
    static void CurrentPanelManagedNavigationControl(Guid hostId, uint documentSerialNumber, Guid prevSelected, Guid selected)
    {
      NavigationPanels.TryGetValue(hostId, out NavigationPanel p);
      p?.CurrentPanelChanged(prevSelected, selected);
    }
    #endregion

    #region interop
    static class Interop
    {
      [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
      internal static extern void RhinoPanelsIInterop_SetNavigationPanelHooks(
        CreateManagedNavigationControlCallback createManagedNavigationControl, 
        DestroyManagedNavigationControlCallback destroyManagedNavigationControl, 
        UpdateManagedNavigationControlCallback updateManagedNavigationControl,
        CurrentPanelManagedNavigationControlCallback currentPanelManagedNavigationControl
        );
    }
    #endregion
  }
}
