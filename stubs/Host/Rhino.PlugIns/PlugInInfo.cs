// Stand-in for the CAD host's description of an installed plug-in.
namespace Rhino.PlugIns
{
  using System;
  public class PlugInInfo
  {
    /// <summary>
    /// A fresh random id per instance unless set, where RhinoCommon reports the installed plug-in's
    /// own id.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; } = string.Empty;
    public string FileName { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string Organization { get; set; } = string.Empty;
    public string Address { get; set; } = string.Empty;
    public string Country { get; set; } = string.Empty;
    public string Phone { get; set; } = string.Empty;
    public string Fax { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string WebSite { get; set; } = string.Empty;
    public string UpdateUrl { get; set; } = string.Empty;
    public string RegistryPath { get; set; } = string.Empty;
    public string[] CommandNames { get; set; } = new string[0];
    public string[] FileTypeDescriptions { get; set; } = new string[0];
    public PlugInType PlugInType { get; set; } = PlugInType.Utility;
    public PlugInLoadTime PlugInLoadTime { get; set; } = PlugInLoadTime.WhenNeeded;
    public bool IsLoaded { get; set; }
    public bool ShipsWithRhino { get; set; }
    public bool IsDotNet { get; set; } = true;
    public bool LoadProtected { get; set; }
    public bool LoadSilently { get; set; }
    public bool IsLoadProtected(out bool loadSilently) { loadSilently = LoadSilently; return LoadProtected; }
    /// <summary>
    /// No icon here, unlike RhinoCommon.
    /// </summary>
    public System.Drawing.Bitmap Icon(System.Drawing.Size size) => null;
  }
}
