/*
 * Declares P/Invoke entry points into the native rhcommon_c library, all using the Cdecl calling
 * convention. Most of them hand managed delegates to native code, which calls them back later for
 * status bar panes, name conflicts, theme and paint colors, floating containers, system properties
 * and options pages, event logging and object manager data. The marshaler turns each delegate into
 * a native function pointer, and that pointer does not keep the delegate alive. Callers must
 * therefore hold a reference to every delegate passed here for as long as native code may call it.
 */
using System;
using System.Runtime.InteropServices;
using Rhino.UI.Internal.TabPanels.Controls;
using static Rhino.UI.ObjectManager.ObjectManagerSections;
using Rhino.UI.Runtime;
using static Rhino.UI.Runtime.Initialization;
using static Rhino.UI.Interop.Hooks;
using static Rhino.UI.Runtime.RhinoUiSystemPages;

namespace Rhino.UI.Interop;

static class UnsafeNativeMethods
{
  [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CRhinoUiHooks_SetStatusBarHooks(StatusBar.SetDirtyPaneCallback proc,
    StatusBar.SetDistancePaneCallback distanceProc);

  [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CRhinoComponentNameConflictUI_SetHooks(CallbackDelegate proc,
    WindowsRhinoActivatedDelegate windowsRhinoActivatedProc, DisplayCopyLinkedBlockDefinitionDelegate displayCopyLinkedBlockDefinitionDelegate);

  [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CRhinoUiHooks_SetGetDefaultPaintColorHook(Hooks.GetDefaultPaintColorHook proc);

  [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CRhinoUiHooks_SetGetThemeColorHook(Hooks.GetThemeColorHook proc);

  [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CRhinoUiHooks_SetGetFloatingContainersHook(Hooks.GetFloatingContainersHook proc);

  /// <summary>
  /// Unlike the other entries, this passes two raw pointers straight through with no managed
  /// conversion.
  /// </summary>
  [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CRhinoUiHooks_AddFloatingContainerToList(IntPtr handle, IntPtr list);

  [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CRhCmnCallbacks_SetAddSystemPropertiesPanelPagesHook(AddSystemPropertiesPanelPagesDelegate hook);

  [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CRhCmnCallbacks_SetAddSystemOptionsPagesHook(AddSystemOptionsPagesDelegate hook);

  [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
  internal static extern void RHC_SetEventLoggingCallback(LogEventCallback cb);

  [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
  internal static extern void RHC_SetObjectManagerCallbacks(ObjMgrAddUiSectionsDelegate addSections, ObjMgrBlockDefinitionUsedByDelegate usedBy, ObjMgrBlockDefinitionCountDelegate count, ObjMgrBlockDefinitionInfoDelegate info);
}
