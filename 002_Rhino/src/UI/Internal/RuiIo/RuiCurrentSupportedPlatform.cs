/*
 * Decides whether a RUI item's platform flags apply to the running host. The host platform and the
 * legacy override setting are each read once, when the class is first used, and the override
 * accepts every item.
 */
using Rhino.Runtime;

namespace Rhino.UI.Internal.RuiIo
{
  internal static class RuiCurrentSupportedPlatform
  {
    public static RuiSupportedPlatform Platform { get; } =
      HostUtils.RunningOnOSX ? RuiSupportedPlatform.Mac : RuiSupportedPlatform.Windows;

    public static bool IgnorePlatormFlag { get; } =
      UnsafeNativeMethods.CRhAdvancedSettings_GetBool(AdvancedSetting.UseLegacyToolbarPlatformsAndDocking);

    public static bool IsSupported(RuiSupportedPlatform platform) =>
      IgnorePlatormFlag || (platform & Platform) != RuiSupportedPlatform.None;
  }
}
