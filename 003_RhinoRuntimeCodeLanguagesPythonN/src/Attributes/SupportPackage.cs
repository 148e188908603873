/*
 * Installs a support package into the runtime's site-support environment with pip. Deploy extracts
 * this package's embedded resource and those of its installable required packages, then hands
 * every extracted path to a single pip install call, with EnvVars applied to that process.
 * IsInstalled treats the package as present when a directory or .py module named after
 * DirectoryName, or Id when that is null, exists in the environment's location.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using Rhino.Runtime.Code.Environments;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
  public abstract class SupportPackage : CPythonEmbeddedPackage
  {
    /// <summary>
    /// The null check covers a null array passed to a constructor, which would replace the empty
    /// default.
    /// </summary>
    public bool HasRequiredPackages => RequiredPackages != null && RequiredPackages.Length > 0;
    public CPythonEmbeddedPackage[] RequiredPackages { get; } = Array.Empty<CPythonEmbeddedPackage>();
    /// <summary>
    /// Empty by default. ConfigEnvVars copies each entry onto the pip process environment,
    /// overriding any variable with the same name.
    /// </summary>
    public IDictionary<string, string> EnvVars { get; } = new Dictionary<string, string>();
    
    protected SupportPackage(string id, CPythonEmbeddedPackage[] required, TargetArchitecture arch) : base(id, arch)
    { RequiredPackages = required; }

    protected SupportPackage(string id, string dirName, CPythonEmbeddedPackage[] required, TargetArchitecture arch) : base(id, dirName, arch)
    { RequiredPackages = required; }

    public override bool IsInstalled(CPythonRuntime runtime)
    {
      CPythonEnviron siteSupportEnv = runtime.SiteSupportEnv;
      // For example, Id "foo" with no DirectoryName checks both <env>/foo and <env>/foo.py.
      string name = (DirectoryName ?? Id);
      string dirLocation = Path.Combine(siteSupportEnv.Location, name);
      string fileLocation = Path.Combine(siteSupportEnv.Location, name + ".py");

      return Directory.Exists(dirLocation) || File.Exists(fileLocation);
    }

    /// <summary>
    /// The runtime-level overloads delegate to the environment overloads, using
    /// runtime.SiteSupportEnv.
    /// </summary>
    protected override PackageResult Deploy(CPythonRuntime runtime) => Deploy(runtime.SiteSupportEnv);
    protected override PackageResult Remove(CPythonRuntime runtime) => Remove(runtime.SiteSupportEnv);

    protected override PackageResult Deploy(CPythonEnviron env)
    {
      List<string> paths = new List<string>();

      // This package's own extraction must succeed before any dependency is processed, and its
      // path comes first in the pip argument list.
      ExtractResult result = Extract();
      if(result.Success) 
      { paths.Add(result.Value); }
      else 
      { return PackageResult.FailWith(result); }

      if(HasRequiredPackages)
      {
        // Required packages whose CanInstall is false are skipped. The first failed extraction
        // aborts the deploy before pip runs.
        foreach(CPythonEmbeddedPackage package in RequiredPackages.Where(p => p.CanInstall))
        {
          ExtractResult packageResult = package.Extract();
          if (packageResult.Success)
          { paths.Add(packageResult.Value); }
          else
          { return PackageResult.FailWith(packageResult); }
        }
      }

      // Each path is double-quoted and the paths are joined with spaces, so paths a and b become
      // "a" "b". The third argument is true only when there are no required packages.
      ProcessResult processResult = env.PIPInstall(string.Join(" ", paths.Select(p => $"\"{p}\"")), null, !HasRequiredPackages, ConfigEnvVars);
      // Success depends only on a zero exit code. The trimmed standard output or standard error
      // becomes the result message.
      return processResult.ExitCode == 0
        ? PackageResult.Succeed(processResult.Output.Trim())
        : PackageResult.Fail(processResult.Error.Trim());
    }

    private void ConfigEnvVars(ProcessStartInfo startInfo)
    {
      foreach(KeyValuePair<string, string> pair in EnvVars)
      { startInfo.EnvironmentVariables[pair.Key] = pair.Value; }
    }
  }
}
