using System;
using System.IO;
using System.Linq;
using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Languages.PythonNet;

/// <summary>
/// Plays the scripting platform: creates the Python language (which starts its runtime), agrees to
/// the start-up question if one is asked, and runs one script with its output on the console.
/// usage: PythonExample [script.py] [runtime folder]
/// </summary>
static class Program
{
  static int Main(string[] args)
  {
    var script = args.Length > 0 && args[0].Length > 0 ? File.ReadAllText(args[0]) : "import sys\nprint('hello from python', sys.version.split()[0])";
    RhinoCode.Directory = args.Length > 1 && args[1].Length > 0 ? args[1] : Path.Combine(Path.GetTempPath(), "rhinocode-example");

    var python = Start();
    if (python.Status.HasErrors)
    {
      // The first access deploys; a deployment that ended early (on Linux the support wheels can
      // not be installed) but left a configured runtime is loaded by the next access.
      Console.Error.WriteLine("Starting again on the deployed runtime");
      python = Start();
      if (python.Status.HasErrors)
        return 1;
    }

    var code = python.CreateCode(script);
    var context = new RunContext { OutputStream = Console.OpenStandardOutput(), ErrorStream = Console.OpenStandardError() };
    var ok = code.TryRun(context);
    if (!ok)
      Console.Error.WriteLine(context.Error);
    python.Shutdown();
    return ok ? 0 : 2;
  }

  static CPython3 Start()
  {
    var python = new CPython3();
    python.Status.Query?.Answer(true);
    foreach (var d in python.Status.Diagnostics)
      Console.Error.WriteLine(d);
    return python;
  }
}
