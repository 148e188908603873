/*
 * Deploys a CPython runtime from a zip embedded in this assembly, found by its resource key, into
 * a runtime's directory. Deploy first empties that directory through Uninstall, then extracts the
 * archive, then runs chmod so the Python executable can run. IsDeployed checks only a few fixed
 * Python 3.9 paths rather than the archive's full contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Runtimes;
using Rhino.Runtime.Code.Serialization.Json;
using Rhino.Runtime.Code.Storage;

using static Rhino.Runtime.Code.RhinoCode;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
  [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
  public sealed class CPythonRuntimeBinaries : EmbeddedResource
  {
    private const int TIMEOUT_SECS = 30;

    public CPythonRuntimeBinaries(string key) : base(typeof(CPythonRuntimeBinaries).Assembly, key) { }

    public bool IsDeployed(CPythonRuntime runtime)
    {
      // Check for minimum required files existence
      IEnumerable<string> dirs = new List<string>()
      {
        "lib/python3.9"
      }.Select(d => Path.Combine(runtime.RuntimeDirectory, d));
      bool dirsExist = dirs.All(d => Directory.Exists(d));

      IEnumerable<string> files = new List<string>()
      {
        "python3.9",
        "libpython3.9.dylib"
      }.Select(f => Path.Combine(runtime.RuntimeDirectory, f));
      bool filesExist = files.All(f => File.Exists(f));

      // Both lists are non-empty, so the lib/python3.9 directory, the python3.9 binary and
      // libpython3.9.dylib must all exist under the runtime directory.
      return dirsExist && filesExist;
    }

    public Result Deploy(CPythonRuntime runtime)
    {
      // Make sure we clean up the runtime first
      Result uninstallResult = Uninstall(runtime);
      // If the old contents can't be cleared, the method stops before extraction, so new files are
      // not unpacked over a partly deleted runtime.
      if (uninstallResult.Failure)
        return Result.FailWith(uninstallResult);

      // clear is false because Uninstall has already emptied the directory.
      ExtractZipResult result = ExtractZipTo(runtime.RuntimeDirectory, clear: false);
      if (result.Success)
      {
        // NOTE: we need to explicitly mark the python executable as executable for CLib code to output anything.
        //  we only need on MacOS, on Windows, this won't happen.
        RhinoCode.Logger.Info($"Marking Python binary as executable: {runtime.PythonExecutable}");
        // The path is wrapped in single quotes and each embedded quote is rewritten as '\'' so the
        // shell receives one argument. A null executable path becomes an empty quoted string.
        RhinoCode.RunShell($"/bin/chmod +x '{(runtime.PythonExecutable ?? string.Empty).Replace("'", "'\\''")}'");

        Logger.Info($"Successfully installed python runtime to {runtime.RuntimeDirectory}");
        return Result.Ok;
      }

      return Result.FailWith(result);
    }

    public Result Uninstall(CPythonRuntime runtime)
    {
      try
      {
        // Clean up if necessary
        Logger.Info("Clearing exiting runtime");
        // A missing runtime directory is treated as already uninstalled and returns Ok.
        if (Directory.Exists(runtime.RuntimeDirectory))
        { runtime.RuntimeDirectory.DeleteContents(true); }

        Logger.Info($"Successfully uninstalled existing runtime at {runtime.RuntimeDirectory}");
        return Result.Ok;
      }
      catch (Exception e)
      {
        // The exception is logged in full, but the caller receives only a generic failure, which
        // Deploy passes on unchanged.
        Logger.Error($"Error clearing existing runtime | {e}");
        return Result.Fail("Error clearing existing runtime");
      }
    }
  }
}
