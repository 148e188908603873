/*
 * Builds a support package from a wheel resource key that splits on '-' into exactly five parts,
 * taking Id from the first part and the version from the second. Architecture is set from an
 * _x86_64, _amd64 or _arm64 marker in the key; otherwise the passed value is kept. Required keys
 * become nested WheelPackages, which infer their own architecture, and "NAME=VALUE" strings fill
 * EnvVars.
 */
using System;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Serialization;

namespace Rhino.Runtime.Code.Languages.PythonNet.Packages
{
  public sealed class WheelPackage : CPythonSupportPackage
  {
    public WheelPackage(
      string key, string dirName = default,
      string[] required = default, string[] envvars = default,
      TargetArchitecture arch = TargetArchitecture.None, bool useSitePackages = false
    ) : base(key, CreateRequired(required), arch, useSitePackages)
    {
      var split = key.Split('-');

      // For example, "foo-1.0-cp39-cp39-win_amd64" has five parts and gives Id foo, version 1.0
      // and architecture X64.
      if (split.Length != 5) throw new System.Exception($"Bad wheel resource name");

      Id = split[0];
      DirectoryName = dirName ?? Id;
      Version = new PackageVersion(split[1]);

      if (key.Contains("_x86_64") || key.Contains("_amd64")) Architecture = TargetArchitecture.X64;
      else if (key.Contains("_arm64")) Architecture = TargetArchitecture.Arm64;


      if (envvars is { Length: > 0 })
      {
        foreach (string envvar in envvars)
        {
          string[] e = envvar.Split('=');
          // Entries without exactly one '=' are ignored.
          if (e.Length == 2) EnvVars[e[0]] = e[1];
        }
      }
    }

    private static CPythonEmbeddedPackage[] CreateRequired(string[] dependents = default)
    {
      return dependents == default ? []
        : dependents.Select(d => new WheelPackage(d)).ToArray();
    }
  }
}
