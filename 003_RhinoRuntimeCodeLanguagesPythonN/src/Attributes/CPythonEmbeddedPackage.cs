/*
 * Base class for packages that are embedded as resources and installed into a CPython runtime or
 * into one of its environments. Subclasses supply three things for each kind of target: the
 * install check, the deployment and the removal. The public Install methods wrap these. They
 * return a skip result when the package is already present or when it is built for another
 * processor architecture, and otherwise they call Deploy. Uninstall skips when the package is not
 * present and otherwise calls Remove. DirectoryName defaults to the package id and names the
 * folder that a subclass looks for or writes to.
 */
using Rhino.Runtime.Code.Attributes;
using Rhino.Runtime.Code.Authentication;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Exceptions;
using Rhino.Runtime.Code.Extensions;
using Rhino.Runtime.Code.Serialization;
using Rhino.Runtime.Code.Storage;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
    public abstract class CPythonEmbeddedPackage : EmbeddedPackage
    {
        public abstract bool IsInstalled(CPythonRuntime runtime);

        public abstract bool IsInstalled(CPythonEnviron env);

        protected abstract PackageResult Deploy(CPythonRuntime runtime);

        protected abstract PackageResult Deploy(CPythonEnviron env);

        protected abstract PackageResult Remove(CPythonRuntime runtime);

        protected abstract PackageResult Remove(CPythonEnviron env);

        /// <summary>
        /// This is the folder name used by subclasses. The two base constructors set it to Id, and
        /// the dirName overloads replace it after they chain to them.
        /// </summary>
        public string DirectoryName { get; protected set; }

        public CPythonEmbeddedPackage(string id, string key, TargetArchitecture arch) : base(id, typeof(CPythonEmbeddedPackage).Assembly, key)
        {
            DirectoryName = Id;
            Architecture = arch;
        }

        public CPythonEmbeddedPackage(Assembly assembly, string id, string key, TargetArchitecture arch) : base(id, assembly, key)
        {
            DirectoryName = Id;
            Architecture = arch;
        }

        public CPythonEmbeddedPackage(string id, string key, string dirName, TargetArchitecture arch) : this(id, key, arch)
        {
            DirectoryName = dirName;
        }

        public CPythonEmbeddedPackage(Assembly assembly, string id, string key, string dirName, TargetArchitecture arch) : this(assembly, id, key, arch)
        {
            DirectoryName = dirName;
        }

        /// <summary>
        /// True for TargetArchitecture.Any, or when the numeric value of Architecture equals that
        /// of the running process's architecture. Install checks it only after IsInstalled, so an
        /// installed package reports the installed skip even on a mismatched platform.
        /// </summary>
        public bool CanInstall => Architecture == TargetArchitecture.Any || (int)Architecture == (int)RuntimeInformation.ProcessArchitecture;

        public PackageResult Install(CPythonRuntime runtime)
        {
            if (IsInstalled(runtime))
            {
                return PackageResult.Skip($"Skipped already installed package \"{this}\"");
            }

            if (!CanInstall)
            {
                return PackageResult.Skip($"""Skipped installing package "{this}"({Architecture}) for {RuntimeInformation.ProcessArchitecture} platform""");
            }

            return Deploy(runtime);
        }

        public PackageResult Install(CPythonEnviron env)
        {
            if (IsInstalled(env))
            {
                return PackageResult.Skip($"Skipped already installed package \"{this}\"");
            }

            if (!CanInstall)
            {
                return PackageResult.Skip($"""Skipped installing package "{this}"({Architecture}) for {RuntimeInformation.ProcessArchitecture} platform""");
            }

            return Deploy(env);
        }

        public PackageResult Uninstall(CPythonRuntime runtime)
        {
            if (!IsInstalled(runtime))
            {
                return PackageResult.Skip($"Skipped already uninstalled package \"{this}\"");
            }

            return Remove(runtime);
        }

        /// <summary>
        /// The resource key is used as the display name in every skip message above.
        /// </summary>
        public override string ToString()
        {
            return ResourceKey;
        }
    }
}
