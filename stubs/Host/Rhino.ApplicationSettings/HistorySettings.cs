// Stand-in for the CAD host's construction-history settings.
namespace Rhino.ApplicationSettings
{
  public static class HistorySettings
  {
    public static bool RecordingEnabled { get; set; }
    public static bool RecordNextCommand { get; set; }
    public static bool UpdateEnabled { get; set; } = true;
    public static bool ObjectLockingEnabled { get; set; }
    public static bool BrokenRecordWarningEnabled { get; set; } = true;
  }
}
