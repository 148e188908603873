using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Languages.PythonNet;
using Rhino.Runtime.Code.Platform;
using Xunit;

namespace Rhino.Tests.Python
{
  /// <summary>The host platform the tests register: no references of its own.</summary>
  sealed class TestPlatform : IPlatform
  {
    public PlatformIdentity Id { get; } = new PlatformIdentity("tests", new Version(1, 0, 0));
    public IEnumerable<CompileReference> GetReferences(TargetFramework framework) => Enumerable.Empty<CompileReference>();
  }

  /// <summary>
  /// One Python runtime for every test of this collection (one CPython per process). The first
  /// access deploys it: on Linux that start ends with CPY001 because the support wheels can not be
  /// installed here; the second access loads the deployed runtime, as a platform does on its next
  /// start, and is ready.
  /// </summary>
  public sealed class PythonRuntimeFixture : IDisposable
  {
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "rhino-tests-python-" + Process.GetCurrentProcess().Id);
    public CPython3 FirstStart { get; }
    public CPython3 Language { get; }
    public CPythonRuntime Runtime => (CPythonRuntime)Language.Runtime;

    public PythonRuntimeFixture()
    {
      if (PythonFactAttribute.SkipReason != null)
        return;
      RhinoCode.Directory = Root;
      RhinoCode.Platforms.Register(new TestPlatform());
      // pip is installed from the interpreter's own bundle either way; the "online" branch is the
      // one that needs no wheels embedded (their versions are not on this machine)
      RhinoCode.WebAccess = () => true;
      try
      {
        FirstStart = Start();
        Language = Start();
      }
      finally { RhinoCode.WebAccess = null; }
      if (!Runtime.IsReady)
        throw new InvalidOperationException("Python runtime did not start: " + string.Join("; ", Language.Status.Diagnostics.Select(d => d + " " + d.Exception))
          + "\nlog: " + string.Join("\n", (RhinoCode.Logger as PlatformLogger)?.Lines ?? Enumerable.Empty<string>()));
    }

    public static CPython3 Start()
    {
      var python = new CPython3();
      python.Status.Query?.Answer(true);
      return python;
    }

    /// <summary>Runs a script and returns the run context (outputs, printed text).</summary>
    public RunContext Run(string script, IDictionary<string, object> inputs = null, params string[] outputs)
    {
      var code = Language.CreateCode(script);
      var output = new MemoryStream();
      var context = new RunContext { OutputStream = output };
      foreach (var kv in inputs ?? new Dictionary<string, object>())
      {
        code.Inputs.Add(kv.Key);
        context.Inputs[kv.Key] = kv.Value;
      }
      foreach (var o in outputs) code.Outputs.Add(o);
      code.Run(context);
      context.TryWrite(System.Text.Encoding.UTF8.GetString(output.ToArray()));
      return context;
    }

    /// <summary>Runs <paramref name="action"/> with the platform's directory set to a fresh folder.</summary>
    public void InOtherDirectory(Action<string> action)
    {
      var dir = Path.Combine(Root + "-other", Guid.NewGuid().ToString("N"));
      RhinoCode.Directory = dir;
      try { action(dir); }
      finally { RhinoCode.Directory = Root; }
    }

    public void Dispose()
    {
      Language?.Shutdown();
      foreach (var dir in new[] { Root, Root + "-other" })
        if (Directory.Exists(dir)) { dir.DeleteContents(true); Directory.Delete(dir); }
    }
  }

  [CollectionDefinition("Python")]
  public sealed class PythonCollection : ICollectionFixture<PythonRuntimeFixture> { }
}

namespace Rhino.Tests.Python
{
  /// <summary>
  /// A test on the running interpreter. The code is written for CPython 3.13 (its venv options and
  /// folder names); when the build found no CPython 3.13 on the machine (the runtime it embedded is
  /// another version) these tests are skipped, saying so.
  /// </summary>
  public sealed class PythonFactAttribute : FactAttribute
  {
    public static string SkipReason { get; } = FindSkipReason();

    public PythonFactAttribute()
    {
      if (SkipReason != null) Skip = SkipReason;
    }

    static string FindSkipReason()
    {
      var assembly = typeof(CPythonRuntime).Assembly;
      using (var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".cpython.zip"))
      using (var zip = new System.IO.Compression.ZipArchive(stream))
        return zip.Entries.Any(e => e.FullName.StartsWith("lib/python3.13/"))
          ? null
          : "needs CPython 3.13 (the runtime's venv options and paths); the build found none on this machine";
    }
  }
}
