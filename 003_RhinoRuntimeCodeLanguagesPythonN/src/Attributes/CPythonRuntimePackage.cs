using System;
using System.IO;
using System.Reflection;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Storage;

using static Rhino.Runtime.Code.RhinoCode;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
#nullable enable
  /// <summary>
  /// Defines an embedded resource stored within a dll that can be installed in a runtime via zip file
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
  public sealed class CPythonRuntimePackage : CPythonEmbeddedPackage
  {
    public bool AddToSysPath { get; }

    /// <param name="id">The unique id to refer to the resource within a runtime</param>
    /// <param name="key">The resource key that maps to a resource within the assembly</param>
    /// <param name="addToSysPath">Whether or not the resource should added to the engine's sys.path property</param>
    public CPythonRuntimePackage(string id, string key, bool addToSysPath = false) : base(id, key, TargetArchitecture.Any)
    {
      AddToSysPath = addToSysPath;
    }

    /// <summary>
    /// Packages built from a RuntimePackage are always added to sys.path, unlike the attribute
    /// form, where it defaults to false.
    /// </summary>
    public CPythonRuntimePackage(RuntimePackage package)
      : base(package.Assembly, package.Id, package.ResourceKey, package.Architecture)
    { AddToSysPath = true; }

    /// <summary>
    /// Gets the packages location relative to a specified runtime
    /// </summary>
    public string GetPackagesPath(CPythonRuntime runtime)
      => Path.Combine(runtime.RuntimeDirectory, DirectoryName).Normalize();

    /// <summary>
    /// Installed means only that the package directory exists, so an interrupted extraction that
    /// left the directory behind still counts as installed.
    /// </summary>
    public override bool IsInstalled(CPythonRuntime runtime) => Directory.Exists(GetPackagesPath(runtime));

    protected override PackageResult Deploy(CPythonRuntime runtime)
    {
      string installationPath = GetPackagesPath(runtime);
      Logger.Info($"Installing package at {installationPath}");
      Result result = ExtractZipTo(installationPath, clear: false);
      if (result.Failure)
      { return PackageResult.FailWith(result); }

      // HACK: Unfortunate hack to be able to deploy "Extension/Languages/PythonNet/Package/Packages.zip" and "Extension/Languages/PythonNet/Package/minimal-pip.zip" sequentially
      installationPath.WaitPathExists(TimeSpan.FromMilliseconds(200));

      return PackageResult.Succeed($"Successfully installed package \"{this}\"");
    }

    protected override PackageResult Remove(CPythonRuntime runtime)
    {
      try
      {
        // Clean up if necessary
        string installationPath = GetPackagesPath(runtime);
        Logger.Info($"Clearing exiting package at {installationPath}");
        if (Directory.Exists(installationPath))
        {
          Directory.Delete(installationPath, recursive: true);
          // Waiting for the deletion to be observed keeps a redeploy straight after removal from
          // racing the old directory.
          installationPath.WaitPathNotExists(TimeSpan.FromMilliseconds(200));
        }

        return PackageResult.Succeed("Successfully uninstalled existing package");
      }
      catch (Exception e)
      { return PackageResult.Fail($"Error clearing existing package | {e.Message}", e); }
    }
  }
#nullable disable
}
