// Stand-in for the CAD host's usage-statistics switch.
namespace Rhino.UI
{
  public static class Analytics
  {
    public static bool UsageStatisticsEnabled { get; set; }
  }
}
