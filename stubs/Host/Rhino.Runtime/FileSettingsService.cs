// Stand-in for the CAD host's settings-file service: whether writing settings out is suppressed.
namespace Rhino.Runtime
{
  public static class FileSettingsService
  {
    public static bool PreventSettingsWriteOut { get; set; }
  }
}
