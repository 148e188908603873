/*
 * Attribute for an embedded tarball installed through pip. Its resource key holds the package id
 * and the version, separated by one hyphen.
 */
using System;
using System.Linq;
using System.Runtime.Versioning;
using Rhino.Runtime.Code.Environments;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class TarballPackage : CPythonSupportPackage
    {
        public TarballPackage(string key, string dirName = null, string[] required = null, string[] envvars = null, TargetArchitecture arch = TargetArchitecture.Any, bool useSitePackages = false) : base(key, CreateRequired(required), arch, useSitePackages)
        {
            // Exactly two parts are required. So abc-1.2 gives id abc and version 1.2, while a key
            // with no hyphen or with an extra one throws.
            var items = key.Split(new char[] { '-' });
            if (items.Length != 2)
            {
                throw new Exception("Bad tarball resource name");
            }

            Id = items[0];
            DirectoryName = dirName ?? Id;
            Version = new PackageVersion(new PackageVersionSpec(items[1]));
            // Each entry is split on '=', and only NAME=value with exactly one '=' is kept. An
            // entry such as A=b=c is dropped, and a repeated name keeps its last value.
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
            // Each required key becomes a TarballPackage with default options and is validated by
            // the same constructor.
            return dependents == null ? Array.Empty<TarballPackage>() : dependents.Select(d => new TarballPackage(d)).ToArray();
        }
    }
}
