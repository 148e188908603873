using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels
{
  internal static class SecretMethods
  {
    /// <summary>
    /// Execute a script on the toolbar. If user has set the "CommandEcho" setting,
    /// it will be shown in command history. If no script, but a ToolTip is available, the tooltip will we rendered as
    /// a command in the history.
    /// </summary>
    public static bool RunToolbarScript(string script, string tooltip)
    {
      // A null or empty script returns false before the native manager is called, so the tooltip
      // alone never runs anything.
      if (string.IsNullOrEmpty(script))
          return false;
      try
      {
        // The native call takes an empty string in place of a null tooltip.
        return global::UnsafeNativeMethods.CRhinoUiToolBarManager_OnToolBarButtonClicked(script, tooltip ?? string.Empty);
      }
      catch
      {
        // Any exception from the native call falls back to running the script through
        // RhinoApp.RunScript.
        return RhinoApp.RunScript(script, true);
      }
    }
  }
}
