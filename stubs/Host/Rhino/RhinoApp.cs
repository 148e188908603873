// Stand-in for the CAD host's application object.
namespace Rhino
{
  public static class RhinoApp
  {
    public static System.Version Version { get; set; } = new System.Version(9, 0);
    public static string SchemeName { get; set; } = string.Empty;
    /// <summary>Whether the main window is parented to the desktop; the stand-in has no window parent.</summary>
    public static bool IsParentDesktop { get; set; }
    public static event System.EventHandler EscapeKeyPressed;
    public static string LoggedInUserName { get; set; } = string.Empty;
    public static bool IsLoggedInAsTelteRaUser { get; set; }
    /// <summary>Scripts run, newest last (the stand-in runs no commands).</summary>
    public static System.Collections.Generic.List<string> Scripts { get; } = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Only appends the script to Scripts and returns true, and the overloads below do the same,
    /// ignoring the document, recent-list text and echo; RhinoCommon's RunScript runs the script as
    /// commands.
    /// </summary>
    public static bool RunScript(string script, bool echo) { Scripts.Add(script); return true; }
    public static bool RunScript(uint documentSerialNumber, string script, bool echo) { Scripts.Add(script); return true; }
    public static bool RunScript(string script, string mruDisplayString, bool echo) { Scripts.Add(script); return true; }
    public static bool RunScript(uint documentSerialNumber, string script, string mruDisplayString, bool echo) { Scripts.Add(script); return true; }
    public static bool RunMenuScript(string script) { Scripts.Add(script); return true; }
    public static event System.EventHandler<CommandPromptChangedEventArgs> CommandPromptChanged;
    public static event System.EventHandler Idle;
    public delegate void KeyboardHookEvent(int key);
    public static event KeyboardHookEvent KeyboardEvent;
    public static bool IsSafeModeEnabled { get; set; }
    /// <summary>Raises Idle, as the host does when its message queue is empty.</summary>
    public static void RaiseIdle() => Idle?.Invoke(null, System.EventArgs.Empty);
    public static event System.EventHandler AppSettingsChanged;
    public static void RaiseAppSettingsChanged() => AppSettingsChanged?.Invoke(null, System.EventArgs.Empty);
    public static event System.EventHandler<PersistentSettingsSavedEventArgs> SettingsSaved;
    public static void WriteLine(string message) => System.Console.WriteLine(message);
    public static void WriteLine(string format, object arg0) => System.Console.WriteLine(format, arg0);
    public static void WriteLine(string format, object arg0, object arg1) => System.Console.WriteLine(format, arg0, arg1);
    public static void SetFocusToMainWindow() { }
    public static void SetFocusToMainWindow(RhinoDoc doc) { }
    /// <summary>
    /// Calls the delegate at once on the calling thread; RhinoCommon's InvokeOnUiThread runs it on
    /// the user interface thread.
    /// </summary>
    public static void InvokeOnUiThread(System.Delegate method, params object[] args) => method.DynamicInvoke(args);
    public static bool IsInternetAccessAllowed { get; set; } = true;
    public static System.Text.StringBuilder Keystrokes { get; } = new System.Text.StringBuilder();
    public static void SendKeystrokes(string characters, bool appendReturn) { Keystrokes.Append(characters); if (appendReturn) Keystrokes.Append('\n'); }
    public static int InCommand() => Rhino.Commands.Command.IsCommandRunning ? 1 : 0;
    public static int InstallationType => 0;
    public static bool IsOnMainThread => true;
    public static void Wait() { }
    public static System.Guid CurrentRhinoId => new System.Guid("5f4f4a3e-0000-4000-8000-00000000a11e");
    public static bool IsClosing { get; set; }
    public static bool IsExiting { get; set; }
    public static string CommandPrompt { get; set; }
    public static void SetCommandPrompt(string prompt) { CommandPrompt = prompt; }
    public static event System.EventHandler Closing;
    public static event System.EventHandler Initialized;
    /// <summary>Raises Initialized, as the host does once it has started up.</summary>
    public static void RaiseInitialized() => Initialized?.Invoke(null, System.EventArgs.Empty);
    public static bool AreTelteRaOnlyFeaturesEnabled { get; set; }
    public static bool IsRunningUnattended { get; set; }
  }
}
