/*
 * Manages one Python environment directory on disk and changes its packages by running pip as a
 * child process of that environment's interpreter. Add and remove calls first check the state,
 * then run pip install or uninstall. They read pip's "Successfully ..." output to find which
 * packages changed, refresh a cached listing from pip list, and raise PackagesAdded or
 * PackagesRemoved. The package cache and its timestamp are shared between queries and changes, and
 * QueryPackages reloads the cache only when the site-packages write time says it is out of date. A
 * failed install or uninstall writes a marker file into the environment and sets the state to
 * Garbage or Extraneous; ThrowIfCorrupt, which checks for that file, then rejects later runs.
 * After a successful install, the matching .pth files are read to add search paths to this object
 * and to the embedded engine's sys.path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Storage;
using Rhino.Runtime.Code.Text;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// Wrapper for a CPython environment (venv or conda).
  /// </summary>
  public abstract class CPythonEnviron : Environ<CPythonPackage, CPythonEnvironConnection>
  {
    #region fields

    /// <summary>
    /// Name of the header directory that PipInstall looks for under both the Python home and this
    /// environment; the compiler is pointed at both.
    /// </summary>
    protected const string INCLUDE_DIR_NAME = "include";
    protected const int TIMEOUT_SECS = 30;

    /// <summary>
    /// Name of a file kept in the environment root; its presence alone makes IsCorrupt true, so the
    /// mark outlives this object and any new instance built on the same directory.
    /// </summary>
    protected const string CORRUPT_MARKER = ".corrupt";

    protected readonly CPythonRuntime m_runtime;
    /// <summary>
    /// Extra search paths collected from .pth files, in the order they were found; GetSearchPaths
    /// yields them newest first and drops duplicates.
    /// </summary>
    protected readonly List<string> m_paths = new List<string>();

    protected readonly string m_location;
    /// <summary>
    /// In-memory state. EnsureReady requires Ok, and a failed pip run changes it through
    /// MarkEnvironAsCorrupt.
    /// </summary>
    protected PackageSiteState m_state;

    /// <summary>
    /// Last parsed pip list result, returned as-is by QueryPackages while IsPackageCacheCurrent
    /// reports it current.
    /// </summary>
    protected CPythonPackage[] m_packageCache = Array.Empty<CPythonPackage>();
    /// <summary>
    /// Time stamp of the cache, starting at DateTime.MinValue. UpdatePackageCache sets it from the
    /// site directory's write time or from DateTime.Now after a change.
    /// </summary>
    protected DateTime m_packageCacheTime = DateTime.MinValue;

    /// <summary>
    /// Takes the text from "cmake" to the end of the line after an "error:" label, e.g. "error:
    /// cmake not found" gives "cmake not found".
    /// </summary>
    protected static readonly Regex s_cmakeErrorFinder = new Regex(@"error:\s*(?<message>cmake .+)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
    /// <summary>
    /// Matches Windows error 5 (access denied) on a line naming a .pyd, .dll or .lib file. The name
    /// group is the base name after the last backslash, e.g. "...\numpy\_core.pyd'" gives "_core".
    /// </summary>
    protected static readonly Regex s_accessDeniedErrorFinder = new Regex(@".*\[WinError 5\]\s*.*\\(?<name>.+?)\.(pyd|dll|lib).*", RegexOptions.IgnoreCase | RegexOptions.Multiline);
    /// <summary>
    /// Fallback pattern that captures the rest of the line after the first "error:" in the pip
    /// output.
    /// </summary>
    protected static readonly Regex s_pipErrorFinder = new Regex(@"error:\s*(?<message>.+)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
    #endregion fields

    #region hidden constructors

    // used by CPythonEnvirons
    protected CPythonEnviron(string id)
    {
      // With no runtime and the state set to Corrupt, EnsureReady throws on any run or change.
      // QueryPackages returns empty before it would touch the null runtime.
      m_runtime = null;
      m_location = string.Empty;
      m_state = PackageSiteState.Corrupt;
      Id = id;
    }

    // new
    public CPythonEnviron(CPythonRuntime runtime, string id, CPythonEnvirons environs)
    {
      m_runtime = runtime;
      // The path of a fresh GUID directory under the environs location is handed to
      // CreateUniqueId, and its result becomes the directory suffix.
      var tmpDirectory = Path.Combine(environs.Location, Guid.NewGuid().ToString());
      // The directory name is the id, a dash and the unique part, which lets ParseId recover the
      // id later from the text before the last dash.
      m_location = Path.Combine(environs.Location, id + "-" + RhinoCode.Stage.CreateUniqueId(tmpDirectory));
      m_location.EnsureDirectory();

      // IsCorrupt reads through Location, so m_location must be assigned before this line; a
      // leftover marker file makes even a freshly named directory start as Corrupt.
      m_state = IsCorrupt() ? PackageSiteState.Corrupt : PackageSiteState.Ok;
      Id = id;
    }

    // existing
    public CPythonEnviron(CPythonRuntime runtime, string id, string directory)
    {
      m_runtime = runtime;
      m_location = directory;
      m_location.EnsureDirectory();

      m_state = IsCorrupt() ? PackageSiteState.Corrupt : PackageSiteState.Ok;
      Id = id;
    }

    // Existing w/ parsed Id
    public CPythonEnviron(CPythonRuntime runtime, string directory)
    {
      m_runtime = runtime;
      m_location = directory;
      m_location.EnsureDirectory();

      m_state = IsCorrupt() ? PackageSiteState.Corrupt : PackageSiteState.Ok;
      // The id comes from the directory name instead of being passed in; see ParseId for how
      // dashes are handled.
      Id = ParseId(m_location);
    }

    #endregion hidden constructors

    #region public properties
    public override string Id { get; }
    public override string Location => m_location;

    #endregion public properties

    #region public fields
    #endregion public fields

    #region events
    /// <summary>
    /// Raised by AddPackages only when pip reported at least one installed package.
    /// </summary>
    public override event EnvironEventHandler<PackagesEventArgs> PackagesAdded;
    /// <summary>
    /// Raised by RemovePackages only when at least one package that was listed before the uninstall
    /// is named in pip's output.
    /// </summary>
    public override event EnvironEventHandler<PackagesEventArgs> PackagesRemoved;
    #endregion events

    #region public state accessors

    /// <inheritdoc />
    public override PackageSiteState SiteState => m_state;

    #endregion public state accessors

    #region public packaging behavior

    /// <inheritdoc />
    public override bool Contains(PackageSpec pkgSpec) => QueryPackages().Any(pkg => pkgSpec.Matches(pkg));

    /// <inheritdoc />
    public override CPythonPackage QueryPackage(PackageSpec pkgSpec) => QueryPackages().FirstOrDefault(pkg => pkgSpec.Matches(pkg));

    /// <inheritdoc />
    public override IEnumerable<CPythonPackage> QueryPackages() {
      // A non-Ok state yields an empty listing instead of an exception, unlike the add and remove
      // paths.
      if (m_state != PackageSiteState.Ok) {
        return Enumerable.Empty<CPythonPackage>();
      }

      if (!m_runtime.SupportsPackaging) {
        return Enumerable.Empty<CPythonPackage>();
      }

      // Reloads m_packageCache from pip list only if the site-packages write time has moved past
      // the cached stamp.
      UpdatePackageCacheIfExpired();

      return m_packageCache;
    }

    /// <inheritdoc />
    public override IEnumerable<CPythonPackage> AddPackages(IEnumerable<PackageSpec> pkgSpecs) => AddPackages(pkgSpecs, null);

    /// <inheritdoc />
    public override IEnumerable<CPythonPackage> AddPackages(IEnumerable<PackageSpec> pkgSpecs, IProgress<ProgressReport> progress) {
      // EnsureReady checks the in-memory state and ThrowIfCorrupt checks the marker file on disk;
      // each can fail while the other passes.
      EnsureReady();
      ThrowIfCorrupt();

      if (!m_runtime.SupportsPackaging) {
        return Enumerable.Empty<CPythonPackage>();
      }

      var pkgs = new List<CPythonPackage>();

      // Argument specs whose inner packages are all present are dropped here, and duplicates are
      // removed from both groups.
      SplitPackageSpecs(pkgSpecs, out var argSpecs, out var otherSpecs);

      // Argument specs are installed before plain specs. An install failure in either group throws
      // and skips the cache refresh and the event below.
      pkgs.AddRange(AddArgumentSpecs(argSpecs, progress));
      pkgs.AddRange(AddSpecs(otherSpecs, progress));

      // The cache is refreshed unconditionally and stamped with DateTime.Now, so a later
      // QueryPackages compares the site directory against this moment.
      UpdatePackageCache(DateTime.Now);

      if (pkgs.Count > 0) {
        PackagesAdded?.Invoke(this, new PackagesEventArgs(pkgs));
        return pkgs;
      }

      return Enumerable.Empty<CPythonPackage>();
    }

    /// <inheritdoc />
    public override IEnumerable<CPythonPackage> RemovePackages(IEnumerable<PackageSpec> pkgSpecs) => RemovePackages(pkgSpecs, null);

    /// <inheritdoc />
    public override IEnumerable<CPythonPackage> RemovePackages(IEnumerable<PackageSpec> pkgSpecs, IProgress<ProgressReport> progress) {
      EnsureReady();
      ThrowIfCorrupt();

      if (!m_runtime.SupportsPackaging) {
        return Enumerable.Empty<CPythonPackage>();
      }

      var pkgs = new List<CPythonPackage>();

      // No split is done for removal; argument specs go to pip uninstall like any other spec,
      // using their Id.
      var otherSpecs = pkgSpecs.ToArray();

      pkgs.AddRange(RemoveSpecs(otherSpecs, progress));

      UpdatePackageCache(DateTime.Now);

      if (pkgs.Count > 0) {
        PackagesRemoved?.Invoke(this, new PackagesEventArgs(pkgs));
        return pkgs;
      }

      return Enumerable.Empty<CPythonPackage>();
    }

    /// <inheritdoc />
    public override IEnumerable<PackageSpec> GetPackageDependencies(PackageSpec pkgSpec) => Enumerable.Empty<PackageSpec>();

    /// <inheritdoc />
    public override IEnumerable<string> GetPackageLibraries(PackageSpec pkgSpec, TargetFramework framework, TargetArchitecture architecture) => Enumerable.Empty<string>();

    /// <inheritdoc />
    public override IEnumerable<string> GetPackageFiles(PackageSpec pkgSpec) => Enumerable.Empty<string>();

    /// <inheritdoc />
    public override IEnumerable<string> GetPackageFiles(PackageSpec pkgSpec, string path) => Enumerable.Empty<string>();

    #endregion public packaging behavior

    #region public connection behavior

    /// <inheritdoc />
    public override CPythonEnvironConnection Connect(ConnectionContext context)
    {
      // A new connection object is created on every call; nothing is cached here.
      return new CPythonEnvironConnection(this, context);
    }

    #endregion public connection behavior

    #region public virtual

    /// <summary>
    /// Gets the Python binary path for this environment.
    /// </summary>
    /// <returns></returns>
    protected abstract string GetPythonBinary();

    /// <summary>
    /// Gets the site path.
    /// </summary>
    /// <returns></returns>
    public virtual string GetSitePath()
    {
      // Windows virtual environments use Lib\site-packages. Elsewhere the path includes the Python
      // version directory, fixed here as python3.13.
      if (RhinoCode.TargetOS == TargetOS.Windows) {
        return Path.Combine(m_location, "Lib", "site-packages");
      } else {
        return Path.Combine(m_location, "lib", "python3.13", "site-packages");
      }
    }

    public virtual CPythonEngine GetEngine()
    {
      return m_runtime.GetEngine();
    }
    /// <summary>
    /// Gets the search paths.
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerable<string> GetSearchPaths()
    {
      // Reversing before Distinct keeps the latest addition of each path and puts it first, e.g.
      // [a, b, c, b] gives b, c, a; the site path always comes last.
      foreach (var path in m_paths.Reverse<string>().Distinct()) {
        yield return path;
      }
      yield return GetSitePath();
    }

    /// <summary>
    /// Determines whether this instance is corrupt.
    /// </summary>
    /// <returns></returns>
    public virtual bool IsCorrupt()
    {
      // Only the marker file is checked; the in-memory m_state is not consulted.
      return File.Exists(Path.Combine(Location, CORRUPT_MARKER));
    }


    /// <summary>
    /// Parse the Id from location path.
    /// </summary>
    /// <param name="directory"></param>
    /// <returns></returns>
    public static string ParseId(string directory)
    {
      // E.g. "C:\envs\default-x7k2" gives "default", and "my-env-x7k2" gives "my-env" because only
      // the last dash splits. A name with no dash is returned whole.
      var tmp = Path.GetFileName(directory);
      var idx = tmp.LastIndexOf('-');
      return tmp.Substring(0, idx >= 0 ? idx : tmp.Length);
    }

    #endregion protected virtual

    #region Pip behavior
    /// <summary>
    /// Gets the pip module arguments.
    /// </summary>
    /// <returns>The pip module arguments.</returns>
    public virtual string GetPipArguments()
    {
      // Prefix of every pip command line. --isolated makes pip ignore its environment variables
      // and user configuration; the other flags strip color and the version-check notice so the
      // output can be parsed.
      var pipArgs = new StringBuilder("-m pip");
      pipArgs.Append(" --isolated");
      pipArgs.Append(" --no-color");
      pipArgs.Append(" --disable-pip-version-check");
      return pipArgs.ToString();
    }

    /// <summary>
    /// Gets the pip listing arguments.
    /// </summary>
    /// <returns>The pip list arguments.</returns>
    public virtual string GetPipListArguments()
    {
      // freeze format prints one "name==version" per line, which UpdatePackageCache splits on
      // newlines and parses.
      var pipArgs = new StringBuilder("list");
      pipArgs.Append(" --format freeze");
      pipArgs.Append(" --no-color");
      return pipArgs.ToString();
    }

    /// <summary>
    /// Gets the pip arguments for freezing installed packages.
    /// </summary>
    /// <returns>The pip freeze arguments.</returns>
    public virtual string GetPipFreezeArguments()
    {
      var pipArgs = new StringBuilder("freeze");
      pipArgs.Append(" --no-color");
      return pipArgs.ToString();
    }

    /// <summary>
    /// Gets the pip install arguments.
    /// </summary>
    /// <returns>The pip install arguments.</returns>
    public virtual string GetPipInstallArguments(bool dependencies = true)
    {
      // Combined with GetPipArguments, a full call reads e.g. "-m pip --isolated --no-color
      // --disable-pip-version-check install --progress-bar off --no-warn-script-location --retries
      // 5 --timeout 15 \"six\"".
      var pipArgs = new StringBuilder("install");
      pipArgs.Append(" --progress-bar off");
      pipArgs.Append(" --no-warn-script-location");
      pipArgs.Append(" --retries 5");
      pipArgs.Append(" --timeout 15");
      if (!dependencies) {
        pipArgs.Append(" --no-dependencies");
      }
      return pipArgs.ToString();
    }
    /// <summary>
    /// Gets the pip uninstall arguments.
    /// </summary>
    /// <returns>The pip uninstall arguments.</returns>
    public virtual string GetPipUninstallArguments()
    {
      var pipArgs = new StringBuilder("uninstall");
      // Both flags keep pip from waiting for a confirmation prompt, which a background child
      // process could not answer.
      pipArgs.Append(" --no-input");
      pipArgs.Append(" -y");
      return pipArgs.ToString();
    }

    /// <summary>
    /// Gets the quoted pip arguments for the <see cref="PackageSpec"/>s.
    /// </summary>
    /// <param name="pkgSpecs">Package requirement specs.</param>
    /// <param name="includeVersion">If true, includes the version requirement.</param>
    public virtual string GetPackageSpecArguments(IEnumerable<PackageSpec> pkgSpecs, bool includeVersion)
    {
      // Each spec becomes a quoted token with any inner double quotes removed, e.g. numpy>=1.26
      // and six give "\"numpy>=1.26\" \"six\"". Trim drops the trailing space, and no specs give
      // an empty string.
      var args = new StringBuilder();
      foreach (var pkgSpec in pkgSpecs) {
        // Hash versus quote - any chars other than [a-zA-Z0-9_-] are problematic - except period
        args.Append('"');
        // With includeVersion false only the Id is used, as uninstall needs; a null string leaves
        // an empty pair of quotes.
        args.Append((includeVersion ? pkgSpec.ToPackageString() : pkgSpec.Id)?.Replace("\"", string.Empty));
        args.Append('"');
        args.Append(' ');
      }
      return args.ToString().Trim();
    }
    #endregion Pip behavior

    #region python run

    /// <summary>
    /// Checks the marker file, so it still throws after the state is reset in memory, as long as
    /// the file stays in the directory.
    /// </summary>
    public void ThrowIfCorrupt()
    {
      if (IsCorrupt()) {
        throw new CorruptEnvironException(this, $"Environment \"{Id}\" is corrupted due to a possible package installation failure");
      }
    }
    /// <summary>
    /// Launch a python script with arguments, non-blocking
    /// </summary>
    /// <returns>The script.</returns>
    /// <param name="arguments">Arguments to the python command.</param>
    /// <param name="config">A configuration action.</param>
    /// <param name="setPythonHome">If set to <c>true</c> sets the Python home variables.</param>
    public Process RunBackgroundPython(string arguments, Action<ProcessStartInfo> config = null, bool setPythonHome = true)
    {
      // Unlike the other run methods, this starts the process without checking readiness or the
      // corrupt marker.
      return m_runtime.RunBackgroundPython(GetPythonBinary(), arguments, config, setPythonHome);
    }
    public Task<ProcessResult> RunPythonAsync(string arguments, CancellationToken token, Action<ProcessStartInfo> config = null, bool setPythonHome = true)
    {
      EnsureReady();
      ThrowIfCorrupt();

      return m_runtime.RunPythonAsync(GetPythonBinary(), arguments, token, config, setPythonHome);
    }
    public ProcessResult RunPython(string arguments, CancellationToken token, Action<ProcessStartInfo> config = null, bool setPythonHome = true)
    {
      EnsureReady();
      ThrowIfCorrupt();

      return m_runtime.RunPython(GetPythonBinary(), arguments, token, config, setPythonHome);
    }

    /// <summary>
    /// Run a python script with arguments.
    /// </summary>
    /// <returns>The result of the python process.</returns>
    /// <param name="arguments">Arguments to the python command.</param>
    /// <param name="token">Cancellation token.</param>
    /// <param name="outputReceived">A receiver for output data.</param>
    /// <param name="errorReceived">A receiver for error data.</param>
    /// <param name="config">A configuration action for process start info.</param>
    /// <param name="setPythonHome">If true, sets such env variables assuming this environment
    /// is treated as the Python3 site in use.</param>
    public ProcessResult RunPython(string arguments, CancellationToken token, Action<string> outputReceived, DataReceivedEventHandler errorReceived, Action<ProcessStartInfo> config = null, bool setPythonHome = true)
    {
      EnsureReady();
      ThrowIfCorrupt();

      // This overload streams output lines to outputReceived and error events to errorReceived
      // while the process runs; Pip uses it when progress must be reported.
      return m_runtime.RunPython(GetPythonBinary(), arguments, token, outputReceived, errorReceived, config, setPythonHome);
    }
    #endregion python run

    #region pip run
    /// <summary>
    /// Execute pip directly with provided pip <paramref name="args"/>.
    /// </summary>
    /// <param name="args">Arguments for the pip module; Cf https://pip.pypa.io/en/stable/reference/</param>
    /// <param name="progress"></param>
    /// <param name="config">A configuration action.</param>
    /// <returns></returns>
    public ProcessResult RunPip(string args, IProgress<ProgressReport> progress = null, Action<ProcessStartInfo> config = null)
    {
      EnsureReady();
      ThrowIfCorrupt();

      // Adds readiness and corrupt checks in front of the protected Pip; the args are appended
      // after the standard "-m pip" flags.
      return Pip(args, progress, config);
    }
    public static void SetPipEnvironmentVariables(CPythonRuntime runtime, ProcessStartInfo startInfo)
    {
      // The keys are copied into a set first, because removing entries while enumerating the live
      // collection would throw.
      var pipVars = new HashSet<string>(startInfo.EnvironmentVariables.Keys.Cast<string>());
      foreach (var pipVar in pipVars) {
        // Drops every inherited variable starting with "PIP_" (case-sensitive), so only the two
        // values set below come from this code.
        if (pipVar.StartsWith("PIP_")) {
          startInfo.EnvironmentVariables.Remove(pipVar);
        }
      }
      // Points pip at the pip.ini in the runtime directory. PYTHONNOUSERSITE=1 stops Python from
      // adding the user site-packages directory.
      startInfo.EnvironmentVariables["PIP_CONFIG_FILE"] = Path.Combine(runtime.RuntimeDirectory, "pip.ini");
      startInfo.EnvironmentVariables["PYTHONNOUSERSITE"] = "1";
    }
    #endregion pip run

    #region protected helpers

    /// <summary>
    /// Directories passed to CPythonPackage.Parse when turning pip output into packages; overrides
    /// can add more than the site path.
    /// </summary>
    protected virtual IEnumerable<string> GetPackageQueryPaths()
    {
      yield return GetSitePath();
    }

    /// <summary>
    /// Splits the <see cref="PackageSpec"/>s into <see cref="CPythonPackageArgsSpec"/> and others.
    /// </summary>
    /// <param name="pkgSpecs"></param>
    protected void SplitPackageSpecs(IEnumerable<PackageSpec> pkgSpecs, out CPythonPackageArgsSpec[] argSpecs, out PackageSpec[] otherSpecs)
    {
      // Sets remove duplicate specs by their equality, so a spec given twice is installed once.
      var argSet = new HashSet<CPythonPackageArgsSpec>();
      var otherSet = new HashSet<PackageSpec>();
      foreach (var pkgSpec in pkgSpecs) {
        if (pkgSpec is CPythonPackageArgsSpec argSpec) {
          var shouldKeep = false;
          // An argument spec is kept if any one of its inner packages is missing. A spec that
          // yields no inner packages is dropped, since shouldKeep stays false.
          foreach (var spec in argSpec.GetPackageSpecs()) {
            // Contains goes through QueryPackages, so this may run pip list to refresh the cache.
            if (Contains(spec)) {
              RhinoCode.Logger.Info($"Requirement already satisfied \"{argSpec}\"");
            } else {
              shouldKeep = true;
            }
          }
          if (shouldKeep) {
            argSet.Add(argSpec);
          }
        } else {
          otherSet.Add(pkgSpec);
        }
      }

      argSpecs = argSet.ToArray();
      otherSpecs = otherSet.ToArray();
    }

    /// <summary>
    /// Pip install a set of <see cref="PackageSpec"/>.
    /// </summary>
    /// <param name="pkgSpecs">Package requirement specs.</param>
    protected IEnumerable<CPythonPackage> AddSpecs(PackageSpec[] pkgSpecs, IProgress<ProgressReport> progress = null)
    {

      // An empty array does nothing and returns no packages.
      if (pkgSpecs.Length > 0) {
        var pkgArgs = string.Join(", ", pkgSpecs.AsEnumerable());
        var msg = $"Installing \"{pkgArgs}\"";
        RhinoCode.Logger.Info(msg);
        progress?.Report(new ProgressReport(0.0f, msg, false));
        // All specs go in one pip call, so pip resolves them together and one failure fails the
        // whole batch.
        var installResult = PipInstallSpecs(pkgSpecs, progress: progress);
        if (installResult.ExitCode == 0) {
          foreach (var pkgSpec in pkgSpecs) {
            // Only a .pth file named after each requested spec's Id is read; dependencies pulled
            // in by pip are not scanned here.
            UpdateFromPackagePTHFile(pkgSpec);
          }

          RhinoCode.Logger.Info(installResult.Output);
          // The result lists what pip reported under "Successfully installed", which can include
          // dependencies and omit specs that were already present.
          return QueryInstalledPackages(installResult);
        }

        // With no web access this throws first, so the environment is not marked corrupt for what
        // is likely a network failure.
        ThrowIfNoInternetAccess($@"Error installing {pkgArgs}");
        // The marker file is written before throwing, so this environment rejects later runs until
        // the file is removed.
        MarkEnvironAsCorrupt(PackageSiteState.Garbage);
        throw CreateInstallException($@"Error installing {pkgArgs}", installResult);
      }

      return Enumerable.Empty<CPythonPackage>();
    }

    /// <summary>
    /// Pip install a set of <see cref="CPythonPackageArgsSpec"/>.
    /// </summary>
    /// <param name="argSpecs">List of <see cref="CPythonPackageArgsSpec.Arguments"/>.</param>
    protected IEnumerable<CPythonPackage> AddArgumentSpecs(CPythonPackageArgsSpec[] argSpecs, IProgress<ProgressReport> progress = null)
    {
      // Called even with an empty array. The install loop then runs zero times and returns exit
      // code 0 with empty output, which yields no packages below.
      var installResult = PipInstallArgumentSpecs(argSpecs, progress: progress);
      if (installResult.ExitCode == 0) {
        foreach (var argSpec in argSpecs) {
          foreach (var pkgSpec in argSpec.GetPackageSpecs()) {
            UpdateFromPackagePTHFile(pkgSpec);
          }
        }

        RhinoCode.Logger.Info(installResult.Output);
        return QueryInstalledPackages(installResult);
      }

      var specArgs = string.Join(", ", argSpecs.AsEnumerable());
      ThrowIfNoInternetAccess($@"Error installing with args {specArgs}");
      MarkEnvironAsCorrupt(PackageSiteState.Garbage);
      throw CreateInstallException($@"Error installing with args {specArgs}", installResult);
    }
    /// <summary>
    /// Pip uninstall a set of <see cref="PackageSpec"/>.
    /// </summary>
    /// <param name="pkgSpecs">Package requirement specs.</param>
    protected IEnumerable<CPythonPackage> RemoveSpecs(PackageSpec[] pkgSpecs, IProgress<ProgressReport> progress = null)
    {
      if (pkgSpecs.Length > 0) {
        var pkgArgs = string.Join(", ", pkgSpecs.AsEnumerable());
        var msg = $"Uninstalling \"{pkgArgs}\"";
        RhinoCode.Logger.Info(msg);
        progress?.Report(new ProgressReport(0.0f, msg, false));
        // Packages are snapshotted before the uninstall because afterwards pip list no longer
        // shows them, and QueryRemovedPackages needs their ids and versions.
        var installed = QueryPackages().ToArray();
        var installResult = PipUninstallSpecs(pkgSpecs, progress);
        if (installResult.ExitCode == 0) {
          RhinoCode.Logger.Info(installResult.Output);
          return QueryRemovedPackages(installResult, installed);
        }

        // Uninstall failures skip the internet check and mark the site Extraneous rather than
        // Garbage.
        MarkEnvironAsCorrupt(PackageSiteState.Extraneous);
        throw CreateInstallException($@"Error uninstalling {pkgArgs}", installResult);
      }

      return Enumerable.Empty<CPythonPackage>();
    }

    /// <summary>
    /// Determine if the cached package list is up to date.
    /// </summary>
    /// <returns><c>true</c> if package list should be loaded.</returns>
    /// <param name="cacheTime">The last write time of the site packages directory.</param>
    protected virtual bool IsPackageCacheCurrent(out DateTime cacheTime) => GetSitePath().IsLastWriteTimeCurrent(m_packageCacheTime, out cacheTime);


    /// <summary>
    /// Load path from site-packages pth file
    /// </summary>
    /// <param name="pkgSpec"></param>
    protected virtual void UpdateFromPackagePTHFile(PackageSpec pkgSpec)
    {
      var sitePath = GetSitePath();
      // E.g. a spec with Id "foo" looks only for site-packages/foo.pth; a missing file is skipped
      // silently by UpdateFromPTHFile.
      var pthFile = Path.Combine(sitePath, pkgSpec.Id + ".pth");
      UpdateFromPTHFile(sitePath, pthFile);
    }
    protected virtual void UpdateFromPTHFiles(string site)
    {
      // A missing directory is a no-op; otherwise every *.pth file in it is handled in the order
      // Directory.GetFiles returns them.
      if (Directory.Exists(site)) {
        foreach (var pthFile in Directory.GetFiles(site, "*.pth")) {
          UpdateFromPTHFile(site, pthFile);
        }
      }
    }
    protected virtual void UpdateFromPTHFile(string site, string pthFile)
    {
      if (!File.Exists(pthFile))
        return;

      // The built script goes to the embedded engine in one piece. Any failure, from reading the
      // file or running the script, is logged and swallowed, so a bad .pth file never fails an
      // install.
      try {
        // alter path cannot add new paths to console but we still allow path specification in pth file
        var builder = new StringBuilder(@"import sys
TELTERA_PYNET_ORIG_PATHS = sys.path
sys.path.append(r""" + site + @""")
");
        // Lines starting with "#" are skipped, lines starting with "import" are copied into the
        // script, and any other line is treated as a directory.
        foreach (var line in File.ReadAllText(pthFile).ToLinesLazy()) {
          if (!line.StartsWith("#")) {
            if (line.StartsWith("import")) {
              builder.AppendLine(line);
            } else {
              // Relative entries resolve against the site directory, e.g. "src" gives
              // site-packages/src; an absolute line replaces the site part, because Path.Combine
              // keeps the second path when it is rooted.
              var path = Path.Combine(site, line);
              // Entries that are not existing directories are ignored, neither stored in m_paths
              // nor added to sys.path.
              if (Directory.Exists(path)) {
                RhinoCode.Logger.Info($"Adding search path {path} (from {pthFile})");
                m_paths.Add(path);
                builder.Append("sys.path.append(r\"");
                builder.Append(path);
                builder.AppendLine("\")");
              }
            }
          }
        }

        // The script ends by binding sys.path to the list saved under TELTERA_PYNET_ORIG_PATHS at
        // the start, then importing site.
        builder.AppendLine(@"
sys.path = TELTERA_PYNET_ORIG_PATHS
import site
");
        var engine = GetEngine();
        // The engine is used only while holding its GIL. Search paths are reset to the runtime's
        // list before the script runs.
        using (engine.GIL()) {
          engine.SetSearchPaths(m_runtime.SearchPaths);

          engine.RunScript(builder.ToString());
        }
      } catch (Exception ex) {
        RhinoCode.Logger.Error($"Error loading pth file @ {pthFile} | {ex}");
      }
    }
    /// <summary>
    /// Update the cached package list if it has changed.
    /// </summary>
    protected virtual void UpdatePackageCacheIfExpired()
    {
      // When current, the stored listing is kept and no pip process is started.
      if (IsPackageCacheCurrent(out var cacheTime))
        return;

      UpdatePackageCache(cacheTime);
    }

    /// <summary>
    /// Update the cached package list.
    /// </summary>
    protected virtual void UpdatePackageCache(DateTime cacheTime)
    {
      if (!m_runtime.SupportsPackaging) {
        return;
      }

      // Runs "pip list --format freeze" through Pip, which passes no progress; the exit code is
      // not checked and whatever output came back is parsed.
      var pkgList = PipList().Output;

      // cache packages
      var pkgSet = new HashSet<CPythonPackage>();
      var paths = GetPackageQueryPaths().ToArray();
      foreach (var line in pkgList.Split('\n')) {
        // Each line is trimmed, which also removes a trailing carriage return, and parsed against
        // the query paths. The set merges repeats across lines.
        pkgSet.UnionWith(CPythonPackage.Parse(paths, line.Trim()));
      }

      m_packageCache = pkgSet.ToArray();
      // The stamp is set only after the new array is in place, together with it.
      m_packageCacheTime = cacheTime;
    }

    protected virtual void MarkEnvironAsCorrupt(PackageSiteState state)
    {
      // The state changes in memory first, then the marker file is created so IsCorrupt and
      // ThrowIfCorrupt agree.
      m_state = state;
      Path.Combine(Location, CORRUPT_MARKER).EnsureFile();
    }

    /// <summary>
    /// Create an exception for install errors.
    /// </summary>
    protected virtual Exception CreateInstallException(string message, ProcessResult result)
    {
      var buffer = new StringBuilder();
      // stdout and stderr are searched together, since pip can report the failure on either
      // stream.
      buffer.AppendLine(result.Output);
      buffer.AppendLine(result.Error);
      var errors = buffer.ToString();
      if (string.IsNullOrEmpty(errors)) {
        RhinoCode.Logger.Error($"pip install error | no output");
        return new EnvironException(message);
      }

      RhinoCode.Logger.Error($"pip install error | {errors}");
      // The patterns are tried from most to least specific: a locked binary file, then a cmake
      // error, then any "error:" line. The first hit becomes the exception message.
      var match = s_accessDeniedErrorFinder.Match(errors);
      if (match.Success) {
        return new EnvironException($"Access Denied: {match.Groups["name"].Value} is already loaded");
      }

      match = s_cmakeErrorFinder.Match(errors);
      if (match.Success) {
        return new EnvironException(match.Groups["message"].Value);
      }

      match = s_pipErrorFinder.Match(errors);
      if (match.Success) {
        var errorMsg = match.Groups["message"].Value ?? string.Empty;
        // pip can print a bare "error: Exception" line, which carries no detail and is replaced by
        // a generic message.
        if (errorMsg.Equals("exception", StringComparison.InvariantCultureIgnoreCase))
          return new EnvironException("Unknown Install Error");

        return new EnvironException(errorMsg);
      }

      // No pattern matched, so the caller's summary such as "Error installing six" is used.
      return new EnvironException(message);
    }

    protected IEnumerable<CPythonPackage> QueryInstalledPackages(ProcessResult pipInstallResult)
    {
      return QueryPackagesFromOutput(pipInstallResult, "Successfully installed");
    }

    protected IEnumerable<CPythonPackage> QueryRemovedPackages(ProcessResult pipUninstallResult, CPythonPackage[] installed)
    {
      // pip has deleted the dist-info folders of what it removed, so the removed packages are taken
      // from those queried before the uninstall, e.g. "Successfully uninstalled six-1.16.0".
      return installed.Where(pkg => pipUninstallResult.Output.Contains($"Successfully uninstalled {pkg.Id}-{pkg.Version}"));
    }

    protected IEnumerable<CPythonPackage> QueryPackagesFromOutput(ProcessResult pipResult, string prefix)
    {
      var succeeded = pipResult.Output;
      // Only the first occurrence of the prefix counts, and everything after it up to the end of
      // the output is trimmed and parsed, e.g. "Successfully installed numpy-2.1.0 six-1.16.0"
      // gives " numpy-2.1.0 six-1.16.0".
      var idx = succeeded.IndexOf(prefix);
      if (idx >= 0) {
        var paths = GetPackageQueryPaths().ToArray();
        var stuff = succeeded.Substring(idx + prefix.Length);
        return CPythonPackage.Parse(paths, stuff.Trim());
      }

      return Enumerable.Empty<CPythonPackage>();
    }

    /// <summary>
    /// Throws only when RhinoCode reports no web access; otherwise it returns and the caller goes
    /// on to mark the environment and build its own exception.
    /// </summary>
    static void ThrowIfNoInternetAccess(string message)
    {
      if (!RhinoCode.IsWebAccessible()) {
        throw new EnvironException($"{message} with no internet access");
      }
    }
    #endregion protected helpers

    #region internal helpers

    /// <summary>
    /// List packages installed with pip.
    /// </summary>
    protected virtual ProcessResult PipList(Action<ProcessStartInfo> config = null)
    {
      return Pip(GetPipListArguments(), null, config);
    }

    /// <summary>
    /// List frozen packages installed with pip.
    /// </summary>
    protected virtual ProcessResult PipFreeze(Action<ProcessStartInfo> config = null)
    {
      return Pip(GetPipFreezeArguments(), null, config);
    }

    /// <summary>
    /// Pip install packages from a <see cref="PackageSpec"/> array.
    /// </summary>
    /// <param name="pkgSpecs"></param>
    /// <param name="progress"></param>
    /// <param name="dependencies"></param>
    /// <param name="config"></param>
    /// <returns></returns>
    protected virtual ProcessResult PipInstallSpecs(PackageSpec[] pkgSpecs, IProgress<ProgressReport> progress = null, bool dependencies = true, Action<ProcessStartInfo> config = null)
    {
      var pkgArgs = GetPackageSpecArguments(pkgSpecs, true);
      return PipInstall(pkgArgs, progress, dependencies, config);
    }

    /// <summary>
    /// Pip install with raw install specifications.
    /// </summary>
    /// <param name="argSpecs"></param>
    /// <param name="progress"></param>
    /// <returns></returns>
    protected virtual ProcessResult PipInstallArgumentSpecs(CPythonPackageArgsSpec[] argSpecs, IProgress<ProgressReport> progress = null, bool dependencies = true, Action<ProcessStartInfo> config = null)
    {
      var sb = new StringBuilder();
      var se = new StringBuilder();
      foreach (var argSpec in argSpecs) {
        // Each argument spec gets its own pip process with its raw argument string. The first
        // non-zero exit returns that process's result, leaving out the output of earlier
        // successful runs.
        var result = PipInstall(argSpec.GetArguments(), progress, dependencies, config);
        if (result.ExitCode != 0) {
          return result;
        }

        sb.AppendLine(result.Output);
        se.AppendLine(result.Error);
      }

      // Success merges every run's output and error text under exit code 0, so
      // QueryInstalledPackages finds the first "Successfully installed" block in the merged text.
      return new ProcessResult(0, sb.ToString(), se.ToString());
    }

    /// <summary>
    /// Pip install packages with install arguments.
    /// </summary>
    /// <param name="args"></param>
    /// <param name="progress"></param>
    protected virtual ProcessResult PipInstall(string args, IProgress<ProgressReport> progress = null, bool dependencies = true, Action<ProcessStartInfo> config = null)
    {
      var pipArgs = new StringBuilder(GetPipInstallArguments(dependencies));
      pipArgs.Append(' ');
      pipArgs.Append(args);
      // The caller's config runs first, then CL is overwritten, so a CL set by the caller does not
      // survive.
      return Pip(pipArgs.ToString(), progress, startInfo => {
        config?.Invoke(startInfo);
        var cflags = new StringBuilder();
        cflags.Append($@"-I{Path.Combine(m_runtime.PythonHome, INCLUDE_DIR_NAME)}");
        cflags.Append(' ');
        cflags.Append($@"-I{Path.Combine(Location, INCLUDE_DIR_NAME)}");
        // CL is read by the Microsoft C compiler as extra options, so native builds during install
        // see both include directories, e.g. "-I<home>\include -I<env>\include".
        startInfo.EnvironmentVariables["CL"] = cflags.ToString();
      });
    }

    /// <summary>
    /// Pip uninstall packages from a <see cref="PackageSpec"/> array
    /// </summary>
    /// <param name="pkgSpecs"></param>
    /// <param name="progress"></param>
    /// <param name="config"></param>
    /// <returns></returns>
    protected virtual ProcessResult PipUninstallSpecs(PackageSpec[] pkgSpecs, IProgress<ProgressReport> progress = null, Action<ProcessStartInfo> config = null)
    {
      var pkgArgs = GetPackageSpecArguments(pkgSpecs, false);
      return PipUninstall(pkgArgs, progress, config);
    }

    /// <summary>
    /// Pip uninstall packages with uninstall arguments.
    /// </summary>
    /// <param name="args"></param>
    /// <param name="progress"></param>
    protected virtual ProcessResult PipUninstall(string args, IProgress<ProgressReport> progress = null, Action<ProcessStartInfo> config = null)
    {
      var pipArgs = new StringBuilder(GetPipUninstallArguments());
      pipArgs.Append(' ');
      pipArgs.Append(args);
      return Pip(pipArgs.ToString(), progress, startInfo => {
        config?.Invoke(startInfo);
      });
    }

    /// <summary>
    /// Execute pip directly with provided pip <paramref name="args"/>.
    /// </summary>
    /// <param name="args">Arguments for the pip module; Cf https://pip.pypa.io/en/stable/reference/</param>
    /// <param name="progress">.</param>
    /// <param name="config">A configuration action.</param>
    /// <returns></returns>
    protected virtual ProcessResult Pip(string args, IProgress<ProgressReport> progress, Action<ProcessStartInfo> config)
    {
      var pipArgs = new StringBuilder(GetPipArguments());
      pipArgs.Append(' ');
      pipArgs.Append(args);
      // With a progress receiver, output is streamed so pip lines can be reported as they arrive,
      // and stdout and stderr are collected into a new ProcessResult.
      if (progress != null) {
        var stdout = new StringBuilder();
        var stderr = new StringBuilder();
        return new ProcessResult(m_runtime.RunPython(GetPythonBinary(), pipArgs.ToString(), CancellationToken.None, entry => {
          if (!string.IsNullOrWhiteSpace(entry)) {
            // Lines starting with a space are pip's indented detail lines. They are kept in stdout
            // but not reported as progress; blank lines are dropped entirely.
            if (!entry.StartsWith(" ")) {
              progress.Report(new ProgressReport(0.0f, entry, false));
            }
            stdout.AppendLine(entry);
          }
        },
        (sender, e) => {
          // e.Data is null when the stream closes, and blank error lines are skipped.
          string error = e.Data ?? string.Empty;
          if (string.IsNullOrWhiteSpace(error)) {
            return;
          }
          stderr.AppendLine(error);
        }, startInfo => {
          config?.Invoke(startInfo);
          // Runs after the caller's config, so any PIP_ variable the caller set is removed again
          // before pip starts.
          SetPipEnvironmentVariables(m_runtime, startInfo);
        }).ExitCode, stdout.ToString(), stderr.ToString());
      } else {
        // Without progress the runtime's result is returned directly; neither path can be
        // cancelled, since both pass CancellationToken.None.
        return m_runtime.RunPython(GetPythonBinary(), pipArgs.ToString(), CancellationToken.None, startInfo => {
          config?.Invoke(startInfo);
          SetPipEnvironmentVariables(m_runtime, startInfo);
        });
      }
    }
    #endregion internal helpers

    protected void EnsureReady()
    {
      // Checks only the in-memory state. The protected constructor starts as Corrupt, and a failed
      // install or uninstall changes it, so both make this throw.
      if (m_state != PackageSiteState.Ok) {
        throw new EnvironException("Python 3 environment is not initialized, possibly due to runtime initialization error.");
      }
    }
  }
}
