// Stand-in for the CAD host's command-line getters.
namespace Rhino.Input
{
  public static class RhinoGet
  {
    public static bool InGetPoint(RhinoDoc doc) => doc != null && doc.InGetPoint;
    public static Rhino.UI.LocalizeStringPair StringToCommandOptionName(string english, string local) => new Rhino.UI.LocalizeStringPair(english, local);
    /// <summary>The text with the characters a command-line option name cannot hold removed.</summary>
    public static string StringToCommandOptionName(string stringToConvert) => new string(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(stringToConvert ?? string.Empty, c => char.IsLetterOrDigit(c) || c == '_')));
    /// <summary>File names the scripted file prompts return, oldest first (the stand-in has no command line).</summary>
    public static System.Collections.Generic.Queue<string> ScriptedFileNames { get; } = new System.Collections.Generic.Queue<string>();
    public static string GetFileNameScripted(Rhino.Input.Custom.GetFileNameMode mode, string defaultName) => ScriptedFileNames.Count > 0 ? ScriptedFileNames.Dequeue() : null;
    /// <summary>Headless host: no command line, so a get is cancelled and the value is left as it was.</summary>
    public static Rhino.Commands.Result GetString(string prompt, bool acceptNothing, ref string outputString) => Rhino.Commands.Result.Cancel;
    /// <summary>Headless host: no file dialog, so no file is chosen.</summary>
    public static string GetFileName(Rhino.Input.Custom.GetFileNameMode mode, string defaultName, string title, object parent) => null;
  }
}
