/*
 * Decides whether content marked with a FilePlatform can be used on the running system.
 */
using System;
using System.Xml.Serialization;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  internal static class PlatformExtensions
  {
    /// <summary>
    /// None gives false and All gives true. Win, Mac and Linux give true only when Current.OS
    /// matches, and any other value falls through to false.
    /// </summary>
    public static Boolean IsAvailable(this FilePlatform platform)
    {
      if (platform == FilePlatform.None)
      {
        return false;
      }

      switch (platform)
      {
        case FilePlatform.All:
          return true;

        case FilePlatform.Win:
          if (Current.OS == OS.Windows)
          {
            return true;
          }
          break;

        case FilePlatform.Mac:
          if (Current.OS == OS.OSX)
          {
            return true;
          }
          break;

        case FilePlatform.Linux:
          if (Current.OS == OS.Linux)
          {
            return true;
          }
          break;
      }

      return false;
    }

  }
}
