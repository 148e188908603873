// Stand-in for the CAD host's help viewer: remembers the topics asked for.
namespace Rhino
{
  public static class RhinoHelp
  {
    public static System.Collections.Generic.List<string> Shown { get; } = new System.Collections.Generic.List<string>();
    public static bool Show(string helpUrl) { Shown.Add(helpUrl); return true; }
  }
}
