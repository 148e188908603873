// Stand-in for the CAD host's general settings.
namespace Rhino.ApplicationSettings
{
  public static class GeneralSettings
  {
    public static bool AutoUpdateCommandHelp { get; set; }
  }
}
