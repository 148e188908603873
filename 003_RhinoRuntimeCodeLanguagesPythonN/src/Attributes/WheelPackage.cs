/*
 * Attribute for an embedded wheel installed through pip. The constructor reads the id, the version
 * and the processor architecture from the wheel file name.
 */
using Rhino.Runtime.Code.Environments;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class WheelPackage : CPythonSupportPackage
    {
        public WheelPackage(string key, string dirName = null, string[] required = null, string[] envvars = null, TargetArchitecture arch = TargetArchitecture.Any, bool useSitePackages = false) : base(key, CreateRequired(required), arch, useSitePackages)
        {
            // Exactly five hyphen-separated parts are required. For example,
            // pkg-1.0-cp39-cp39-macosx_11_0_arm64.whl gives id pkg and version 1.0; any other
            // count throws.
            var items = key.Split(new char[] { '-' });
            if (items.Length != 5)
            {
                throw new Exception("Bad wheel resource name");
            }

            Id = items[0];
            DirectoryName = dirName ?? Id;
            Version = new PackageVersion(new PackageVersionSpec(items[1]));
            // Platform tags in the key override the arch argument: _x86_64 or _amd64 selects X64,
            // and _arm64 selects Arm64. Otherwise the value passed to the base constructor stays.
            if (key.Contains("_x86_64") || key.Contains("_amd64"))
            {
                Architecture = TargetArchitecture.X64;
            }
            else if (key.Contains("_arm64"))
            {
                Architecture = TargetArchitecture.Arm64;
            }
            if (envvars != null && envvars.Length > 0)
            {
                foreach (var envvar in envvars)
                {
                    var kvp = envvar.Split('=');
                    if (kvp.Length == 2)
                    {
                        EnvVars[kvp[0]] = kvp[1];
                    }
                }
            }
        }

        private static CPythonEmbeddedPackage[] CreateRequired(string[] dependents = null)
        {
            // Required keys become WheelPackage instances, so each one must itself be a valid
            // five-part wheel name.
            return dependents == null ? Array.Empty<WheelPackage>() : dependents.Select(d => new WheelPackage(d)).ToArray();
        }
    }
}
