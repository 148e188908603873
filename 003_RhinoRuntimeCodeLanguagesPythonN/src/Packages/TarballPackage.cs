/*
 * Builds a support package from a tarball resource key of the form name-version; for example,
 * "foo-1.2" gives Id foo and version 1.2. Required keys become nested TarballPackages, and
 * "NAME=VALUE" strings fill EnvVars for the pip run.
 */
using System;
using System.IO.Compression;
using System.Linq;

using Rhino.Runtime.Code.Environments;

namespace Rhino.Runtime.Code.Languages.PythonNet.Packages
{
  public class TarballPackage : CPythonSupportPackage
  {
    public TarballPackage(
      string key, string dirName = default,
      string[] required = default, string[] envvars = default,
      TargetArchitecture arch = TargetArchitecture.None, bool useSitePackages = false
    ) : base(key, CreateRequired(required), arch, useSitePackages)
    {
      var split = key.Split('-');

      // A name containing its own dash, e.g. "my-pkg-1.0", splits into three parts and throws.
      if (split.Length != 2) throw new System.Exception($"Bad tarball resource name");

      Id = split[0];
      DirectoryName = dirName ?? Id;
      Version = new PackageVersion(split[1]);

      if (envvars is { Length: > 0 })
      {
        foreach (string envvar in envvars)
        {
          // Entries without exactly one '=' are ignored, e.g. "A=B=C" or "A".
          string[] e = envvar.Split('=');
          if (e.Length == 2) EnvVars[e[0]] = e[1];
        }
      }
    }

    private static CPythonEmbeddedPackage[] CreateRequired(string[] dependents = default)
    {
      return dependents == default ? []
        : dependents.Select(d => new TarballPackage(d)).ToArray();
    }
  }
}
