/*
 * Installs a CPython runtime from an embedded zip into the runtime directory, then bootstraps pip,
 * setuptools and wheel with an embedded get-pip.py script. Deploy first clears the directory
 * through Uninstall, extracts the archive and writes pip.ini. When the web is reachable, get-pip
 * fetches the packages online. If that fails or there is no web access, it installs the three
 * embedded wheel resources offline with --no-index and --no-deps. Each temporary resource is
 * extracted by an EmbeddedResourceContext and deleted when its using block ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Storage;

namespace Rhino.Runtime.Code.Languages.PythonNet.Packages
{
  public sealed class RuntimeBinariesPackage : EmbeddedResource
  {
    private static readonly Assembly s_assembly = typeof(RuntimeBinariesPackage).Assembly;

    private readonly int _major;
    private readonly int _minor;

    private readonly string _pipKey;
    private readonly string _setuptoolsKey;
    private readonly string _wheelKey;

    public RuntimeBinariesPackage(
      int major, int minor,
      string key,
      string pipKey, string setuptoolsKey, string wheelKey) : base(s_assembly, key)
    {
      _major = major;
      _minor = minor;
      _pipKey = pipKey;
      _setuptoolsKey = setuptoolsKey;
      _wheelKey = wheelKey;
    }

    public bool IsDeployed(CPythonRuntime runtime)
    {
      // With major 3 and minor 9, this requires lib, python.exe and python39.dll under
      // RuntimeDirectory; if any of them is missing, the runtime is reported as not deployed.
      return new List<string> { "lib" }.Select(d => Path.Combine(runtime.RuntimeDirectory, d)).All(Directory.Exists)
             && new List<string> { "python.exe", $"python{_major}{_minor}.dll" }.Select(f => Path.Combine(runtime.RuntimeDirectory, f)).All(File.Exists);
    }

    public Result Deploy(CPythonRuntime runtime)
    {
      // If clearing the old runtime fails, nothing is extracted and the failure is returned.
      Result uninstall = Uninstall(runtime);

      if (uninstall.Failure)
        return uninstall;

      PackageExtractZipResult result = base.ExtractZipTo(runtime.RuntimeDirectory, true);

      if (result.Success)
      {
        StringBuilder arguments = new StringBuilder("get-pip.py");
        arguments.Append(" --no-warn-script-location");

        using (var context = new EmbeddedResourceContext("get-pip.py", runtime.RuntimeDirectory))
        {
          if (!context.TryPrepare(out Result r1)) return r1;

          ExtractTo(s_assembly, "pip.ini", runtime.RuntimeDirectory, "pip.ini");

          // An online failure is only logged; useOnline then stays false, so the offline install
          // below runs as a fallback.
          bool useOnline = false;

          if (RhinoCode.IsWebAccessible())
          {
            RhinoCode.Logger.Info("Installing pip (get-pip)");
            arguments.Append(" pip setuptools wheel");
            ProcessResult pResult = runtime.RunPython(arguments.ToString(), default,
              startInfo => { CPythonEnviron.SetPipEnvironmentVariables(runtime, startInfo); }
            );

            if (pResult.ExitCode != 0)
              RhinoCode.Logger.Error($"Failed to install latest pip | {pResult.Output}\n{pResult.Error}");

            useOnline = pResult.ExitCode == 0;
          }

          if (!useOnline)
          {
            using (var pContext = new EmbeddedResourceContext(_pipKey, runtime.RuntimeDirectory))
            using (var seContext = new EmbeddedResourceContext(_setuptoolsKey, runtime.RuntimeDirectory))
            using (var whContext = new EmbeddedResourceContext(_wheelKey, runtime.RuntimeDirectory))
            {
              // Returning from inside the using blocks still disposes the contexts created so far,
              // which deletes any files already extracted.
              if (!pContext.TryPrepare(out Result r2)) return r2;
              if (!seContext.TryPrepare(out Result r3)) return r3;
              if (!whContext.TryPrepare(out Result r4)) return r4;

              RhinoCode.Logger.Info("Installing pip (embedded)");
              // The arguments still start with get-pip.py and --no-warn-script-location. The
              // wheels are named by their resource keys, which are the file names TryPrepare
              // extracted them under.
              arguments.Append(" --no-index");
              arguments.Append(" --no-deps");
              arguments.Append(' ');
              arguments.Append(_pipKey);
              arguments.Append(' ');
              arguments.Append(_setuptoolsKey);
              arguments.Append(' ');
              arguments.Append(_wheelKey);

              ProcessResult pResult = runtime.RunPython(arguments.ToString(), default,
                pinfo => { CPythonEnviron.SetPipEnvironmentVariables(runtime, pinfo); }
              );

              if (pResult.ExitCode != 0)
              {
                RhinoCode.Logger.Error($"Failed to install pip from wheels | {pResult.Output}\n{pResult.Error}");
                return Result.Fail("Failed to install pip (embedded)");
              }
            }
          }
        }

        RhinoCode.Logger.Info("Successfully installed python runtime to " + runtime.RuntimeDirectory);
        return Result.Ok;
      }

      return result;
    }

    public Result Uninstall(CPythonRuntime runtime)
    {
      try
      {
        RhinoCode.Logger.Info("Clearing exiting runtime");

        // Only the directory's contents are deleted, not the directory itself; a missing directory
        // still counts as success.
        if (Directory.Exists(runtime.RuntimeDirectory)) runtime.RuntimeDirectory.DeleteContents(true);

        RhinoCode.Logger.Info("Successfully uninstalled existing runtime at " + runtime.RuntimeDirectory);
        return Result.Ok;
      }
      catch (System.Exception e)
      {
        RhinoCode.Logger.Error($"Error clearing existing runtime | {e}");
        return Result.Fail("Error clearing existing runtime");
      }
    }

    /// <summary>
    /// Extracts one resource from this assembly into the target directory, using its key as the
    /// file name, and deletes that file on Dispose whether or not preparation succeeded.
    /// </summary>
    private sealed class EmbeddedResourceContext : IDisposable
    {
      private readonly string _key;
      private readonly string _target;

      public EmbeddedResourceContext(string key, string targetPath)
      {
        _key = key;
        _target = targetPath;
      }

      public bool TryPrepare(out Result result)
      {
        result = EmbeddedResource.ExtractTo(s_assembly, _key, _target, _key);
        return result.Success;
      }

      public void Dispose()
      {
        Path.Combine(_target, _key).TryDeleteFile();
      }
    }
  }
}
