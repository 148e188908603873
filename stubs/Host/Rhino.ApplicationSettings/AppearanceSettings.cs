// Stand-in for the CAD host's appearance settings.
namespace Rhino.ApplicationSettings
{
  public static class AppearanceSettings
  {
  }
}
