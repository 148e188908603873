// Stand-in for the CAD host's application object.
namespace Rhino
{
  public static class RhinoApp
  {
    public static System.Version Version { get; set; } = new System.Version(9, 0);
    public static string SchemeName { get; set; } = string.Empty;
  }
}
