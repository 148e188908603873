/*
 * Tests of the CPython package layer: creating, finding and cleaning up virtual environments,
 * installing and removing a wheel with pip, handling a failed install, configuring the Python and
 * pip processes, parsing package specifiers, and reading a script's declared packages. Every test
 * works through one shared PythonRuntimeFixture, so environments a test creates stay in the same
 * runtime folder that later tests see. NewEnviron adds a random suffix to each id for this reason,
 * because CreateEnviron refuses an id that already exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Languages.PythonNet;
using Xunit;

namespace Rhino.Tests.Python
{
  /// <summary>
  /// Tests in one xUnit collection share its fixture and never run in parallel with each other,
  /// which matters here because RhinoCode.WebAccess is static and is changed inside a test.
  /// </summary>
  [Collection("Python")]
  public class PackagesTests
  {
    readonly PythonRuntimeFixture _py;
    CPythonEnvirons Environs => _py.Runtime.Environs;
    public PackagesTests(PythonRuntimeFixture py) { _py = py; }

    /// <summary>Writes a wheel of one module (demo_pkg 1.0) into a folder of its own.</summary>
    string BuildWheel()
    {
      // A new GUID-named folder on each call keeps wheels from earlier calls from clashing with
      // this one.
      var dir = Path.Combine(_py.Root, "wheels", Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      // The file name follows the wheel naming pattern name-version-pythontag-abitag-platform;
      // py3-none-any marks a pure-Python wheel that installs anywhere.
      var path = Path.Combine(dir, "demo_pkg-1.0-py3-none-any.whl");
      // METADATA supplies the values the tests later check (Name demo-pkg, Version 1.0, Summary
      // Demo package). RECORD lists every entry, with its hash and size fields left empty.
      var files = new Dictionary<string, string>
      {
        ["demo_pkg/__init__.py"] = "VALUE = 1\n",
        ["demo_pkg-1.0.dist-info/METADATA"] = "Metadata-Version: 2.1\nName: demo-pkg\nVersion: 1.0\nSummary: Demo package\n\n",
        ["demo_pkg-1.0.dist-info/WHEEL"] = "Wheel-Version: 1.0\nGenerator: tests\nRoot-Is-Purelib: true\nTag: py3-none-any\n",
        ["demo_pkg-1.0.dist-info/RECORD"] = "demo_pkg/__init__.py,,\ndemo_pkg-1.0.dist-info/METADATA,,\ndemo_pkg-1.0.dist-info/WHEEL,,\ndemo_pkg-1.0.dist-info/RECORD,,\n",
      };
      using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
        foreach (var f in files)
          using (var w = new StreamWriter(zip.CreateEntry(f.Key).Open(), new UTF8Encoding(false)))
            w.Write(f.Value);
      return path;
    }

    /// <summary>
    /// Gives an id such as "pkgs-3fa9c1", so repeated runs against the same runtime folder never
    /// reuse an existing id.
    /// </summary>
    CPythonEnviron NewEnviron(string id) => Environs.CreateEnviron(id + "-" + Guid.NewGuid().ToString("N").Substring(0, 6));

    // A named environment is created as a venv, listed, found; the same name twice is refused.
    [PythonFact]
    public void EnvironIsCreatedListedAndUnique()
    {
      var env = Environs.CreateEnviron("tools");
      Assert.Equal("tools", env.Id);
      // The environment folder sits in the runtime's site-envs folder and is named from the id
      // plus a suffix.
      Assert.Equal(Path.Combine(_py.Runtime.RuntimeDirectory, "site-envs"), Path.GetDirectoryName(env.Location));
      Assert.StartsWith("tools-", Path.GetFileName(env.Location));
      // pyvenv.cfg is the file a Python venv writes at its root, so finding it shows that a venv
      // was created.
      Assert.True(File.Exists(Path.Combine(env.Location, "pyvenv.cfg")));
      Assert.Contains(env, Environs.QueryEnvirons());
      Assert.Same(env, Environs.OfIdentity("tools"));
      // "TOOLS" differs from "tools" only in case and is still refused, so ids are compared
      // without regard to case.
      Assert.Contains("already exists", Assert.Throws<Exception>(() => Environs.CreateEnviron("TOOLS")).Message);
      // ParseId drops only the trailing suffix, "my-env-x9" gives "my-env", so an id may contain
      // hyphens of its own.
      Assert.Equal("my-env", CPythonEnviron.ParseId("my-env-x9"));
    }

    // An environment marked corrupt is deleted when the environments are loaded.
    [PythonFact]
    public void CorruptEnvironIsDeletedAtLoad()
    {
      // ParseId would read this folder name as the id "broken". The empty .corrupt file is the
      // only thing that marks it.
      var dir = Path.Combine(Environs.Location, "broken-1234");
      Directory.CreateDirectory(dir);
      File.WriteAllText(Path.Combine(dir, ".corrupt"), string.Empty);
      // Building a new CPythonEnvirons over the same runtime loads the folder again, and that load
      // is what deletes the marked folder.
      var environs = new CPythonEnvirons(_py.Runtime);
      Assert.False(Directory.Exists(dir));
      Assert.DoesNotContain(environs.QueryEnvirons(), e => e.Id == "broken");
    }

    // A local wheel is installed with pip; the environment then lists and finds it.
    [PythonFact]
    public void LocalWheelInstallsAndIsListed()
    {
      var env = NewEnviron("pkgs");
      var wheel = BuildWheel();
      var installed = env.AddPackages(Environs.Parse(wheel)).ToArray();
      var package = Assert.Single(installed);
      Assert.Equal("demo-pkg", package.Id);
      Assert.Equal("1.0", package.Version.ToString());
      Assert.Equal("Demo package", package.Description);
      // A spec with no version matches the installed package whatever its version.
      Assert.True(env.Contains(new PackageSpec("demo-pkg")));

      // the package manager's local query (the index list is read from today's cache file)
      File.WriteAllText(Path.Combine(RhinoCode.Stage.Directory, "pip.cache"), "{\"projects\":[]}");
      // Querying "demo" returns "demo-pkg", so the local query matches on part of an id and not
      // only on the whole id.
      using (var connection = env.Connect(ConnectionContext.Default))
        Assert.Equal(new[] { "demo-pkg" }, connection.QueryLocal(new[] { new PackageSpec("demo") }, CancellationToken.None).Select(p => p.Id).ToArray());
    }

    // An installed package is uninstalled with pip; it is returned and PackagesRemoved tells of it.
    [PythonFact]
    public void InstalledPackageIsUninstalled()
    {
      var env = NewEnviron("rm");
      // The returned packages are not used. ToArray only makes sure the returned sequence is
      // enumerated in full.
      env.AddPackages(Environs.Parse(BuildWheel())).ToArray();
      Assert.True(env.Contains(new PackageSpec("demo-pkg")));
      PackagesEventArgs removedArgs = null;
      env.PackagesRemoved += (_, args) => removedArgs = args;
      var removed = Assert.Single(env.RemovePackages(new[] { new PackageSpec("demo-pkg") }).ToArray());
      Assert.Equal("demo-pkg 1.0 Demo package", $"{removed.Id} {removed.Version} {removed.Description}");
      // The handler has set removedArgs by the time RemovePackages has been enumerated, and its
      // list holds the same instance the call returned.
      Assert.Same(removed, Assert.Single(removedArgs.Packages));
      Assert.False(env.Contains(new PackageSpec("demo-pkg")));
    }

    // A failed pip install offline leaves the environment usable; online it marks it corrupt.
    [PythonFact]
    public void FailedInstallTakesOfflineAndOnlinePaths()
    {
      var env = NewEnviron("bad");
      // No file is ever written at this path, so pip fails every time.
      var missing = Environs.Parse(Path.Combine(_py.Root, "missing-1.0-py3-none-any.whl")).ToArray();
      try
      {
        RhinoCode.WebAccess = () => false;
        Assert.EndsWith("with no internet access", Assert.Throws<EnvironException>(() => env.AddPackages(missing)).Message);
        Assert.False(env.IsCorrupt());

        // The same failure with web access reported marks the environment corrupt, and
        // ThrowIfCorrupt then throws.
        RhinoCode.WebAccess = () => true;
        Assert.Throws<EnvironException>(() => env.AddPackages(missing));
        Assert.True(env.IsCorrupt());
        Assert.Throws<CorruptEnvironException>(() => env.ThrowIfCorrupt());
      }
      finally { RhinoCode.WebAccess = null; }
    }

    // Python runs isolated in the runtime folder with its home; pip gets only its own settings.
    [PythonFact]
    public void PythonAndPipProcessesAreConfigured()
    {
      // The one-line script prints the working folder, PYTHONHOME and sys.flags.isolated, which is
      // 1 when Python runs in isolated mode.
      var result = _py.Runtime.RunPython("-c \"import os, sys; print(os.getcwd()); print(os.environ['PYTHONHOME']); print(sys.flags.isolated)\"", CancellationToken.None);
      Assert.Equal(0, result.ExitCode);
      // The output is split on '\n' and each line is trimmed, so a trailing '\r' from Windows line
      // endings does not break the comparison.
      Assert.Equal(new[] { _py.Runtime.RuntimeDirectory, _py.Runtime.RuntimeDirectory, "1" },
        result.Output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray());

      var info = new ProcessStartInfo("pip");
      // A PIP_INDEX_URL inherited from the parent is planted here, and SetPipEnvironmentVariables
      // must remove it.
      info.EnvironmentVariables["PIP_INDEX_URL"] = "http://example.invalid";
      CPythonEnviron.SetPipEnvironmentVariables(_py.Runtime, info);
      Assert.False(info.EnvironmentVariables.ContainsKey("PIP_INDEX_URL"));
      Assert.Equal(Path.Combine(_py.Runtime.RuntimeDirectory, "pip.ini"), info.EnvironmentVariables["PIP_CONFIG_FILE"]);
      // PYTHONNOUSERSITE=1 keeps the user's site-packages folder off pip's path.
      Assert.Equal("1", info.EnvironmentVariables["PYTHONNOUSERSITE"]);
    }

    // Package specifiers and pip arguments are parsed by the runtime's parser.
    [PythonFact]
    public void PackageSpecsAreParsed()
    {
      var spec = Assert.Single(Environs.Parse("numpy==1.26.0"));
      Assert.Equal("numpy", spec.Id);
      Assert.Equal(VersionCompareRule.Exact, spec.CompareRule);
      Assert.Equal("1.26.0", spec.Version.ToString());

      // A range with two bounds does not become a single exact spec. It becomes an argument spec
      // whose text is quoted, so pip receives "requests>=2,<3" as one argument.
      var range = Assert.IsType<CPythonPackageArgsSpec>(Assert.Single(Environs.Parse("requests>=2,<3")));
      Assert.Equal("\"requests>=2,<3\"", range.GetArguments());

      // Text that starts with a pip option is passed through unquoted, just as it was written.
      var withOption = Assert.IsType<CPythonPackageArgsSpec>(Assert.Single(Environs.Parse("--pre numpy")));
      Assert.Equal("--pre numpy", withOption.GetArguments());

      // A version with no package name is rejected.
      Assert.Throws<ArgumentException>(() => Environs.Parse("==1.0"));
    }

    // A script's "# r:" line and its PEP 723 block are its package requirements.
    [PythonFact]
    public void ScriptDeclaresItsPackages()
    {
      // A "# r:" line lists package names separated by spaces, and it yields one entry holding
      // both specs.
      var code = _py.Language.CreateCode("# r: numpy pandas\nimport numpy\n");
      var entry = Assert.Single(code.Text.GetPackageSpecs().Entries);
      Assert.Equal(new[] { "numpy", "pandas" }, entry.Directive.Specs.Specs.Select(s => s.Id).ToArray());

      var block = "# /// script\n# dependencies = [\"requests<3\", \"rich\"]\n# ///\nimport rich\n";
      var pep723 = Assert.Single(_py.Language.CreateCode(block).Text.GetPackageSpecs().Entries);
      // The block's range runs from the "# /// script" line to the closing "# ///" line, counted
      // from 1.
      Assert.Equal(1, pep723.Range.Start.LineNumber);
      Assert.Equal(3, pep723.Range.End.LineNumber);
      // Id holds only the package name; the "<3" bound on requests is not part of it.
      Assert.Equal(new[] { "requests", "rich" }, pep723.Directive.Specs.Specs.Select(s => s.Id).ToArray());
    }

    // A PEP 723 block's table after the dependencies adds no requirements.
    [PythonFact]
    public void ScriptBlockTableIsNoRequirement()
    {
      // Entries in the [tool.uv] table after the dependencies list are not read as requirements.
      var block = "# /// script\n# dependencies = [\"rich\"]\n# [tool.uv]\n# constraint-dependencies = [\"urllib3<2\"]\n# ///\nimport rich\n";
      var pep723 = Assert.Single(_py.Language.CreateCode(block).Text.GetPackageSpecs().Entries);
      Assert.Equal(new[] { "rich" }, pep723.Directive.Specs.Specs.Select(s => s.Id).ToArray());
    }

  }
}
