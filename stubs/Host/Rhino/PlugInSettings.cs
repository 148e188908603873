// Stand-in for the CAD host's plug-in settings helpers: the current scheme's part of the settings path.
namespace Rhino
{
  public static class PlugInSettings
  {
    /// <summary>The scheme's sub path; blank for the default scheme.</summary>
    public static string GetRhinoSchemeRegistryPath() => RhinoApp.SchemeName;
  }
}
