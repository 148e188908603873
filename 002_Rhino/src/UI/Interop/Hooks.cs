/*
 * Registers managed callbacks with the native UI layer. Native code can then call back into .NET
 * for the component name conflict dialog, the copy linked block definition dialog, application
 * activation, default paint and theme colors, and the list of floating containers. Each delegate
 * is held in a static field, which keeps it reachable for as long as native code may hold its
 * function pointer. Native code has none of these callbacks until SetHooks runs.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Forms.Internal;
using Rhino.Commands;
using Rhino.DocObjects.Tables;
using Rhino.PlugIns;
using Rhino.Render;
using System.Runtime.InteropServices;
using System;
using Rhino.Runtime;

namespace Rhino.UI.Interop
{
  class Hooks
  {
    internal delegate int GetDefaultPaintColorHook(bool dark, int paintColor);
    internal delegate int GetThemeColorHook([MarshalAs(UnmanagedType.LPWStr)] string key, bool darkMode);
    internal delegate int GetFloatingContainersHook(uint runtimeSerialNumber, uint docRuntimeSerialNumber, IntPtr windowHandleList);

    /// <summary>
    /// These static delegate instances are what native code receives. A delegate created inline at
    /// the call would have nothing keeping it alive after SetHooks returns.
    /// </summary>
    private static GetDefaultPaintColorHook _getPaintColorHook = DefaultColors.GetDefaultPaintColorHook;
    private static GetThemeColorHook _getThemeColorHook = DefaultColors.GetThemeColorHook;
    private static GetFloatingContainersHook _getFloatingContainersHook = GetFloatingContainers;

    public static void SetHooks()
    {
      // Passes three callbacks in one call. They are static field initializers, so they are
      // assigned before this static method first runs.
      UnsafeNativeMethods.CRhinoComponentNameConflictUI_SetHooks(g_hook, g_windows_rhino_activated, g_display_copy_linked_block_definition_hook);
      UnsafeNativeMethods.CRhinoUiHooks_SetGetDefaultPaintColorHook(_getPaintColorHook);
      UnsafeNativeMethods.CRhinoUiHooks_SetGetThemeColorHook(_getThemeColorHook);
      UnsafeNativeMethods.CRhinoUiHooks_SetGetFloatingContainersHook(_getFloatingContainersHook);
    }

    /// <summary>
    /// Appends the native handle of each qualifying visible FloatingForm to windowHandleList and
    /// returns how many were appended. A form with a document qualifies on Windows, and elsewhere
    /// only when its document serial matches docRuntimeSerialNumber. Any other form qualifies only
    /// if it is a TabPanelDockBarFloatingForm, and off Windows only if its MacRuntimeSerialNumber
    /// equals runtimeSerialNumber.
    /// </summary>
    private static int GetFloatingContainers(uint runtimeSerialNumber, uint docRuntimeSerialNumber, IntPtr windowHandleList)
    {
      var runningOnWindows = HostUtils.RunningOnWindows;
      var count = 0;

      foreach (var window in Application.Instance.Windows)
      {
        if(window is FloatingForm form && form.Visible)
        {
          var rhinoDoc = form.GetRhinoDoc();
          // Example on Windows: a visible form with any document is counted, while one with no
          // document is counted only if it is a TabPanelDockBarFloatingForm.
          if (rhinoDoc == null || (!runningOnWindows && rhinoDoc.RuntimeSerialNumber != docRuntimeSerialNumber))
          {
            if (!(form is TabPanelDockBarFloatingForm tabPanelDockBarFloatingForm) || (!runningOnWindows && tabPanelDockBarFloatingForm.MacRuntimeSerialNumber != runtimeSerialNumber))
              continue;
          }
          count++;
          UnsafeNativeMethods.CRhinoUiHooks_AddFloatingContainerToList(form.NativeHandle, windowHandleList);
        }
      }
      return count;
    }


    /// <summary>
    /// Callback from native code to display a CRhComponentNameConflictDialog.
    /// </summary>
    /// <param name="pointer">
    /// A C++ CRhComponentNameConflictDialog instance pointer.
    /// </param>
    /// <returns>
    /// A value from the CRhComponentNameConflictDialog::ENameResolution enum.
    /// </returns>
    private static readonly CallbackDelegate g_hook = Hook;
    public delegate int CallbackDelegate(IntPtr pointer);
    /// <summary>
    /// Casts the dialog result to int, so native code receives the enum value as a plain integer.
    /// </summary>
    private static int Hook(IntPtr pointer)
    {
      return (int)DisplayComponentNameConflictUiDialog.Show(pointer);
    }

    private static readonly WindowsRhinoActivatedDelegate g_windows_rhino_activated = WindowsRhinoActivated;
    public delegate void WindowsRhinoActivatedDelegate(int activated);

    private static void WindowsRhinoActivated(int activated)
    {
      // Native code passes the flag as an int, and any nonzero value counts as activated.
      Rhino.UI.Runtime.HostUtils.OnWindowsRhinoActivated(activated != 0);
    }

    private static readonly DisplayCopyLinkedBlockDefinitionDelegate g_display_copy_linked_block_definition_hook = DisplayCopyLinkedBlockDefinitionDialog;
    public delegate int DisplayCopyLinkedBlockDefinitionDelegate(IntPtr pointer);

    /// <summary>
    /// Callback from native code to display a CRhCopyLinkedBlockDefinitionDlg.
    ///
    /// </summary>
    /// <param name="pointer">
    /// A C++ CRhCopyLinkedBlockDefinitionDlg instance pointer.
    /// </param>
    /// <returns>
    /// A value from the CRhCopyLinkedBlockDefinitionDlg::ECopyAction enum.
    /// </returns>
    private static int DisplayCopyLinkedBlockDefinitionDialog(IntPtr pointer)
    {
      return (int) Rhino.UI.Forms.Internal.DisplayCopyLinkedBlockDefinitionDialog.Show(pointer);
    }
  }
}
