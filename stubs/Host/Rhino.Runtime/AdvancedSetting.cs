// Stand-in for the CAD host's advanced settings read through the native core.
namespace Rhino.Runtime
{
  public enum AdvancedSetting { ExpandTabKey = 0, TabstopSize = 1, UseLegacyToolbarPlatformsAndDocking = 2, FontSubstitution = 3, UseRightAlignedDraggers = 4 }
}
