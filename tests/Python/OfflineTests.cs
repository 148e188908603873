using System;
using System.IO;
using System.Linq;
using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Languages.PythonNet;
using Xunit;

namespace Rhino.Tests.Python
{
  /// <summary>Tests that need no running interpreter.</summary>
  public class OfflineTests : IDisposable
  {
    readonly string Root = Path.Combine(Path.GetTempPath(), "rhino-tests-python-offline-" + Guid.NewGuid().ToString("N"));

    public OfflineTests() { Directory.CreateDirectory(Root); }
    public void Dispose() { Directory.Delete(Root, true); }

    // Installed packages are read from their dist-info folders.
    [Fact]
    public void PackagesAreReadFromDistInfo()
    {
      var site = Path.Combine(Root, "p13site");
      Directory.CreateDirectory(Path.Combine(site, "six-1.16.0.dist-info"));
      File.WriteAllText(Path.Combine(site, "six-1.16.0.dist-info", "METADATA"), "Name: six\nSummary: S\n\nbody\n");
      var package = Assert.Single(CPythonPackage.Parse(new[] { site }, "six==1.16.0"));
      Assert.Equal("six", package.Id);
      Assert.Equal("S", package.Description);
      Assert.Empty(CPythonPackage.Parse(new[] { site }, "other==1.0"));
    }

    // PEP 440 versions are normalised; malformed ones are refused.
    [Fact]
    public void VersionsAreNormalised()
    {
      var v = new CPythonPackageVersion("v1.2rc1-3");
      Assert.Equal("1.2rc1.post3", v.ToString());
      Assert.Equal(1, v.Major);
      Assert.Equal(2, v.Minor);
      Assert.Throws<ArgumentException>(() => new CPythonPackageVersion("1.0."));
      Assert.Throws<ArgumentException>(() => new CPythonPackageVersion("1.x"));
    }

    // Configs: a missing or bad file gives null; store then load keeps the runtime info.
    [Fact]
    public void ConfigsStoreAndLoad()
    {
      var file = Path.Combine(Root, "p23.json");
      Assert.Null(CPythonRuntimeConfigs.LoadConfigs(file));
      File.WriteAllText(file, "{ not json");
      Assert.Null(CPythonRuntimeConfigs.LoadConfigs(file));
      Assert.True(CPythonRuntimeConfigs.TryStoreConfigs(new CPythonRuntimeConfigs(file, 7)));
      Assert.Equal(7, CPythonRuntimeConfigs.LoadConfigs(file).RuntimeInfo.Patch);
    }

    static void BuildStubs(System.Reflection.Assembly assembly, string dir)
    {
      var treeType = typeof(CPythonRuntime).Assembly.GetType("Rhino.Runtime.Code.Languages.PythonNet.Stubs.StubsTree");
      treeType.GetMethod("BuildStubs", new[] { typeof(string) }).Invoke(Activator.CreateInstance(treeType, assembly), new object[] { dir });
    }

    // Stubs are generated for an assembly (the language's own: namespace
    // Rhino.Runtime.Code.Languages.PythonNet); instance methods take self, setters the value's type,
    // an array is System.Array of its element, qualified once.
    [Fact]
    public void StubsAreGeneratedForAnAssembly()
    {
      var dir = Path.Combine(Root, "p22");
      BuildStubs(typeof(CPythonRuntime).Assembly, dir);

      Assert.Contains("__all__ = [\"Runtime\"]", File.ReadAllText(Path.Combine(dir, "Rhino", "__init__.pyi")));
      var stubs = File.ReadAllText(Path.Combine(dir, "Rhino", "Runtime", "Code", "Languages", "PythonNet", "__init__.pyi"));
      Assert.Contains("# region: Rhino.Runtime.Code.Languages.PythonNet, Version=", stubs);
      Assert.Contains("class CPythonRuntime(", stubs);
      Assert.Contains("    def QueryPackages(self) -> ", stubs);
      Assert.Contains("    def CurrentCulture(self, value: Globalization.CultureInfo): ...", stubs);
      Assert.Contains("    def Release(self) -> System.Array[int]: ...", stubs);

      // The host's: a static settable property is written once, from its getter; a static event as the event only.
      var host = Path.Combine(Root, "p22host");
      BuildStubs(typeof(RhinoApp).Assembly, host);
      Assert.Equal(new[] { "    CommandPrompt: str", "    Idle: System.EventHandler" },
        File.ReadAllLines(Path.Combine(host, "Rhino", "__init__.pyi")).Where(l => l.Contains("CommandPrompt:") || l.Contains("Idle:")));
    }

    // A stubs file left with Windows line ends keeps one Exports region when another
    // assembly's stubs are written into its folder.
    [Fact]
    public void StubsFileWithWindowsLineEndsKeepsOneExportsRegion()
    {
      var dir = Path.Combine(Root, "p22crlf");
      BuildStubs(typeof(CPythonRuntime).Assembly, dir);
      var file = Path.Combine(dir, "Rhino", "__init__.pyi");
      File.WriteAllText(file, File.ReadAllText(file).Replace("\n", "\r\n"));
      BuildStubs(typeof(RhinoApp).Assembly, dir);
      var text = File.ReadAllText(file);
      Assert.Single(System.Text.RegularExpressions.Regex.Matches(text, "# region: Exports").Cast<System.Text.RegularExpressions.Match>());
      Assert.Contains("\"Runtime\"", text.Substring(0, text.IndexOf("# endregion")));
    }
  }
}
