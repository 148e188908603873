/*
 * Helpers shared by the RUI toolbar controls. They style an Eto control through an optional
 * platform service, and they run a macro's script after putting the quoted RUI file path in place
 * of %RUIFILE%. The script runs either as a menu script or as a native toolbar button click. The
 * helpers also report the Control and Shift modifier state, taken from a mouse event or from the
 * live keyboard.
 */
#pragma warning disable 1591

#define RUI_PanelsUseStyleNoCustomCommonChrome

using System;
using Rhino.FileIO;
using Rhino.UI.Internal.RuiIo;
using Eto.Forms;
using Eto.Drawing;
using Eto;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Internal.RuiControls
{
  internal static class RuiControls
  {
    public static ItemDisplayStyle ItemDisplayStyle => ItemDisplayStyle.Bitmap;

    /// <summary>
    /// Returns the service's result only when that result is a Control. With no
    /// IEtoStylePageService, or any other result, the input control comes back unchanged; a null
    /// input returns null.
    /// </summary>
    public static Eto.Forms.Control StyleEtoControls(Eto.Forms.Control control)
    {
      if (control == null)
        return null;
      var service = Rhino.Runtime.HostUtils.GetPlatformService<IEtoStylePageService>();
      object styled = service?.StyleEtoControls(control);
      return styled as Eto.Forms.Control ?? control;
    }

    public static void RunScript(Eto.Forms.Control control, RuiMacro macro, bool fromMenu)
    {
      try
      {
        if (macro == null)
          return;

        Rhino.RhinoApp.SetFocusToMainWindow();
        var script = macro.Script;
        // Each %RUIFILE% becomes the macro file's Source wrapped in double quotes, so a path that
        // contains spaces reaches the command line as one token.
        if (!string.IsNullOrEmpty(script) && macro.Macros.File != null)
        {
          script = script.Replace("%RUIFILE%", "\"" + macro.Macros.File.Source + "\"");
        }
        // Menu clicks go through RunMenuScript. Every other click goes to the native toolbar
        // manager, which receives empty strings in place of a null script or tooltip.
        if (fromMenu)
          Rhino.RhinoApp.RunMenuScript(script);
        else
          UnsafeNativeMethods.CRhinoUiToolBarManager_OnToolBarButtonClicked(script ?? "", macro.ToolTipString ?? "");
      }
      catch (Exception exception)
      {
        // Any failure is handed to the host's exception report instead of escaping the UI event
        // that called this.
        Rhino.Runtime.HostUtils.ExceptionReport(exception);
      }
    }
    /// <summary>
    /// Follows the same steps as the RuiMacro overload, but reads the file and the tooltip directly
    /// from the MacroController.
    /// </summary>
    public static void RunScript(Eto.Forms.Control control, TabPanels.MacroController macro, bool fromMenu)
    {
      try
      {
        if (macro == null)
          return;
        
        Rhino.RhinoApp.SetFocusToMainWindow();
        var script = macro.Script;
        if (!string.IsNullOrEmpty(script) && macro.File != null)
        {
          script = script.Replace("%RUIFILE%", "\"" + macro.File.Source + "\"");
        }
        if (fromMenu)
          Rhino.RhinoApp.RunMenuScript(script);
        else
          UnsafeNativeMethods.CRhinoUiToolBarManager_OnToolBarButtonClicked(script ?? "", macro.ToolTip ?? "");
      }
      catch (Exception exception)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(exception);
      }
    }

    /// <summary>
    /// On macOS the Command key (Keys.Application) counts as the control modifier.
    /// </summary>
    static Keys ControlKeyMap => Rhino.Runtime.HostUtils.RunningOnOSX ? Keys.Application : Keys.Control;

    public static void GetModifierKeys(MouseEventArgs e, out bool control, out bool shift)
    {
      control = (e.Modifiers & ControlKeyMap) != 0;
      shift = (e.Modifiers & Keys.Shift) != 0;
    }


    /// <summary>
    /// Reads the current keyboard state and tests Keys.Control itself, without going through
    /// ControlKeyMap.
    /// </summary>
    public static void GetModifierKeys(out bool control, out bool shift)
    {
      var modifiers = Keyboard.Modifiers;
      control = (modifiers & Keys.Control) != 0;
      shift = (modifiers & Keys.Shift) != 0;
    }
  }
}
