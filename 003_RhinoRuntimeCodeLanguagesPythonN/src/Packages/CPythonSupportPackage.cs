/*
 * Installs an embedded package archive into a CPython environment by running pip on its extracted
 * file. Any required embedded packages that match the process architecture are extracted and
 * handed to the same pip run. Runtime-level calls resolve to the runtime's SiteSupport environ, or
 * to SitePackages when DeployToSitePackages is set, and then delegate to the environ overloads.
 * Installed state comes from looking up the directory name as a package spec in the environ, and
 * removal always fails. EnvVars entries are copied into the pip process's environment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Storage;

namespace Rhino.Runtime.Code.Languages.PythonNet.Packages
{
  public abstract class CPythonSupportPackage : CPythonEmbeddedPackage
  {
    public bool HasRequiredPackages => RequiredPackages is { Length: > 0 };
    public bool DeployToSitePackages { get; }

    public CPythonEmbeddedPackage[] RequiredPackages { get; } = [];

    public IDictionary<string, string> EnvVars { get; } = new Dictionary<string, string>();

    protected CPythonSupportPackage(
      string key,
      CPythonEmbeddedPackage[] required, TargetArchitecture arch, bool useSitePackages
    ) : base(key, key, arch)
    {
      RequiredPackages = required;
      DeployToSitePackages = useSitePackages;
    }

    public override bool IsInstalled(CPythonRuntime runtime) => IsInstalled(GetTargetEnviron(runtime));

    public override bool IsInstalled(CPythonEnviron env)
    {
      // Falls back to Id when DirectoryName is null; the key is matched as a package spec against
      // the environ.
      string key = DirectoryName ?? Id;
      return env.Contains(new PackageSpec(key));
    }

    protected override Result Deploy(CPythonRuntime runtime) => Deploy(GetTargetEnviron(runtime));
    protected override Result Remove(CPythonRuntime runtime) => Remove(GetTargetEnviron(runtime));

    protected override Result Deploy(CPythonEnviron env)
    {
      PackageExtractResult exresult = Extract();

      if (exresult.Success)
      {
        List<string> toInstall = [exresult.Value];

        if (HasRequiredPackages)
        {
          // Required packages built for another architecture are skipped. The first failed
          // extraction returns its result, so pip never runs.
          foreach (CPythonEmbeddedPackage required in RequiredPackages.Where(p => p.CanInstall))
          {
            PackageExtractResult exrequired = required.Extract();

            if (exrequired.Success)
              toInstall.Add(exrequired.Value);
            else
              return exrequired;
          }
        }

        // The flag is true only when there are no required packages. Each extracted path is quoted
        // so that a path with spaces stays one argument, e.g. the base arguments followed by
        // "a.whl" "b.whl".
        StringBuilder pipArgs = new StringBuilder(env.GetPipInstallArguments(!HasRequiredPackages));
        _ = pipArgs.Append(' ');
        _ = pipArgs.Append(string.Join(" ", toInstall.Select(p => $"\"{p}\"")));
        ProcessResult result = env.RunPip(pipArgs.ToString(), config: ConfigEnvVars);

        if (result.ExitCode == 0)
          return Result.Succeed(result.Output.Trim());

        return Result.Fail(result.Error.Trim());
      }

      return exresult;
    }

    protected override Result Remove(CPythonEnviron env) => Result.Fail("Removing support packages is not supported");

    private CPythonEnviron GetTargetEnviron(CPythonRuntime runtime)
    {
      return DeployToSitePackages is false ? runtime.Environs.SiteSupport : runtime.Environs.SitePackages;
    }

    private void ConfigEnvVars(ProcessStartInfo startInfo)
    {
      // Each value replaces any inherited variable of the same name in the pip process.
      foreach (var envvar in EnvVars)
        startInfo.EnvironmentVariables[envvar.Key] = envvar.Value;
    }
  }
}
