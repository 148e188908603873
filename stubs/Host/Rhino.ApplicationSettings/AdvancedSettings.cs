// Stand-in for the CAD host's advanced settings.
namespace Rhino.ApplicationSettings
{
  public class AdvancedSettings
  {
  }
}
