/*
 * Installs a zip resource by extracting it into a folder under the runtime directory and recording
 * a RuntimePackageInfo entry in the runtime's stored configs. A package counts as installed only
 * when a config entry matches its Id, Architecture and Version and the folder exists.
 * Environ-level install and remove do nothing. Deploy removes the old folder and stale entries
 * with the same Id before extracting, waits briefly for the folder to appear, then adds and stores
 * the new entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Serialization;
using Rhino.Runtime.Code.Storage;

namespace Rhino.Runtime.Code.Languages.PythonNet.Packages
{
  public sealed class ZIPPackage : CPythonEmbeddedPackage, IEquatable<RuntimePackageInfo>
  {
    /// <summary>
    /// Packages created from a RuntimePackage are always added to sys.path.
    /// </summary>
    public static ZIPPackage FromRuntimePackage(RuntimePackage package) =>
      new ZIPPackage(package.Assembly, package.Id, package.ResourceKey, package.Architecture, true);

    /// <summary>
    /// True if this package should be added to the python sys.path.
    /// </summary>
    public bool AddToSysPath { get; }

    public ZIPPackage(string id, bool addToSysPath = false)
      : base(id, $"{id}.zip", TargetArchitecture.None)
    {
      AddToSysPath = addToSysPath;
      // The version is taken from this assembly's version, so entries recorded under another
      // assembly version no longer match.
      Version = new PackageVersion(GetType().Assembly.GetName().Version);
    }

    public ZIPPackage(
      Assembly assembly, string id, string key,
      TargetArchitecture arch, bool addToSysPath = false
    ) : base(assembly, id, key, arch)
    {
      AddToSysPath = addToSysPath;
    }

    public string GetPackagesPath(CPythonRuntime runtime) => Path.Combine(runtime.RuntimeDirectory, DirectoryName).Normalize();

    public override bool IsInstalled(CPythonRuntime runtime)
    {
      return runtime.Configs.Packages.Any(p => Equals(p)) && Directory.Exists(GetPackagesPath(runtime));
    }

    public override bool IsInstalled(CPythonEnviron env) => false;

    protected override Result Deploy(CPythonRuntime runtime)
    {
      // Remove's result is ignored, so a failure to clear the old folder does not stop extraction.
      Remove(runtime);

      string packagesPath = GetPackagesPath(runtime);

      RhinoCode.Logger.Info("Installing package at " + packagesPath);

      Result result = base.ExtractZipTo(packagesPath, true);

      if (result.Failure)
        return result;

      // Try to make sure directory was extracted before we update any py paths.
      packagesPath.WaitPathExists(TimeSpan.FromMilliseconds(200));

      runtime.Configs.Packages.Add(new RuntimePackageInfo(Id, Architecture, Version));
      CPythonRuntimeConfigs.TryStoreConfigs(runtime.Configs);

      return Result.Succeed($"Successfully installed package \"{this}\"");
    }

    // this will never need to be deployed to an env.
    protected override Result Deploy(CPythonEnviron env) => Result.Succeed(string.Empty);

    protected override Result Remove(CPythonRuntime runtime)
    {
      try
      {
        string packagesPath = GetPackagesPath(runtime);

        RhinoCode.Logger.Info("Clearing exiting package at " + packagesPath);

        if (Directory.Exists(packagesPath))
        {
          Directory.Delete(packagesPath, true);
          // Passes a 200 ms limit to wait for the deleted folder to disappear.
          packagesPath.WaitPathNotExists(TimeSpan.FromMilliseconds(200));
        }

        // Only entries with this Id but a different architecture or version are dropped, and equal
        // entries are kept. ToArray copies the matches so that the list can be changed inside the
        // loop.
        foreach (RuntimePackageInfo p in runtime.Configs.Packages.Where(p => p.Id == Id).Where(p => !Equals(p)).ToArray())
          _ = runtime.Configs.Packages.Remove(p);

        return Result.Succeed("Successfully uninstalled existing package");
      }
      catch (System.Exception e)
      {
        return Result.Fail("Error clearing existing package | " + e.Message, e);
      }
    }

    protected override Result Remove(CPythonEnviron env) => Result.Succeed(string.Empty);

    public bool Equals(RuntimePackageInfo other)
    {
      if (other is null) return false;
      // Version is cast to PackageVersionSpec so that it can be compared with the entry's version.
      return Id == other.Id && Architecture == other.Architecture && (PackageVersionSpec)Version == other.Version;
    }
  }
}
