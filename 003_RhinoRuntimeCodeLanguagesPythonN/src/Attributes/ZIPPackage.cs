/*
 * Attribute for a zipped package that is unpacked directly into a folder of the CPython runtime
 * and recorded in the runtime's stored configuration. A package counts as installed only when an
 * equal configuration record exists and its folder is present. Deploy clears the folder and the
 * records for other versions, unpacks the archive, then adds a record and stores the configs.
 * Calls made with a single environment do nothing: the package is never reported as installed
 * there, and deploying or removing there succeeds with an empty message.
 */
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Exceptions;
using Rhino.Runtime.Code.Storage;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class ZIPPackage : CPythonEmbeddedPackage, IEquatable<RuntimePackageInfo>
    {
        /// <summary>
        /// A special case for prepackaged rhino packages.
        /// These packages are added by default, would not need to be re-deployed, and needs to be added to sys.path on boot.
        /// </summary>
        public static ZIPPackage FromRuntimePackage(RuntimePackage package)
        {
            // Uses the runtime package's assembly, id, resource key and architecture.
            return new ZIPPackage(package.Assembly, package.Id, package.ResourceKey, package.Architecture, addToSysPath: true);
        }

        public bool AddToSysPath { get; }

        /// <summary>
        /// The resource key is the id plus .zip, so id abc uses abc.zip. The version is that of the
        /// assembly defining this type.
        /// </summary>
        public ZIPPackage(string id, bool addToSysPath = false) : base(id, $"{id}.zip", TargetArchitecture.Any)
        {
            AddToSysPath = addToSysPath;

            // Get runtime assembly version
            Version = new PackageVersion(this.GetType().Assembly.GetName().Version);
        }

        public ZIPPackage(Assembly assembly, string id, string key, TargetArchitecture arch, bool addToSysPath = false) : base(assembly, id, key, arch)
        {
            AddToSysPath = addToSysPath;
        }

        public string GetPackagesPath(CPythonRuntime runtime)
        {
            // This is the folder under RuntimeDirectory named by DirectoryName, passed through
            // string.Normalize, which applies Unicode normalization form C.
            return Path.Combine(runtime.RuntimeDirectory, DirectoryName).Normalize();
        }

        public override bool IsInstalled(CPythonRuntime runtime)
        {
            return runtime.Configs.Packages.Any(p => Equals(p)) && Directory.Exists(GetPackagesPath(runtime));
        }

        public override bool IsInstalled(CPythonEnviron env) { return false; }

        protected override PackageResult Deploy(CPythonRuntime runtime)
        {
            // Clears the existing folder, and the config records for other versions of this id,
            // before unpacking.
            Remove(runtime);

            var targetPath = GetPackagesPath(runtime);
            RhinoCode.Logger.Info("Installing package at " + targetPath);
            var result = ExtractZipTo(targetPath, true);

            if (result.Failure)
            {
                return PackageResult.FailWith(result);
            }

            // Waits up to 200 ms for the folder to appear before recording the package.
            targetPath.WaitPathExists(TimeSpan.FromMilliseconds(200));

            // The record holds this package's id, architecture and version, which are exactly what
            // Equals compares, so IsInstalled finds it afterwards.
            runtime.Configs.Packages.Add(new RuntimePackageInfo(Id, Architecture, Version));
            CPythonRuntimeConfigs.TryStoreConfigs(runtime.Configs);
            return PackageResult.Succeed($"Successfully installed package \"{this}\"");
        }

        protected override PackageResult Deploy(CPythonEnviron env)
        {
            return PackageResult.Succeed(string.Empty);
        }

        protected override PackageResult Remove(CPythonRuntime runtime)
        {
            try
            {
                var packagePath = GetPackagesPath(runtime);
                RhinoCode.Logger.Info("Clearing exiting package at " + packagePath);

                if (Directory.Exists(packagePath))
                {
                    Directory.Delete(packagePath, true);
                    packagePath.WaitPathNotExists(TimeSpan.FromMilliseconds(200));
                }

                // Only records with this id that are not equal to this package are dropped.
                // Entries for other versions or architectures go, while a matching record stays.
                var toRemove = runtime.Configs.Packages.Where(p => p.Id == Id).Where(p => !Equals(p)).ToArray();
                foreach (var remove in toRemove)
                {
                    runtime.Configs.Packages.Remove(remove);
                }

                return PackageResult.Succeed("Successfully uninstalled existing package");
            }
            catch (Exception ex)
            {
                // Any exception from deleting is reported as a failed result that carries the
                // exception.
                return PackageResult.Fail("Error clearing existing package | " + ex.Message, ex);
            }
        }

        protected override PackageResult Remove(CPythonEnviron env)
        {
            return PackageResult.Succeed(string.Empty);
        }

        /// <summary>
        /// Versions are compared after conversion to PackageVersionSpec, and a null record never
        /// matches.
        /// </summary>
        public bool Equals(RuntimePackageInfo other)
        {
            if (other is null)
                return false;
            return Id == other.Id && Architecture == other.Architecture && (PackageVersionSpec)Version == (PackageVersionSpec)other.Version;
        }
    }
}
