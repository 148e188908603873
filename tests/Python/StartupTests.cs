using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Languages.PythonNet;
using Xunit;

namespace Rhino.Tests.Python
{
  [Collection("Python")]
  public class StartupTests
  {
    readonly PythonRuntimeFixture _py;
    public StartupTests(PythonRuntimeFixture py) { _py = py; }

    // An unconfigured runtime asks first; "No" ends the start as cancelled.
    [PythonFact]
    public void UnconfiguredRuntimeAsksAndNoCancelsWithCPY002()
    {
      _py.InOtherDirectory(dir =>
      {
        var python = new CPython3();
        Assert.NotNull(python.Status.Query);
        python.Status.Query.Answer(false);
        Assert.Equal("CPY002", Assert.Single(python.Status.Diagnostics).Id);
        Assert.False(((CPythonRuntime)python.Runtime).IsReady);
      });
    }

    // The first start deploys the runtime; on Linux it ends with CPY001 at the support
    // wheels (Windows wheels and index wheels are not in the tree), after config.json is written.
    [PythonFact]
    public void FirstStartDeploysRuntimeAndEndsAtTheSupportWheels()
    {
      var dir = ((CPythonRuntime)_py.FirstStart.Runtime).RuntimeDirectory;
      Assert.True(Directory.Exists(Path.Combine(dir, "lib")));
      Assert.True(File.Exists(Path.Combine(dir, "python.exe")));
      var configs = CPythonRuntimeConfigs.LoadConfigs(Path.Combine(dir, "config.json"));
      Assert.Equal(CPythonRuntime.RuntimePatchNumber, configs.RuntimeInfo.Patch);
      Assert.Equal(RhinoCode.TargetArchitecture, configs.RuntimeInfo.Architecture);
      var error = Assert.Single(_py.FirstStart.Status.Diagnostics);
      Assert.Equal("CPY001", error.Id);
      Assert.Contains("pywin32", error.Exception.Message);
      Assert.True(_py.Runtime.IsReady);
    }

    // A process that is not the first finds no deployment and refuses to load.
    [PythonFact]
    public void NonFirstProcessWithoutConfigFails()
    {
      using (var other = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false }))
      {
        try
        {
          _py.InOtherDirectory(dir =>
          {
            File.WriteAllText(Path.Combine(dir, "python3.13.13.owner"), other.Id.ToString());
            var python = PythonRuntimeFixture.Start();
            var error = Assert.Single(python.Status.Diagnostics);
            Assert.Equal("CPY001", error.Id);
            Assert.Contains("Previous process failed to deploy runtime", error.Exception.Message);
          });
        }
        finally { other.Kill(); }
      }
    }

    // The engine is loaded by reflection from the runtime folder and runs Python.
    [PythonFact]
    public void EngineIsLoadedFromTheRuntimeFolder()
    {
      var engine = _py.Runtime.GetEngine();
      Assert.NotSame(CPythonEngine.None, engine);
      Assert.True(File.Exists(Path.Combine(_py.Runtime.RuntimeDirectory, "TelteRa.Python.Runtime.dll")));
      using (engine.GIL())
      {
        var scope = engine.CreateScope("__p3__", string.Empty);
        engine.RunScope(scope, "x = 6 * 7");
        Assert.True(engine.ScopeTryGet(scope, "x", out var x));
        Assert.Equal(42, engine.GetManagedObject(x));
        engine.DisposeScope(scope);
      }
    }

    // Reload, generated assemblies, reset (on another access to the same runtime); a code
    // built before the reset does not run on the reset runtime.
    [PythonFact]
    public void ResetRemovesConfigAndLaterCallsNeedReadiness()
    {
      _py.Runtime.Reload();
      Assert.All(_py.Runtime.GetGeneratedAssemblies(), a => Assert.StartsWith("__Python_Runtime_", a.GetName().Name));

      var second = PythonRuntimeFixture.Start();
      var runtime = (CPythonRuntime)second.Runtime;
      var configFile = Path.Combine(runtime.RuntimeDirectory, "config.json");
      var code = second.CreateCode("x = 1");
      code.Build(new Rhino.Runtime.Code.Execution.BuildContext());
      try
      {
        runtime.Reset();
        Assert.False(File.Exists(configFile));
        Assert.False(runtime.IsReady);
        Assert.Equal("Python 3 runtime has failed initialization.", Assert.Throws<LanguageException>(() => runtime.Reload()).Message);
        var context = new Rhino.Runtime.Code.Execution.RunContext();
        Assert.False(code.TryRun(context));
        Assert.Equal("Runtime is not configured", context.Error.Message);
      }
      finally { CPythonRuntimeConfigs.TryStoreConfigs(_py.Runtime.Configs); }
    }

    // A zip runtime package is extracted, recorded and put on the search paths.
    [PythonFact]
    public void RuntimePackageZipJoinsSearchPaths()
    {
      var package = new RuntimePackage(typeof(CPythonRuntime).Assembly, "p5pkg", "site-interop.zip");
      var path = _py.Runtime.AddPackage(package);
      Assert.Equal(Path.Combine(_py.Runtime.RuntimeDirectory, "p5pkg"), path);
      Assert.True(File.Exists(Path.Combine(path, "README.txt")));
      Assert.Contains(_py.Runtime.Configs.Packages, p => p.Id == "p5pkg");
      Assert.Contains(path, _py.Runtime.SearchPaths);
    }

    // Purging configs that hold stubs of cad 6.0, 7.1, 8.2 and 8.10 keeps 8.2 and 8.10 on disk.
    [PythonFact]
    public void PurgeDeletesStubsOfDroppedVersions()
    {
      var ids = new[] { "cad-6.0", "cad-7.1", "cad-8.2", "cad-8.10" };
      var stubsDir = Path.Combine(_py.Runtime.RuntimeDirectory, "site-stubs");
      foreach (var id in ids) Directory.CreateDirectory(Path.Combine(stubsDir, id));
      var file = Path.Combine(_py.Root, "p23.json");
      File.WriteAllText(file, "{ \"runtime\": { \"arch\": \"X64\", \"patch\": 3 }, \"stubs\": ["
        + string.Join(", ", ids.Select(id => $"{{ \"id\": \"{id}\", \"name\": \"cad\", \"version\": \"{id.Substring(4)}\" }}")) + "] }");
      CPythonRuntimeConfigs.LoadConfigs(file).PurgeAsync().Wait();
      Assert.Equal(new[] { "cad-8.10", "cad-8.2" }, Directory.GetDirectories(stubsDir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray());
    }

    // The interpreter locale follows the runtime's culture.
    [PythonFact]
    public void CultureSetsInterpreterLocale()
    {
      _py.Runtime.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
      var ctx = _py.Run("import locale\nloc = locale.setlocale(locale.LC_ALL)", null, "loc");
      Assert.True(ctx.Outputs.TryGet("loc", out var loc));
      Assert.Equal("C", loc);

      var failed = (CPythonRuntime)_py.FirstStart.Runtime;
      Assert.Throws<LanguageException>(() => failed.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture);
    }
  }
}
