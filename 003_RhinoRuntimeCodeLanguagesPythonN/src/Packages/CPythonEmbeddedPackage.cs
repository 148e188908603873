using System.Reflection;
using System.Runtime.InteropServices;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Storage;

namespace Rhino.Runtime.Code.Languages.PythonNet.Packages
{
  /// <summary>
  /// Represents an embedded supported package for Cpython. CPython Embedded Packages are not
  /// meant to be used for every app. They are mostly used for deploying the initial supported
  /// state for Cpython. Support for other packages will only be concerned with External packages.
  /// </summary>
  public abstract class CPythonEmbeddedPackage : EmbeddedPackage
  {
    #region abstracts
    /// <inheritdoc cref="Install(CPythonRuntime)"/>
    /// <returns>True if the package is already installed for a given python runtime.</returns>
    public abstract bool IsInstalled(CPythonRuntime runtime);
    public abstract bool IsInstalled(CPythonEnviron env);

    protected abstract Result Deploy(CPythonRuntime runtime);
    protected abstract Result Deploy(CPythonEnviron env);

    protected abstract Result Remove(CPythonRuntime runtime);
    protected abstract Result Remove(CPythonEnviron env);
    #endregion

    public string DirectoryName { get; protected set; }

    /// <summary>
    /// Uses this assembly for resources; the overload below takes another assembly.
    /// </summary>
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
    /// A package with no architecture installs anywhere; otherwise the process architecture must
    /// match exactly.
    /// </summary>
    public bool CanInstall =>
      Architecture is TargetArchitecture.None ||
      (TargetArchitecture)RuntimeInformation.ProcessArchitecture == Architecture;

    /// <summary>
    /// Installs an embedded package to a python runtime.
    /// </summary>
    /// <param name="runtime">The runtime to install to.</param>
    public Result Install(CPythonRuntime runtime) =>
      IsInstalled(runtime) ? Result.Skip($"Skipped already installed package \"{this}\"") :
      !CanInstall ? Result.Skip($"Skipped installing package \"{this}\"({Architecture}) for {RuntimeInformation.ProcessArchitecture} platform") :
      Deploy(runtime);

    /// <summary>
    /// Same checks as the runtime overload: skip if installed, then skip on an architecture
    /// mismatch.
    /// </summary>
    public Result Install(CPythonEnviron env) =>
      IsInstalled(env) ? Result.Skip($"Skipped already installed package \"{this}\"") :
      !CanInstall ? Result.Skip($"Skipped installing package \"{this}\"({Architecture}) for {RuntimeInformation.ProcessArchitecture} platform") :
      Deploy(env);

    /// <summary>
    /// Uninstalls an embedded package from a python runtime.
    /// </summary>
    /// <param name="runtime">The runtime to uninstall from.</param>
    public Result Uninstall(CPythonRuntime runtime) =>
      !IsInstalled(runtime) ? Result.Skip($"Skipped already uninstalled package \"{this}\"") :
      Remove(runtime);

    /// <summary>
    /// The resource key names the package in skip and success messages.
    /// </summary>
    public override string ToString() => ResourceKey;
  }
}
