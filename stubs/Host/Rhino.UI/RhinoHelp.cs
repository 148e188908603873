// Stand-in for the CAD host's the host's help viewer.
namespace Rhino.UI
{
  public static class RhinoHelp
  {
    /// <summary>Topics shown, newest last.</summary>
    public static System.Collections.Generic.List<string> Shown { get; } = new System.Collections.Generic.List<string>();
    public static bool Show(string helpUrl) { Shown.Add(helpUrl); return true; }
  }
}
