// Stand-in for the CAD host's command.
namespace Rhino.Commands
{
  public abstract class Command
  {
    public delegate Result RunCommandDelegate(RhinoDoc doc, RunMode mode, object data);
    /// <summary>Runs the function as a command, interactively.</summary>
    public static Result RunProxyCommand(RunCommandDelegate commandCallback, RhinoDoc doc, object data) => commandCallback(doc, RunMode.Interactive, data);
    /// <summary>Names of the commands the host knows (none are registered in the stand-in unless added).</summary>
    public static System.Collections.Generic.List<string> RegisteredCommandNames { get; } = new System.Collections.Generic.List<string>();
    public static string[] GetCommandNames(bool english, bool loaded) => RegisteredCommandNames.ToArray();
    /// <summary>A command name is letters, digits and underscores, not starting with a digit.</summary>
    public static bool IsValidCommandName(string name)
    {
      if (string.IsNullOrEmpty(name) || char.IsDigit(name[0])) return false;
      foreach (var c in name) if (!char.IsLetterOrDigit(c) && c != '_') return false;
      return true;
    }
    /// <summary>True while a command runs (set by the host example or a test).</summary>
    public static bool IsCommandRunning { get; set; }
    public static bool InCommand() => IsCommandRunning;
    public static event System.EventHandler<CommandEventArgs> BeginCommand;
    public static event System.EventHandler<CommandEventArgs> EndCommand;
    /// <summary>Raises BeginCommand, as the host does when it starts a command.</summary>
    public static void RaiseBeginCommand(CommandEventArgs e) => BeginCommand?.Invoke(null, e);
    static readonly System.Collections.Generic.Dictionary<string, System.Guid> g_command_ids = new System.Collections.Generic.Dictionary<string, System.Guid>(System.StringComparer.OrdinalIgnoreCase);
    /// <summary>The id of a known command (each registered name gets one when first looked up); Guid.Empty for an unknown name.</summary>
    public static System.Guid LookupCommandId(string name, bool searchForEnglishName)
    {
      var registered = name == null ? null : RegisteredCommandNames.Find(n => string.Equals(n, name, System.StringComparison.OrdinalIgnoreCase));
      if (registered == null) return System.Guid.Empty;
      if (!g_command_ids.TryGetValue(registered, out var id)) g_command_ids[registered] = id = System.Guid.NewGuid();
      return id;
    }
    /// <summary>The name of the command with that id, or null.</summary>
    public static string LookupCommandName(System.Guid commandId, bool englishName) { foreach (var pair in g_command_ids) if (pair.Value == commandId) return pair.Key; return null; }
    public static string GetCommandContextHelpUrl(System.Guid commandId) => string.Empty;
    public static Style GetCommandStyle(System.Guid commandId) => Style.None;
  }
}
