namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Diagnostic messages of the tab panel code; debug messages go to the debugger output.
  /// </summary>
  internal static class Log
  {
    public static void Debug(string message) => System.Diagnostics.Debug.WriteLine(message, "Rhino.UI.TabPanels");
  }
}
