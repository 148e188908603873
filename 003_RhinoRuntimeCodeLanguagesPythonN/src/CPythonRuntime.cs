/*
 * Deploys, loads and configures an embedded CPython runtime, then lets callers run Python
 * in-process through a CPythonEngine or as separate python.exe processes. The constructor only
 * works out paths and checks for a matching config file. InitRuntime does the work under an
 * Access.Run lock keyed by the runtime id: the first process clears and redeploys when
 * unconfigured, deploys binaries, the interop assembly and embedded packages, loads the engine,
 * prepares helper scopes and saves configs last. Package queries go to the Environs object created
 * during initialization. Most public operations call EnsureReady, so they throw until InitRuntime
 * has completed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Languages.PythonNet.Packages;
using Rhino.Runtime.Code.Storage;

namespace Rhino.Runtime.Code.Languages.PythonNet;

#region API

/// <summary>
/// CPython language runtime. Uses pythonnet (Python.Runtime.dll) to interact with CPython engine.
/// </summary>
public class CPythonRuntime : Runtime
{
    #region Constants

    /// <inheritdoc cref="ICPython.PythonMajorVersion"/>
    public const int PythonMajorVersion = 3;

    /// <inheritdoc cref="ICPython.PythonMinorVersion"/>
    public const int PythonMinorVersion = 13;

    /// <inheritdoc cref="ICPython.PythonPatchVersion"/>
    public const int PythonPatchVersion = 13;

    /// <summary>
    /// Compared with the patch stored in config.json by LoadConfigs, so changing this value makes
    /// every existing deployment count as unconfigured and be cleared and redeployed.
    /// </summary>
    public const int RuntimePatchNumber = 3;

    #endregion
    /// <summary>
    /// Paths in the order they were added; SearchPaths reverses and de-duplicates them, so the
    /// newest path comes first and a path added twice is listed where it was last added.
    /// </summary>
    protected readonly List<string> m_searchPaths = [];

    /// <summary>
    /// config.json inside RuntimeDirectory; ConfigureDeployment empties that directory, so the file
    /// is removed along with the rest of the deployment.
    /// </summary>
    protected readonly string m_configFile;

    /// <summary>
    /// Created by the constructor and created again by ConfigureDeployment after the runtime
    /// directory is emptied.
    /// </summary>
    protected readonly string m_cachesDirectory;

    /// <summary>
    /// Starts invariant and falls back to invariant when CurrentCulture is set to null; SetCulture
    /// maps invariant to the "C" locale.
    /// </summary>
    protected CultureInfo m_culture = CultureInfo.InvariantCulture;
    /// <summary>
    /// Assigned once by LoadEngine and reused afterwards; set to CPythonEngine.None when
    /// InitRuntime fails.
    /// </summary>
    protected CPythonEngine m_engine;

    /// <summary>
    /// Scopes created during initialization and held for the runtime's lifetime; the package spec
    /// scope is also the only scope TryCallPackageSpecParser runs code in.
    /// </summary>
    protected object m_fixLocaleScope;
    protected object m_fixSSLscope;
    protected object m_packageSpecScope;

    /// <summary>
    /// The language object whose RuntimeId names the runtime folder, the lock key and the folders
    /// that ConfigureDeployment clears.
    /// </summary>
    public ICPython Language { get; }

    /// <summary>
    /// Path to root cpython runtime.
    /// </summary>
    public string RuntimeDirectory { get; }

    /// <summary>
    /// On macOS the Python bundled beside the application; elsewhere the deployed RuntimeDirectory.
    /// Used for PYTHONHOME both in-process and for child processes.
    /// </summary>
    internal string PythonHome { get; }

    /// <summary>
    /// Pythonnet references paths to <c>lib/site-packages</c> which is expected to
    /// be in the same directory as <c>python.exe</c>.
    /// </summary>
    public string PythonLibDirectory { get; }

    /// <summary>
    /// Path to <c>python.exe</c>.
    /// </summary>
    public string PythonExecutable { get; }

    /// <summary>
    /// Whether or not this runtime supports package management features.
    /// </summary>
    public bool SupportsPackaging { get; }

    /// <summary>
    /// Whether or not a matching runtime configuration has been loaded or created.
    /// </summary>
    public bool IsConfigured { get; private set; }

    /// <summary>
    /// Whether or not the runtime has finished initialization.
    /// </summary>
    public bool IsReady { get; private set; }

    /// <summary>
    /// CPython runtime configs.
    /// </summary>
    public CPythonRuntimeConfigs? Configs { get; private set; }

    /// <summary>
    /// List of Python search/library paths.
    /// </summary>
    public IEnumerable<string> SearchPaths => m_searchPaths.Reverse<string>().Distinct();

    /// <summary>
    /// Paths the language server resolves imports in: site-packages, then the runtime's own paths.
    /// </summary>
    public IEnumerable<string> ScriptPaths => (Environs?.SearchPaths ?? []).Concat(SearchPaths);

    /// <summary>
    /// Folder for runtime caches.
    /// </summary>
    public string CachesDirectory => m_cachesDirectory;

    /// <summary>
    /// Cached enviroment state for <c>site-packages</c>.
    /// </summary>
    public CPythonEnvirons? Environs { get; private set; }

    /// <summary>
    /// CPython tracer interface.
    /// </summary>
    public CPythonTracer Tracer { get; }
    /// <summary>
    /// Python script that pythonnet compiles for loading CRhinoCode into python scripting environments.
    /// </summary>
    public string BEGIN_TRACE_SCRIPT = GetScript("trace_begin.py");

    /// <summary>
    /// Python script that pythonnet compiles for unloading CRhinoCode from python environents.
    /// </summary>
    public string END_TRACE_SCRIPT = GetScript("trace_end.py");

    /// <summary>
    /// Python script that pythonnet compiles for turning debug mode on.
    /// </summary>
    public string SET_TRACING_SCRIPT = GetScript("tracing_on.py");

    /// <summary>
    /// Python script that pythonnet compiles for setting debug mode off.
    /// </summary>
    public string UNSET_TRACING_SCRIPT = GetScript("tracing_off.py");
    /// <summary>
    /// Python script for converting package specifiers into pip install commands.
    /// </summary>
    public string PARSE_PACKAGE_SPEC_SCRIPT = GetScript("parse_package_spec.py");

    /// <summary>
    /// Python script for setting locales using locale.setlocale().
    /// </summary>
    public string SET_LOCALE_SCRIPT = GetScript("set_locales.py");

    /// <summary>
    /// Python script for fixing locale.getlocale() issues on win.
    /// </summary>
    public string FIX_LOCALES_SCRIPT = GetScript("fix_locales.py");
    /// <summary>
    /// Python script run in its own scope during initialization (outside macOS) to prepare the SSL
    /// context.
    /// </summary>
    public string FIX_SSL_SCRIPT = GetScript("fix_ssl.py");

    /// <summary>
    /// Python script to reload all modules in engine.
    /// </summary>
    public string RELOAD_MODULES_SCRIPT = GetScript("reload_modules.py");

    /// <summary>
    /// Runtime binaries package to deploy.
    /// </summary>
    public RuntimeBinariesPackage RuntimeBinaries { get; } = new(
        PythonMajorVersion, PythonMinorVersion,
        "cpython.zip",
        "pip-25.1.1-py3-none-any.whl",
        "setuptools-80.9.0-py3-none-any.whl",
        "wheel-0.45.1-py3-none-any.whl"
        );

    /// <summary>
    /// Interop assembly package to deploy.
    /// </summary>
    public RuntimeAssemblyPackage RuntimeAssembly { get; } = new
        (
            "TelteRa.Python.Runtime",
            "Python.Runtime.PythonEngineWrapper"
        );

    /// <summary>
    /// Embedded python packages.
    /// </summary>
    public ICollection<CPythonEmbeddedPackage> Packages { get; } = new CPythonEmbeddedPackage[]
    {
        new ZIPPackage("site-interop", addToSysPath: true), // package of pre-python site customizations
        new ZIPPackage("utils", addToSysPath: false),       // package of utility functions and classes

        // win32 python extensions
        new WheelPackage("pywin32-310-cp313-cp313-win_amd64.whl", dirName: "pywin32_system32"),    // windows api access
        new WheelPackage("psutil-7.0.0-cp37-abi3-win_amd64.whl", dirName: null),

        // pylint and its dependencies
        new WheelPackage(
            "pylint-3.3.7-py3-none-any.whl",
            dirName: null, required:
            [
                // pylint dependencies
                "astroid-3.3.10-py3-none-any.whl",
                "colorama-0.4.6-py2.py3-none-any.whl",
                "dill-0.4.0-py3-none-any.whl",
                "isort-6.0.1-py3-none-any.whl",
                "mccabe-0.7.0-py2.py3-none-any.whl",
                "platformdirs-4.3.8-py3-none-any.whl",
                "tomlkit-0.13.2-py3-none-any.whl",
            ]
        ),

        // pyflakes and its dependencies
        new WheelPackage("pyflakes-3.3.2-py2.py3-none-any.whl", dirName: null),
        new WheelPackage("pycodestyle-2.13.0-py2.py3-none-any.whl", dirName: null),

        // jedi and its dependencies
        new WheelPackage(
            "jedi-0.19.2-py2.py3-none-any.whl",
            dirName: null, required: [
                "parso-0.8.4-py2.py3-none-any.whl",
            ]),

        // black and its dependencies
        new WheelPackage(
            "black-25.1.0-cp313-cp313-win_amd64.whl",
            dirName: null,
            arch: TargetArchitecture.X64,
            required:
            [
                "click-8.2.1-py3-none-any.whl",
                "colorama-0.4.6-py2.py3-none-any.whl",
                "mypy_extensions-1.1.0-py3-none-any.whl",
                "packaging-25.0-py3-none-any.whl",
                "pathspec-0.12.1-py3-none-any.whl",
                "platformdirs-4.3.8-py3-none-any.whl",
            ]
        ),

        // allow for overriding pip certificates
        new WheelPackage("certifi-2025.4.26-py3-none-any.whl", dirName: null),
        new WheelPackage("truststore-0.10.5-py3-none-any.whl", dirName: null),
    };

    /// <summary>
    /// Only computes paths, creates the runtime and cache folders, and checks for a matching
    /// config; nothing is deployed or loaded until InitRuntime.
    /// </summary>
    public CPythonRuntime(ICPython cpyLang)
    {
        Language = cpyLang;

        RuntimeDirectory = Path.Combine(RhinoCode.Directory, Language.RuntimeId);
        RuntimeDirectory.EnsureDirectory();
        m_cachesDirectory = Path.Combine(RuntimeDirectory, "cache");
        m_cachesDirectory.EnsureDirectory();

        // macOS uses the bundled Python under the application base directory and gets no package
        // support; other systems deploy Python into RuntimeDirectory.
        var macos = RhinoCode.TargetOS is TargetOS.MacOS;
        PythonHome = macos
            ? Path.Combine(AppContext.BaseDirectory, "python")
            : RuntimeDirectory;

        PythonLibDirectory = Path.Combine(PythonHome, "lib");
        PythonExecutable = Path.Combine(PythonHome, "python.exe");
        m_configFile = Path.Combine(RuntimeDirectory, "config.json");

        // only support package installation from windows runtime
        IsConfigured = LoadConfigs();
        SupportsPackaging = !macos;
        Tracer = new CPythonTracer();
    }
    /// <summary>
    /// Initialize cpython runtime.
    /// </summary>
    public void InitRuntime(CPythonStartupSteps startup, out bool wasFirst)
    {
        // Access.Run runs the body under a lock keyed by the runtime id and passes in whether this
        // caller is first and whether an earlier holder gave up before finishing; the body returns
        // isFirst, which becomes wasFirst.
        wasFirst = Access.Run(Language.RuntimeId, (isFirst, wasAbandoned) =>
        {
            startup.BeginStep(CPythonStartupSteps.CreatingPythonEnvionment);
            RhinoCode.Logger.Info($"Initializing CPython {Language.Id.Version}/{RuntimePatchNumber} runtime");

            try
            {
                var macos = RhinoCode.TargetOS is TargetOS.MacOS;

                // deployment

                IsConfigured = LoadConfigs();
                // Only the first caller deploys; later callers rely on that deployment and fail if
                // it never completed.
                if (isFirst)
                {
                    // A missing or mismatched config means any earlier deployment is not trusted,
                    // so it is cleared and fresh configs are created before anything is deployed.
                    if (!IsConfigured)
                        ConfigureDeployment(startup);
                    
                    // deploy python language and engine
                    if (!macos)
                    {
                        DeployCPythonRuntime(startup);
                        DeployEngine(startup);
                    }
                }
                else
                {
                    // An abandoned earlier run may have left a half-written deployment, so this
                    // caller stops rather than load it.
                    if (wasAbandoned)
                        throw new LanguageException(
                            "Error initializing CPython runtime | Previous process failed before finishing deployment");
                    
                    if (!IsConfigured)
                        throw new LanguageException(
                            "Error initializing CPython runtime | Previous process failed to deploy runtime");
                }

                // loading

                LoadEngine(startup);
                Environs = new CPythonEnvirons(this);

                // Computed once because the same ZIP packages are deployed here and added to the
                // search paths below.
                var zips = Packages.OfType<ZIPPackage>().ToArray();
                if (isFirst)
                {
                    startup.BeginOptionalStep(CPythonStartupSteps.DeployingPythonPackages);
                    RhinoCode.Logger.Info("Deploying python packages");

                    DeployPackages(startup, zips);
                    // Support packages are deployed only where packaging is supported, which
                    // excludes macOS.
                    if (SupportsPackaging)
                    {
                        startup.BeginOptionalStep(CPythonStartupSteps.DeployingPythonSupportPackages);
                        RhinoCode.Logger.Info("Deploying python support packages");

                        var support = Packages.OfType<CPythonSupportPackage>().ToArray();
                        DeployPackages(startup, support);
                    }

                    // Saved only after every deployment step has succeeded. When the runtime was
                    // unconfigured, ConfigureDeployment already removed the old config file, so an
                    // interrupted deployment leaves none and the next process will not treat it as
                    // configured.
                    SaveConfigs(startup);
                }

                // python requires zip packages to be added to __main__.sys.path
                m_searchPaths.AddRange(zips.Where(s => s.AddToSysPath).Select(s => s.GetPackagesPath(this)));

                // prepare module scope for package spec conversion
                if (SupportsPackaging)
                    PreparePackageSpecParser(startup);

                if (!macos)
                {
                    FixPythonLocale(startup);
                    FixPythonSSL(startup);
                }

                // Set last, so EnsureReady keeps rejecting calls until every earlier step has
                // succeeded.
                IsReady = true;
                return isFirst;
            }
            catch
            {
                // Any failure leaves placeholder engine and environs objects before the exception
                // is rethrown, and IsReady stays false.
                m_engine = CPythonEngine.None;
                Environs = CPythonEnvirons.None;
                throw;
            }
        });
    }

    /// <summary>
    /// Returns true and stores the configs only when the saved architecture and patch number both
    /// match this process. For example, a config saved with patch 2 is rejected while
    /// RuntimePatchNumber is 3.
    /// </summary>
    private bool LoadConfigs()
    {
        var configs = CPythonRuntimeConfigs.LoadConfigs(m_configFile);
        if (configs is not null)
        {
            if (configs.RuntimeInfo.Architecture == RhinoCode.TargetArchitecture &&
                configs.RuntimeInfo.Patch == RuntimePatchNumber)
            {
                RhinoCode.Logger.Info($"Using existing runtime: {configs.RuntimeInfo}");
                Configs = configs;
                return true;
            }

            RhinoCode.Logger.Info($"Skipping runtime created on {configs.RuntimeInfo.Architecture} architecure");
        }

        return false;
    }

    /// <summary>
    /// Builds fresh configs for this patch number in memory; they reach disk only through
    /// SaveConfigs.
    /// </summary>
    private void InitConfigs()
    {
        RhinoCode.Logger.Info($"Configuring runtime@{Language.RuntimeId} for the " +
                              $"first time on {RuntimeInformation.ProcessArchitecture}");
        Configs = new CPythonRuntimeConfigs(m_configFile, RuntimePatchNumber);
    }

    /// <summary>
    /// Deploy standalone cpython runtime.
    /// </summary>
    private void DeployCPythonRuntime(CPythonStartupSteps startup)
    {
        // Returns early when the binaries are already present, so a first run after a config
        // mismatch deploys only what is missing.
        if (RuntimeBinaries.IsDeployed(this))
            return;

        RhinoCode.Logger.Info($"Deploying CPython {Language.Id.Version}/{RuntimePatchNumber} runtime");
        startup.BeginOptionalStep(CPythonStartupSteps.DeployingPythonRuntime);
        // The deploy result's message and exception are wrapped together so the startup failure
        // shows both.
        var result = RuntimeBinaries.Deploy(this);
        if (result.TryGetException(out var exc))
            throw new Exception("Error deploying CPython runtime | " + result.Message + " ", exc);
    }

    /// <summary>
    /// Deploy interop assembly.
    /// </summary>
    private void DeployEngine(CPythonStartupSteps startup)
    {
        // Returns early when the interop assembly is already present.
        if (RuntimeAssembly.IsDeployed(this))
            return;

        RhinoCode.Logger.Info($"Deploying CPython engine {RuntimeAssembly.AssemblyName}");
        startup.BeginOptionalStep(CPythonStartupSteps.DeployingPythonEngine);
        var result = RuntimeAssembly.Deploy(this);
        if (result.Failure)
            throw new Exception($"Error deploying CPython engine | {result.Message}");
    }

    /// <summary>
    /// Write cpython packages.
    /// </summary>
    private void DeployPackages(CPythonStartupSteps startup, CPythonEmbeddedPackage[] packages)
    {
        foreach (var package in packages)
        {
            startup.BeginOptionalStep(new Step("Installing \"" + package.Id + "\""));
            RhinoCode.Logger.Info($"Deploying package from \"{package}\"");
            var result = package.Install(this);
            if (result.Failure)
                throw new Exception($"Error deploying package \"{package}\" | {result.Message}");
        }
    }

    /// <summary>
    /// Write cpython runtime config file.
    /// </summary>
    private void SaveConfigs(CPythonStartupSteps startup)
    {
        RhinoCode.Logger.Info("Saving CPython runtime configs");
        startup.BeginOptionalStep(CPythonStartupSteps.SavingConfigs);
        CPythonRuntimeConfigs.TryStoreConfigs(Configs!);
    }

    /// <summary>
    /// Clear entire rhinocode deployment directory. This will ensure all permissions are cleared.
    /// </summary>
    private void ConfigureDeployment(CPythonStartupSteps startup)
    {
        startup.BeginOptionalStep(new Step("Clearing Python Runtime"));

        var root = RhinoCode.Directory;
        var dirs = Directory.GetDirectories(root);
        foreach (var dir in dirs)
        {
            var name = Path.GetFileName(dir);
            if (name.StartsWith(Language.RuntimeId)) dir.DeleteContents(true);
            else if (name.StartsWith("python3.")) Directory.Delete(dir, recursive: true);
        }

        // The runtime and cache folders are recreated because the loop above may have removed
        // their contents or the folders themselves.
        RuntimeDirectory.EnsureDirectory();
        m_cachesDirectory.EnsureDirectory();

        // Fresh configs replace any mismatched ones; they are written only at the end of
        // InitRuntime.
        InitConfigs();
    }

    /// <summary>
    /// Loads native python runtime and compiles interop scripts.
    /// </summary>
    private void LoadEngine(CPythonStartupSteps startup)
    {
        const string longPath = @"\\?\";
        // On Windows, the "\\?\" prefix marks PythonHome as an extended-length path so long
        // runtime directories are not cut off at the legacy path limit.
        var pythonHome = RhinoCode.TargetOS is TargetOS.Windows ? longPath + PythonHome : PythonHome;
        Environment.SetEnvironmentVariable("PYTHONHOME", pythonHome);
        RhinoCode.Logger.Info("PYTHONHOME: " + Environment.GetEnvironmentVariable("PYTHONHOME"));

        // Only logged here for diagnosis; this method never changes it.
        RhinoCode.Logger.Info("PYTHONPATH: " + Environment.GetEnvironmentVariable("PYTHONPATH"));

        // The environment variable is still set on every call, but an engine that is already
        // assigned is kept and not created again.
        if (m_engine is not null) return;
        try
        {
            m_engine = new CPythonEngine(this, sandboxed: false);
        }
        catch (Exception exc)
        {
            // The inner exception text is included so the cause behind the engine constructor's
            // failure is not lost.
            var pexc = exc.InnerException;
            if (pexc is not null)
                throw new LanguageException(
                    $"Error loading CPython engine | {exc} | Inner: {pexc}");

            throw new LanguageException(
                $"Error loading CPython engine | {exc}");
        }
    }

    /// <inheritdoc/>
    public override CultureInfo CurrentCulture
    {
        get => m_culture;
        // Setting the culture before initialization throws. Otherwise the value is stored and
        // pushed into Python through SetCulture.
        set // regression expects culture to latch to all packages in python env
        {
            EnsureReady();
            m_culture = value ?? CultureInfo.InvariantCulture;
            if (IsReady) SetCulture(m_culture);
        }
    }

    /// <inheritdoc/>
    public override string AddPackage(RuntimePackage package)
    {
        // Runs under the same runtime-id lock as InitRuntime and Reset, so installation cannot
        // overlap deployment or a reset.
        EnsureReady();
        return Access.Run(Language.RuntimeId, (_, _) =>
        {
            // The package is always handled as a ZIP package, and its path is returned whether or
            // not it was added to the search paths.
            var cpyPackage = ZIPPackage.FromRuntimePackage(package);
            var packagePath = cpyPackage.GetPackagesPath(this);

            var result = cpyPackage.Install(this);
            if (result.Failure)
                throw new EnvironException(
                    $"Error installing runtime package {package} | {result}");

            // The path is added to the in-memory search list only, so it lasts until the process
            // ends and is not added back by a later InitRuntime.
            if (cpyPackage.AddToSysPath)
                m_searchPaths.Add(packagePath);

            return packagePath;
        });
    }

    /// <inheritdoc/>
    public override void Reload()
    {
        EnsureReady();
        // The script runs inside the engine while holding the GIL.
        using (m_engine.GIL()) m_engine.RunScript(RELOAD_MODULES_SCRIPT);
    }

    /// <inheritdoc/>
    public override void Reset() => Access.Run(Language.RuntimeId, (_, _) =>
    {
        File.Delete(m_configFile);
        IsReady = false;
    });
    /// <inheritdoc/>
    public override IEnumerable<Assembly> GetGeneratedAssemblies()
    {
        // Assemblies are matched by name prefix among those loaded in the current AppDomain.
        EnsureReady();
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            if (assembly.GetName().Name!.StartsWith("__Python_Runtime_"))
                yield return assembly;
        }
    }

    #region Environs

    /// <summary>
    /// The package members below all pass straight through to Environs, which exists only after
    /// InitRuntime has reached engine loading.
    /// </summary>
    public override IEnumerable<PackageSpec> GetPackageDependencies(PackageSpec pkgSpec) =>
        Environs!.GetPackageDependencies(pkgSpec);

    public override IEnumerable<string> GetPackageLibraries(
        PackageSpec pkgSpec, TargetFramework framework, TargetArchitecture architecture)
        => Environs!.GetPackageLibraries(pkgSpec, framework, architecture);

    public override IEnumerable<string> GetPackageFiles(PackageSpec pkgSpec)
        => Environs!.GetPackageFiles(pkgSpec);

    public override IEnumerable<string> GetPackageFiles(PackageSpec pkgSpec, string path)
        => Environs!.GetPackageFiles(pkgSpec, path);

    public override PackageSiteState SiteState => Environs!.SitePackages.SiteState;
    public override bool Contains(PackageSpec pkgSpec) => Environs!.SitePackages.Contains(pkgSpec);
    public override IPackage? QueryPackage(PackageSpec pkgSpec) => Environs!.SitePackages.QueryPackage(pkgSpec);
    public override IEnumerable<IPackage> QueryPackages() => Environs!.SitePackages.QueryPackages();
    public override IEnumerable<IPackage> AddPackages(IEnumerable<PackageSpec> pkgSpecs) =>
        Environs!.SitePackages.AddPackages(pkgSpecs);

    public override IEnumerable<IPackage> AddPackages(IEnumerable<PackageSpec> pkgSpecs,
        IProgress<ProgressReport> progress) =>
        Environs!.SitePackages.AddPackages(pkgSpecs, progress);
    public override IEnumerable<IPackage> RemovePackages(IEnumerable<PackageSpec> pkgSpecs) =>
        Environs!.SitePackages.RemovePackages(pkgSpecs);

    public override IEnumerable<IPackage> RemovePackages(IEnumerable<PackageSpec> pkgSpecs,
        IProgress<ProgressReport> progress) =>
        Environs!.SitePackages.RemovePackages(pkgSpecs, progress);

    #endregion

    /// <summary>
    /// Get engine.
    /// </summary>
    public CPythonEngine GetEngine() => m_engine;

    /// <summary>
    /// Calls the Python parse_pip_arguments function. Options default to empty, items that are not
    /// dictionaries are dropped, and the method reports success only when at least one argument was
    /// parsed.
    /// </summary>
    public bool TryParsePipArguments(
        string text,
        out string[] options,
        out CPythonPipArgument[] arguments)
    {
        options = [];
        arguments = [];

        if (!TryCallPackageSpecParser("parse_pip_arguments", text, out var parsedResult))
            return false;

        options = parsedResult["options"] as string[] ?? options;

        var rawArguments = parsedResult["arguments"] as object[] ?? [];
        arguments = rawArguments
            .OfType<IDictionary<string, object?>>()
            .Select(argument =>
            {
                // Unknown or missing kinds become requirements, and editable is true only when
                // Python returned a boolean true.
                var kind = ParsePipArgumentKind(argument["kind"] as string);
                var value = argument["text"] as string;
                var editable = argument["editable"] is true;
                return new CPythonPipArgument(kind, value, editable);
            })
            .ToArray();
        return arguments.Length != 0;
    }

    /// <summary>
    /// Parses a Python package specifier string using <c>packaging.requirements.Requirement</c>
    /// and returns a structured dictionary containing the extracted parts.
    /// </summary>
    /// <returns>Parsed package-spec as a pip compatible requirement specifier.</returns>
    public bool TryParsePackageSpec(string specText,
        out string? name,
        out string? version,
        out string[] extras,
        out string[] specifiers,
        out string? url,
        out string? marker)
    {
        // Outputs start as null or empty, so on failure callers get these defaults and never stale
        // values.
        name = version = url = marker = null;
        extras = [];
        specifiers = [];
        if (!TryCallPackageSpecParser("parse_package_spec", specText, out var parsedResult))
            return false;
        name = parsedResult["name"] as string;
        version = parsedResult["version"] as string;
        extras = parsedResult["extras"] as string[] ?? extras;
        specifiers = parsedResult["specifiers"] as string[] ?? specifiers;
        url = parsedResult["url"] as string;
        marker = parsedResult["marker"] as string;
        // A result without a name counts as a failed parse even when other fields were filled.
        return name is not null;
    }

    public bool TryParsePackageLink(string link, 
        out string? name,
        out string? vcs,
        out string? url,
        out string? commit)
    {
        // Success depends on a URL being found; name, vcs and commit may stay null.
        name = vcs = url = commit = null;
        if (!TryCallPackageSpecParser("parse_package_link", link, out var parsedResult))
            return false;
        name = parsedResult["name"] as string;
        vcs = parsedResult["vcs"] as string;
        url = parsedResult["url"] as string;
        commit = parsedResult["commit"] as string;
        return url is not null;
    }

    /// <summary>
    /// Set debug mode to on or off.
    /// </summary>
    public void SetTracing(CPythonEngine engine, object? scope, bool enabled)
    {
        // Runs the on or off script in the scope the caller passes, against the engine the caller
        // passes, not necessarily m_engine.
        engine.RunScope(scope, enabled
            ? SET_TRACING_SCRIPT
            : UNSET_TRACING_SCRIPT);
    }

    /// <summary>
    /// Reload specific python module.
    /// </summary>
    public void ReloadModule(string name)
    {
        // Returns silently when no matching deployment was configured instead of throwing like
        // EnsureReady.
        if (!IsConfigured) return;

        // The module name is put into the source text as written. For "json" the script is "from
        // importlib import reload", "import json", "reload(json)" on separate lines.
        var reloadScript = new StringBuilder("from importlib import reload\n");
        reloadScript.Append("import ");
        reloadScript.AppendLine(name);
        reloadScript.Append("reload(");
        reloadScript.Append(name);
        reloadScript.AppendLine(")");

        using (m_engine.GIL())
            m_engine.RunScript(reloadScript.ToString());
    }

    /// <summary>
    /// Runs python process in background. Caller is responsible for disposing process once exited.
    /// </summary>
    public Process RunBackgroundPython(string arguments,
        Action<ProcessStartInfo>? config = null,
        bool setPythonHome = true)
        => RunBackgroundPython(PythonExecutable, arguments, config, setPythonHome);

    /// <inheritdoc cref="RunBackgroundPython(string,Action{ProcessStartInfo},bool)"/>
    public Process RunBackgroundPython(string pythonBinary, string arguments,
        Action<ProcessStartInfo>? config = null,
        bool setPythonHome = true) =>
        RhinoCode.RunBackgroundProcess(pythonBinary, ConfigurePythonArguments(arguments).ToString(), startInfo =>
        {
            // Runtime defaults are applied first, then the caller's changes.
            ConfigureProcess(startInfo, setPythonHome);
            config?.Invoke(startInfo);
        });

    /// <summary>
    /// Runs python process asynchronously and return result
    /// </summary>
    public Task<ProcessResult> RunPythonAsync(string arguments, CancellationToken token,
        Action<ProcessStartInfo>? config = null,
        bool setPythonHome = true)
        => RunPythonAsync(PythonExecutable, arguments, token, config, setPythonHome);

    /// <inheritdoc cref="RunPythonAsync(string,CancellationToken,Action{ProcessStartInfo},bool)"/>
    public Task<ProcessResult> RunPythonAsync(string pythonBinary, string arguments, CancellationToken token,
        Action<ProcessStartInfo>? config = null,
        bool setPythonHome = true) =>
        RhinoCode.RunProcessAsync(pythonBinary, ConfigurePythonArguments(arguments).ToString(), token, startInfo =>
        {
            // Same ordering as the background overload: runtime defaults first, then caller
            // changes.
            ConfigureProcess(startInfo, setPythonHome);
            config?.Invoke(startInfo);
        });

    /// <summary>
    /// Synchronously runs python process and returns result. Automatically disposes of process.
    /// </summary>
    public ProcessResult RunPython(string arguments, CancellationToken token,
        Action<ProcessStartInfo>? config = null,
        bool setPythonHome = true)
        => RunPython(PythonExecutable, arguments, token, config, setPythonHome);

    /// <inheritdoc cref="RunPython(string,CancellationToken,Action{ProcessStartInfo},bool)"/>
    public ProcessResult RunPython(string pythonBinary, string arguments,
        CancellationToken token,
        Action<ProcessStartInfo>? config = null,
        bool setPythonHome = true)
        => RhinoCode.RunProcess(pythonBinary, ConfigurePythonArguments(arguments).ToString(), token,
            startInfo =>
            {
                // Same ordering: runtime defaults first, then caller changes.
                ConfigureProcess(startInfo, setPythonHome);
                config?.Invoke(startInfo);
            });

    /// <summary>
    /// Synchronously runs python process and returns result. Automatically disposes of process.
    /// </summary>
    public ProcessResult RunPython(string arguments, CancellationToken token,
        Action<string> outputReceived,
        DataReceivedEventHandler errorReceived,
        Action<ProcessStartInfo>? config = null,
        bool setPythonHome = true)
        => RunPython(PythonExecutable, arguments, token, outputReceived, errorReceived, config, setPythonHome);

    /// <inheritdoc cref="RunPython(string,CancellationToken,Action{string},DataReceivedEventHandler,Action{ProcessStartInfo},bool)"/>
    public ProcessResult RunPython(string pythonBinary, string arguments,
        CancellationToken token,
        Action<string> outputReceived,
        DataReceivedEventHandler errorReceived,
        Action<ProcessStartInfo>? config = null,
        bool setPythonHome = true)
        => RhinoCode.RunProcess(pythonBinary, ConfigurePythonArguments(arguments).ToString(),
            token, outputReceived, errorReceived, startInfo =>
            {
                // Same ordering here; output and error lines go to the given handlers as the
                // process runs.
                ConfigureProcess(startInfo, setPythonHome);
                config?.Invoke(startInfo);
            });

    #endregion

    #region Privates

    /// <summary>
    /// The assembly whose manifest resources hold the Python scripts and whose folder
    /// AssemblyLocation reports.
    /// </summary>
    protected static readonly Assembly s_assembly = typeof(CPythonRuntime).Assembly;

    /// <summary>
    /// Gets the directory path of this assembly.
    /// </summary>
    public static string AssemblyLocation { get; } = Path.GetDirectoryName(s_assembly.Location)!;

    /// <summary>
    /// Maps "link" and "path" to their kinds; any other string or null falls back to Requirement.
    /// </summary>
    private static CPythonPipArgumentKind ParsePipArgumentKind(string? kind)
        => kind switch
        {
            "link" => CPythonPipArgumentKind.Link,
            "path" => CPythonPipArgumentKind.Path,
            _ => CPythonPipArgumentKind.Requirement,
        };
    /// <summary>
    /// Fetches embedded python script from assembly by name.
    /// </summary>
    private static string GetScript(string name)
    {
        var assemblyName = s_assembly.GetName().Name!;
        var scriptName = $"{assemblyName}.{name}";
        using var stream = s_assembly.GetManifestResourceStream(scriptName)!;
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    /// <summary>
    /// Prepends the isolated-mode flag to whatever arguments are passed, so "-m pip list" becomes
    /// "-I -m pip list".
    /// </summary>
    private StringBuilder ConfigurePythonArguments(string arguments)
    {
        const string pyI = "-I "; // enables isolated mode
        var joinedArgs = new StringBuilder(pyI);
        joinedArgs.Append(arguments);
        return joinedArgs;
    }

    /// <summary>
    /// Runs one named Python function in the shared package spec scope by assigning the text to
    /// __text__ and reading back __result__. For function "parse_package_spec" it runs "__result__
    /// = parse_package_spec(__text__)".
    /// </summary>
    private bool TryCallPackageSpecParser(
        string function,
        string text,
        out IDictionary<string, object?> result)
    {
        result = null!;
        // Fails quietly before initialization, when scope preparation failed, or for blank text,
        // so the public Try methods never throw for these cases.
        if (!IsReady || m_packageSpecScope is null || string.IsNullOrWhiteSpace(text))
            return false;

        try
        {
            // Setting the input, running and reading the result all happen under one GIL hold, so
            // calls do not interleave their __text__ and __result__ values in the shared scope.
            using (m_engine.GIL())
            {
                m_engine.ScopeSet(m_packageSpecScope, "__text__", text);
                m_engine.RunScope(m_packageSpecScope, $"__result__ = {function}(__text__)");
                if (m_engine.ScopeTryGet(m_packageSpecScope, "__result__", out var actualResult))
                    result = m_engine.GetManagedObject(actualResult) as IDictionary<string, object?>;
            }

            return result is not null;
        }
        catch (Exception exc)
        {
            // Python errors are logged with the text and function name and reported as a failed
            // parse instead of being rethrown.
            RhinoCode.Logger.Error($"Error parsing \"{text}\" with {function} | {exc}");
            return false;
        }
    }
    /// <summary>
    /// Child processes start in RuntimeDirectory and, unless the caller opts out, get PYTHONHOME as
    /// the plain path without the extended-length prefix used in LoadEngine.
    /// </summary>
    private void ConfigureProcess(ProcessStartInfo startInfo, bool setPythonHome)
    {
        startInfo.WorkingDirectory = RuntimeDirectory;
        // when we're bringing a rhino only package properly configures python runtime location

        if (setPythonHome)
            startInfo.EnvironmentVariables["PYTHONHOME"] = PythonHome;
    }

    /// <summary>
    /// Set cpython locales.
    /// </summary>
    private void SetCulture(CultureInfo cultureInfo)
    {
        // Invariant culture becomes "C"; other cultures swap hyphens for underscores, so "en-US"
        // becomes "en_US".
        var ci = CultureInfo.InvariantCulture == cultureInfo ? "C" : cultureInfo.ToString().Replace('-', '_');
        RhinoCode.Logger.Info("Setting cpython locale to " + ci);
        // The locale is applied by running the embedded script as ordinary code with a
        // __pylocale__ input.
        var command = Language!.CreateCode(SET_LOCALE_SCRIPT)!;
        command.Inputs.Add("__pylocale__");
        // The run leaves no record, cache, document undo or automatic parameter application
        // behind.
        var context = new RunContext(record: false, recompute: false)
        {
            CachePolicy = CachePolicy.None,
            RecordDocumentUndo = false,
            AutoApplyParams = false,
            Inputs = { ["__pylocale__"] = ci },
        };
        // The result of TryRun is ignored, so a failed locale change does not throw here.
        command.TryRun(context);
    }

    /// <summary>
    /// Runs the parser script once into a named scope that TryCallPackageSpecParser reuses for
    /// every parse.
    /// </summary>
    private void PreparePackageSpecParser(CPythonStartupSteps startup)
    {
        startup.BeginOptionalStep(CPythonStartupSteps.PreparingPackageSpecParser);
        RhinoCode.Logger.Info("Preparing package spec parser");
        try
        {
            using (m_engine.GIL())
            {
                m_packageSpecScope = m_engine.CreateScope("__package_spec_main__", "parse_package_spec.py");
                m_engine.RunScope(m_packageSpecScope, PARSE_PACKAGE_SPEC_SCRIPT);
            }
        }
        catch (Exception exc)
        {
            // The scope is cleared so parse calls fail quietly, and the exception still propagates
            // to end InitRuntime.
            m_packageSpecScope = null;
            RhinoCode.Logger.Error($"Error preparing package spec parser | {exc}");
            throw;
        }
    }

    /// <summary>
    /// Wraps locale.getlocale() so we can workaround getlocale() issue on CPython 3.8.* Windows.
    /// </summary>
    private void FixPythonLocale(CPythonStartupSteps startup)
    {
        startup.BeginOptionalStep(CPythonStartupSteps.FixingLocaleModule);
        RhinoCode.Logger.Info("Patching locale.getlocale");
        try
        {
            using (m_engine.GIL())
            {
                m_fixLocaleScope = m_engine.CreateScope("__locale_main__", "fix_locales.py");
                m_engine.RunScope(m_fixLocaleScope, FIX_LOCALES_SCRIPT);
            }
        }
        catch (Exception exc)
        {
            RhinoCode.Logger.Error($"Error patching locale.getlocale | {exc}");
            throw;
        }
    }

    /// <summary>
    /// Like the locale fix, this runs in its own named scope kept in a field, and any failure
    /// aborts initialization.
    /// </summary>
    private void FixPythonSSL(CPythonStartupSteps startup)
    {
        startup.BeginOptionalStep(CPythonStartupSteps.FixingSSLContext);
        RhinoCode.Logger.Info("Preparing SSL context");
        try
        {
            using (m_engine.GIL())
            {
                m_fixSSLscope = m_engine.CreateScope("__ssl_main__", "fix_ssl.py");
                m_engine.RunScope(m_fixSSLscope, FIX_SSL_SCRIPT);
            }
        }
        catch (Exception exc)
        {
            RhinoCode.Logger.Error($"Error preparing SSL context | {exc}");
            throw;
        }
    }

    /// <summary>
    /// Guards public operations that need a fully initialized runtime; IsReady is false before
    /// InitRuntime completes, after it fails, and after Reset.
    /// </summary>
    private void EnsureReady()
    {
        if (!IsReady)
            throw new LanguageException("Python 3 runtime has failed initialization.");
    }

    #endregion
}
