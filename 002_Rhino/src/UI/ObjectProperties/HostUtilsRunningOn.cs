/*
 * Reads the host operating system checks once, when the class is first used, and keeps them as
 * static flags.
 */
using Rhino.Runtime;

namespace Rhino.UI.ObjectProperties
{
    internal static class HostUtilsRunningOn
    {
        public static bool OSX { get; } = HostUtils.RunningOnOSX;

        public static bool Windows { get; } = HostUtils.RunningOnWindows;
    }
}
