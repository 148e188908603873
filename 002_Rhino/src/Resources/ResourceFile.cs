/*
 * Describes one embedded image resource together with its Windows, Mac, dark-mode and scaled
 * variants, which the manifest readers fill in. GetOsKey picks which variant name to load for a
 * given dark-mode flag, and OsKey does the same using the host's current dark mode.
 */
using System.Collections.Generic;
using Rhino.Runtime;

namespace Rhino.Resources
{
  internal class ResourceFile
  {
    public List<string> ScalePropertyNames { get; } = new List<string>();

    internal ResourceFile(string resourceName)
    {
      ResourceName = resourceName;
    }

    internal ResourceFile(string resourceName, string propertyName, bool obsolete)
    {
      ResourceName = resourceName;
      PropertyName = propertyName;
      Obsolete = obsolete;
    }

    public override string ToString()
    {
      return ResourceName;
    }

    public string ResourceName { get; }

    public string PropertyName { get; }

    public bool Obsolete { get; }

    public string WindowsResourceName { get; internal set; }

    public string MacResourceName { get; internal set; }

    public string DarkModeResourceName { get; internal set; }

    public string OsKey
    {
      get
      {
        var osKey = HostUtils.RunningOnWindows ? WindowsResourceName : MacResourceName;
        if (HostUtils.RunningInDarkMode && !string.IsNullOrEmpty(DarkModeResourceName))
          return DarkModeResourceName;
        return osKey;
      }
    }

    /// <summary>
    /// A dark-mode name wins when darkMode is true and one exists. Otherwise the Windows name is
    /// returned on Windows and the Mac name elsewhere, and either may be null, meaning no variant.
    /// </summary>
    public string GetOsKey(bool darkMode)
    {
      var osKey = HostUtils.RunningOnWindows ? WindowsResourceName : MacResourceName;
      if (darkMode && !string.IsNullOrEmpty(DarkModeResourceName))
        return DarkModeResourceName;
      return osKey;
    }
  }
}
