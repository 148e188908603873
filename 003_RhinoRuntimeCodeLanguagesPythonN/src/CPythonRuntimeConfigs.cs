/*
 * Loads and saves the CPython runtime configuration as JSON and keeps the set of per-platform
 * stubs it refers to. LoadConfigs and TryStoreConfigs share one static lock and log failures
 * rather than throwing them. LoadConfigs records the path it read, and TryStoreConfigs later
 * writes back to that same path. The stubs live in a set that is saved under "stubs", filled
 * through AddStubs or Read, and trimmed by PurgeAsync.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;


using System.Collections.Generic;
using System.Linq;
using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Languages.PythonNet.Stubs;
using Rhino.Runtime.Code.Serialization;
using Rhino.Runtime.Code.Serialization.Json;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// Represents Python runtime info.
  /// Used to initialize then specialize config classes.
  /// </summary>
  public sealed class CPythonRuntimeConfigs : RuntimeConfigs<CPythonRuntimeInfo, RuntimePackageInfo>
  {
    /// <summary>
    /// Shared by LoadConfigs and TryStoreConfigs so that reads and writes of a config file within
    /// this process never overlap.
    /// </summary>
    private static readonly object s_ioLock = new();

    /// <summary>
    /// Returns null when the file does not exist or when reading or parsing throws, so callers must
    /// handle a null result.
    /// </summary>
    public static CPythonRuntimeConfigs LoadConfigs(string cfgFile)
    {
      lock (s_ioLock)
      {
        try
        {
          if (File.Exists(cfgFile))
          {
            var content = File.ReadAllText(cfgFile);
            var configs = JsonStream.Read<CPythonRuntimeConfigs>(content);
            // Set after parsing so that a later TryStoreConfigs writes back to the file this
            // instance came from.
            configs.ConfigFile = cfgFile;
            return configs;
          }
        }
        catch (Exception ex)
        {
          RhinoCode.Logger.Error($"Error reading cpython runtime configs from {cfgFile} | {ex.Message}\n{ex.StackTrace}");
        }

        return null;
      }
    }

    /// <summary>
    /// Overwrites ConfigFile with indented JSON. Returns true on success, or logs the error and
    /// returns false.
    /// </summary>
    public static bool TryStoreConfigs(CPythonRuntimeConfigs configs)
    {
      lock (s_ioLock)
      {
        try
        {
          File.WriteAllText(
            configs.ConfigFile,
            JsonStream.Write(configs, new JsonSerializerOptions { WriteIndented = true }));

          return true;
        }
        catch (Exception ex)
        {
          RhinoCode.Logger.Error($"Error writing cpython runtime configs to {configs.ConfigFile} | {ex.Message}\n{ex.StackTrace}");
        }

        return false;
      }
    }

    public static string GetLogFileName(PythonRuntimeLogs log)
    {
      return log switch
             {
#pragma warning disable 612
               PythonRuntimeLogs.DeployLog     => "runtime.log",
#pragma warning restore 612
               PythonRuntimeLogs.GetPipLog     => "pip-get.log",
               PythonRuntimeLogs.PipCommandLog => "pip.log",
               _                               => "runtime.log",
             };
    }

    public string ConfigFile { get; private set; }
    /// <summary>
    /// Because this is a set, an added PlatformStubs that equals one already present is not stored
    /// twice.
    /// </summary>
    private ICollection<PlatformStubs> _stubs = new HashSet<PlatformStubs>();

    public CPythonRuntimeConfigs() { }

    public CPythonRuntimeConfigs(string cfgFile, int patch)
    {
      ConfigFile = cfgFile;
      RuntimeInfo = new CPythonRuntimeInfo(patch);
    }

    /// <summary>
    /// Keeps the two highest versions for each platform name. For example, a platform with 3.9,
    /// 3.10 and 3.11 keeps 3.11 and 3.10. Despite its name, the "purged" set holds the survivors:
    /// it goes to PurgeExceptAsync and then replaces _stubs.
    /// </summary>
    public async Task PurgeAsync()
    {
      var purged = new HashSet<PlatformStubs>();

      // platform & versions { win-32_x64: [3.9.x, 3.10.x], win-arm64: [3.11.x, 3.12.x] };
      foreach (var platformStubs in _stubs.GroupBy(p => p.Name))
      {
        // cleanup by platform, keeping two most recent versions;
        var newest = platformStubs.OrderByDescending(p => p.Version).Take(2);
        purged.UnionWith(newest);
      }

      await CPythonStubbler.PurgeExceptAsync(purged);
      _stubs = purged;
    }

    internal PlatformStubs FindStubs(Platform.IPlatform platform)
    {
      // Compares each entry to the platform through PlatformStubs.Equals and returns null when
      // nothing matches.
      return _stubs.FirstOrDefault(st => st.Equals(platform));
    }

    internal void AddStubs(PlatformStubs stubs)
    {
      _stubs.Add(stubs);
    }

    public override void Read(IReader reader)
    {
      base.Read(reader);

      // When "stubs" is absent, the current set is left unchanged.
      if (reader.TryReadArray("stubs", out PlatformStubs[] stubs))
      {
        _stubs = new HashSet<PlatformStubs>(stubs);
      }
    }

    public override void Write(IWriter writer)
    {
      base.Write(writer);

      // An empty set is left out of the output, and Read then keeps its default empty set.
      if (_stubs.Count > 0)
      {
        writer.WriteArray("stubs", _stubs);
      }
    }
  }
}
