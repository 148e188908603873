/*
 * Plain records for JSON: the host architecture (written as the enum name, X64 by default),
 * package id and version pairs, and stub targets that each list the assemblies, by name and
 * version, whose stubs were already generated.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;


namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// Specifics about the host machine architecture.
  /// </summary>
  public class MachineInfo
  {
    /// <summary>
    /// OS architecture.
    /// </summary>
    [JsonPropertyName("arch")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public Architecture Architecture { get; set; } = Architecture.X64;
  }

  public class PackageInfo
  {
    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("version")]
    public string Version { get; set; }

    public PackageInfo() { }

    /// <summary>
    /// Copies the attribute's id and turns its version object into text for JSON.
    /// </summary>
    public PackageInfo(Attributes.CPythonRuntimePackage package)
    {
      Id = package.Id;
      Version = package.Version.ToString();
    }
  }

  public class StubTarget
  {
    [JsonPropertyName("name")]
    public string Name { get; set; }

    /// <summary>
    /// Starts empty so a new target can be appended to at once.
    /// </summary>
    [JsonPropertyName("stubs")]
    public List<StubInfo> Stubs { get; set; } = new List<StubInfo>();
  }

  public class StubInfo
  {
    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("version")]
    public string Version { get; set; }
  }
}
