// Stand-in for the CAD host's advanced settings.
namespace Rhino.ApplicationSettings
{
  public class AdvancedSettings
  {
    public static bool DarkMode { get; set; }
  }
}
