/*
 * Installs a package through pip into a CPython environment. The package's embedded resource is
 * extracted, along with any required packages built for the current architecture, and all
 * extracted paths go to a single pip install call. Calls made with a runtime are sent either to
 * the runtime's site-packages environment or to its site-support environment, as
 * DeployToSitePackages chooses. EnvVars entries are copied into the pip process's start info
 * before it runs.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Rhino.Runtime.Code.Environments;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
    public abstract class CPythonSupportPackage : CPythonEmbeddedPackage
    {
        /// <summary>
        /// False both for a null array and for an empty one, so the loop and the pip flag below
        /// treat the two cases alike.
        /// </summary>
        public bool HasRequiredPackages => RequiredPackages is not null && RequiredPackages.Length > 0;

        public CPythonEmbeddedPackage[] RequiredPackages { get; } = System.Array.Empty<CPythonEmbeddedPackage>();

        public IDictionary<string, string> EnvVars { get; } = new Dictionary<string, string>();

        public bool DeployToSitePackages { get; }

        protected CPythonSupportPackage(string key, CPythonEmbeddedPackage[] required, TargetArchitecture arch, bool useSitePackages) : base(key, key, arch)
        {
            RequiredPackages = required;
            DeployToSitePackages = useSitePackages;
        }

        public override bool IsInstalled(CPythonRuntime runtime)
        {
            return IsInstalled(GetTargetEnviron(runtime));
        }

        /// <summary>
        /// The package counts as present when the environment holds either a folder or a
        /// single-module file of that name. For a directory name of abc, that means either abc/ or
        /// abc.py under env.Location.
        /// </summary>
        public override bool IsInstalled(CPythonEnviron env)
        {
            string directoryName = DirectoryName ?? Id;
            string dir = Path.Combine(env.Location, directoryName);
            string file = Path.Combine(env.Location, $"{directoryName}.py");
            return Directory.Exists(dir) || File.Exists(file);
        }

        protected override PackageResult Deploy(CPythonRuntime runtime)
        {
            return Deploy(GetTargetEnviron(runtime));
        }

        protected override PackageResult Remove(CPythonRuntime runtime)
        {
            return Remove(GetTargetEnviron(runtime));
        }

        protected override PackageResult Deploy(CPythonEnviron env)
        {
            List<string> toInstall = new List<string>();

            var install = Extract();
            if (install.Success)
            {
                toInstall.Add(install.Value);

                // Required packages are only extracted here and are not deployed on their own, so
                // they go into the same pip call. Ones whose CanInstall is false are left out
                // without notice, and an extraction failure aborts before pip runs. Only this
                // package's EnvVars reach the pip process.
                if (HasRequiredPackages)
                {
                    foreach (var item in RequiredPackages.Where(p => p.CanInstall))
                    {
                        var res = item.Extract();
                        if (res.Success) { toInstall.Add(res.Value); }
                        else { return PackageResult.FailWith(res); }
                    }
                }

                // Each path is wrapped in double quotes so that a path with spaces stays a single
                // argument; two packages give "a" "b".
                var result = env.PIPInstall(string.Join(" ", toInstall.Select(p => $"\"{p}\"")), null, !HasRequiredPackages, ConfigEnvVars);


                // Exit code 0 turns the trimmed standard output into the success message; any
                // other code reports the trimmed standard error.
                if (result.ExitCode == 0)
                {
                    return PackageResult.Succeed(result.Output.Trim());
                }
                else
                {
                    return PackageResult.Fail(result.Error.Trim(), null);
                }
            }
            else
            {
                return PackageResult.FailWith(install);
            }
        }

        protected override PackageResult Remove(CPythonEnviron env)
        {
            throw new System.NotSupportedException();
        }


        private CPythonEnviron GetTargetEnviron(CPythonRuntime runtime)
        {
            return DeployToSitePackages ? runtime.Environs.SitePackagesEnv : runtime.SiteSupportEnv;
        }

        private void ConfigEnvVars(ProcessStartInfo startInfo)
        {
            foreach (var env in EnvVars)
            {
                startInfo.EnvironmentVariables[env.Key] = env.Value;
            }
        }
    }
}
