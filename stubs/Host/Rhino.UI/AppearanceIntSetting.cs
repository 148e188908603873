// Stand-in for the CAD host's ids of the integer appearance settings kept by its native core.
namespace Rhino.UI
{
  public enum AppearanceIntSetting
  {
    StatusBarInfoPaneMode = 0,
  }
}
