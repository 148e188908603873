/*
 * Generates Python type stubs for .NET assemblies, one directory per platform under a "site-stubs"
 * folder in the runtime directory, and records which assembly versions each directory holds.
 * CPythonStubbler runs once per process: it walks the registered platforms, then follows newly
 * registered ones, and either builds stubs through PlatformStubbler or only registers directories
 * that already exist. PlatformStubbler starts one background task per assembly and saves the
 * runtime configs after they finish. PlatformStubs and PlatformAssemblyStubs are the serialized
 * records in those configs, and they let unchanged assemblies be skipped on later runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Platform;
using Rhino.Runtime.Code.Serialization;
using Rhino.Runtime.Code.Storage;

namespace Rhino.Runtime.Code.Languages.PythonNet.Stubs
{
  internal static class CPythonStubbler
  {
    /// <summary>
    /// Activate completes this with true, so awaiting Yield guarantees that s_rootpath is set
    /// before PurgeExceptAsync lists directories.
    /// </summary>
    private static readonly TaskCompletionSource<bool> s_isInitd = new TaskCompletionSource<bool>();
    /// <summary>
    /// One entry per platform, added during Activate and again on each later Registered event.
    /// </summary>
    private static readonly ICollection<string> s_stubPaths = new List<string>();

    private static CPythonRuntime s_runtime;
    private static string s_rootpath;
    /// <summary>
    /// Only the first Activate call does any work, so SetResult runs once and later calls with
    /// another runtime or mode are ignored.
    /// </summary>
    private static bool s_activated = false;

    /// <summary>
    /// Builds or refreshes stubs for every platform. AddStubs below only registers stub directories
    /// that are already on disk.
    /// </summary>
    public static void  CreateStubs(CPythonRuntime runtime) => Activate(runtime, AddPlatformStubbler);

    public static void AddStubs(CPythonRuntime runtime) => Activate(runtime, (platform, _) => AddExistingStubs(platform));

    /// <summary>
    /// Provides a task that completes when <see cref="CPythonRuntime"/> stubs initialization is done.
    /// </summary>
    public static Task<bool> Yield() => s_isInitd.Task;

    /// <summary>
    /// For a stubs record with Id "x-1.2", this gives "&lt;runtime dir&gt;/site-stubs/x-1.2".
    /// </summary>
    public static string GetStubsPath(PlatformStubs stubs) => Path.Combine(s_rootpath, stubs.Id);

    /// <summary>
    /// Gets all stubs' paths.
    /// </summary>
    public static IEnumerable<string> GetStubsPaths() => s_stubPaths.AsEnumerable();

    /// <summary>
    /// Deletes every directory under the stubs root whose full path matches none of the given
    /// records. An empty sequence therefore removes them all.
    /// </summary>
    public static async Task PurgeExceptAsync(IEnumerable<PlatformStubs> stubs)
    {
      if (await Yield())
      {
        var expectedpaths = stubs.Select(GetStubsPath).Select(Path.GetFullPath);
        foreach (string path in Directory.GetDirectories(s_rootpath).Select(Path.GetFullPath))
        {
          if (expectedpaths.Contains(path))
            continue;

          TryDeleteStubsPath(path);
        }
      }
    }

    /// <summary>
    /// Returns false after logging if deletion throws. A path that no longer exists counts as
    /// success.
    /// </summary>
    private static bool TryDeleteStubsPath(string path)
    {
      try
      {
        if (Directory.Exists(path))
          Directory.Delete(path, true);
        return true;
      }
      catch (Exception ex)
      {
        RhinoCode.Logger.Error($"Error purging expired stubs at {path} | {ex}");
      }

      return false;
    }

    /// <summary>
    /// Only the first platform enumerated is passed as the host. Every platform registered later is
    /// passed false.
    /// </summary>
    private static void Activate(CPythonRuntime runtime, Action<IPlatform, bool> addStubs)
    {
      if (s_activated)
        return;

      s_runtime = runtime;
      s_rootpath = Path.Combine(s_runtime.RuntimeDirectory, "site-stubs");
      s_rootpath.EnsureDirectory();

      bool first = true;
      foreach (IPlatform platform in RhinoCode.Platforms)
      {
        addStubs(platform, first);
        first = false;
      }

      RhinoCode.Platforms.Registered += (p) => addStubs(p, false);
      s_activated = true;
      s_isInitd.SetResult(s_activated);
    }

    private static void AddPlatformStubbler(IPlatform platform, bool isHost)
    {
      // The stubbler starts its build tasks inside its constructor. Only its directory is kept
      // here.
      var stubber = new PlatformStubbler(s_rootpath, platform, s_runtime.Configs, isHost);
      s_stubPaths.Add(stubber.Path);
    }

    /// <summary>
    /// Builds nothing. A platform is listed only if the configs hold a record for it and that
    /// record's directory exists.
    /// </summary>
    private static void AddExistingStubs(IPlatform platform)
    {
      var stubs = s_runtime.Configs.FindStubs(platform);
      if (stubs != null)
      {
        string path = GetStubsPath(stubs);
        if (Directory.Exists(path))
          s_stubPaths.Add(path);
      }
    }
  }

  /// <summary>
  /// Identifies one assembly's stubs by name and version, as stored in a platform's record.
  /// </summary>
  internal sealed class PlatformAssemblyStubs : ISerializable, IEquatable<PlatformAssemblyStubs>
  {
    public string Name { get; private set; }

    public string Version { get; private set; }

    [DataConstructor]
    private PlatformAssemblyStubs() { }

    public PlatformAssemblyStubs(string name, string version)
    {
      Name    = name    ?? string.Empty;
      Version = version ?? string.Empty;
    }

    public bool Equals(PlatformAssemblyStubs other)
    {
      if (other == null)
        return false;

      return Name == other.Name
          && Version == other.Version;
    }

    public override bool Equals(object obj) => Equals(obj as PlatformAssemblyStubs);

    /// <summary>
    /// Hashing uses the name alone, which stays consistent with Equals because equal items always
    /// share a name.
    /// </summary>
    public override int GetHashCode() => Name.GetHashCode();

    public void Read(IReader reader)
    {
      Name    = reader.ReadString("name");
      Version = reader.ReadString("version");
    }

    public void Write(IWriter writer)
    {
      writer.WriteString("name",    Name);
      writer.WriteString("version", Version);
    }
  }

  internal sealed class PlatformStubbler
  {
    private static readonly object s_writelock = new object();
    /// <summary>
    /// An assembly is stubbed only if its name matches at least one of these. For example,
    /// "System.Core" matches, but a bare "System" does not, because the pattern needs a dot and at
    /// least one more character.
    /// </summary>
    private static readonly Regex[] s_includes = new[]
    {
      new Regex(@"^mscorlib"),
      new Regex(@"^System\..+"),
      new Regex(@"^Microsoft\..+"),
      new Regex(@"^Rhino\.Runtime\.Code.*")
    };

    /// <summary>
    /// These override the includes, so "Microsoft.Web.Infrastructure" is rejected even though it
    /// matches "^Microsoft\..+".
    /// </summary>
    private static readonly Regex[] s_excludes = new[]
    {
      new Regex(@"WindowsAPICodePack"),
      new Regex(@"^Microsoft\.Web.+")
    };

    private readonly IPlatform _platform;
    private readonly CPythonRuntimeConfigs _configs;

    public PlatformStubs PlatformStubs { get; }
    public string Path { get; }
    public bool IsHostPlatform { get; }

    /// <summary>
    /// Reuses the configs' record for the platform, or creates and registers a new one. It then
    /// queues stub builds for the platform's own assembly and its library references, plus the
    /// AppDomain's qualifying assemblies if this is the host.
    /// </summary>
    public PlatformStubbler(string rootPath, IPlatform platform, CPythonRuntimeConfigs configs, bool isHost)
    {
      _platform = platform;
      _configs  = configs;

      var ps = _configs.FindStubs(platform);
      if (ps != null)
        PlatformStubs = ps;
      else
      {
        PlatformStubs = new PlatformStubs(platform.Id);
        _configs.AddStubs(PlatformStubs);
        _configs.PurgeAsync();
      }

      Path = System.IO.Path.Combine(rootPath, PlatformStubs.Id);

      IsHostPlatform = isHost;

      var tasks = new List<Task>();

      RhinoCode.Logger.Info($"Building stubs for platform \"{platform.Id}\" references");
      tasks.Add(BuildStubsAsync(_platform.GetType().Assembly));

      var framework = RhinoCode.GetPreferredTargetFramework();
      foreach (var reference in _platform.GetReferences(framework))
      {
        if (!reference.IsLibrary || !reference.TryLoad(out var assembly))
          continue;

        tasks.Add(BuildStubsAsync(assembly));
      }
      
      // Only the host covers assemblies that are already loaded and subscribes to later loads.
      // That event subscription is never removed.
      if (IsHostPlatform)
      {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
          if (CanStub(assembly))
            tasks.Add(BuildStubsAsync(assembly));
        }

        AppDomain.CurrentDomain.AssemblyLoad += BuildStubsOnAssemblyLoad;
      }

      // The returned task is not awaited, so the constructor returns while builds run. The configs
      // are saved once all queued builds finish.
      AwaitStubTasks(tasks);
    }

    private void BuildStubsOnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
    {
      if (CanStub(args.LoadedAssembly))
      {
        Task.Run(async () =>
        {
          await BuildStubsAsync(args.LoadedAssembly);
          // A late-loaded assembly saves the configs on its own, because the constructor's save
          // may already have happened.
          CPythonRuntimeConfigs.TryStoreConfigs(_configs);
        });
      }
    }

    private async Task AwaitStubTasks(IEnumerable<Task> tasks)
    {
      await Task.WhenAll(tasks);
      CPythonRuntimeConfigs.TryStoreConfigs(_configs);
    }

    private Task BuildStubsAsync(Assembly assembly)
    {
      if (assembly == null)
        return Task.CompletedTask;

      if (assembly.IsDynamic || assembly.ReflectionOnly)
        return Task.CompletedTask;

      var name = assembly.GetName();
      var asmName = name.Name;
      var asmVersion = name.Version;

      if (string.IsNullOrEmpty(asmName))
        return Task.CompletedTask;

      // Names are compared case-insensitively, and entries that are null or have no name are
      // ignored.
      var asmStubs = PlatformStubs.Stubs.FirstOrDefault(s =>
        s is not null && !string.IsNullOrEmpty(s.Name) ? s.Name.Equals(asmName, StringComparison.OrdinalIgnoreCase) : false
      );

      if (asmStubs != null)
      {
        // If the version is unchanged, the build is skipped. Otherwise the old record is dropped
        // so the rebuilt one can replace it.
        if (asmStubs.Version == asmVersion.ToString())
        {
          RhinoCode.Logger.Info($"Stubs already exist for {asmName}, Version={asmVersion}");
          return Task.CompletedTask;
        }

        lock (s_writelock)
          PlatformStubs.Remove(asmStubs);
      }

      return Task.Run(() =>
      {
        try
        {
          RhinoCode.Logger.Info($"Building stubs for {asmName}, Version={asmVersion}");
          var stubsTree = new StubsTree(assembly);

          // The static lock serializes disk writes across all stubblers and keeps each record from
          // being added until its files are written.
          lock (s_writelock)
          {
            stubsTree.BuildStubs(Path);
            PlatformStubs.Add(new PlatformAssemblyStubs(asmName, asmVersion.ToString()));
          }
        }
        catch (Exception ex)
        {
          RhinoCode.Logger.Error($"Error building stubs for {asmName}, Version={asmVersion}" + " | " + ex.Message + ex.StackTrace);
        }
      });
    }

    private bool CanStub(Assembly assembly)
    {
      var name = assembly.GetName().Name;
      if (string.IsNullOrEmpty(name))
        return false;

      if (!s_includes.Any(s => s.IsMatch(name)) || s_excludes.Any(s => s.IsMatch(name)))
        return false;

      return true;
    }
  }

  internal sealed class PlatformStubs : ISerializable, IEquatable<PlatformStubs>, IEquatable<IPlatform>
  {
    public string Id { get; private set; }

    public string Name { get; private set; }

    public Version Version { get; private set; }

    /// <summary>
    /// Returns a snapshot copy, taken under the set's lock, so callers can iterate while the set is
    /// changed.
    /// </summary>
    public IEnumerable<PlatformAssemblyStubs> Stubs { get { lock (_stubs) return _stubs.ToArray(); } }

    private HashSet<PlatformAssemblyStubs> _stubs = new HashSet<PlatformAssemblyStubs>();

    [DataConstructor]
    private PlatformStubs() {}

    public PlatformStubs(PlatformIdentity pid)
    {
      Name    = pid.Domain;
      Version = pid.Version.ToVersion();
      Id      = $"{Name}-{Version.Major}.{Version.Minor}";
      if (Version.Build >= 0)
        Id += $".{Version.Build}";
      if (Version.Revision >= 0)
        Id += $".{Version.Revision}";
    }

    public bool Add(PlatformAssemblyStubs stubs)
    {
      lock (_stubs)
        return _stubs.Add(stubs);
    }

    public bool Remove(PlatformAssemblyStubs stubs)
    {
      lock (_stubs)
        return _stubs.Remove(stubs);
    }

    /// <summary>
    /// Compares domain and version rather than Id, so it stays meaningful even for an Id read from
    /// configs.
    /// </summary>
    public bool Equals(PlatformIdentity pid)
    {
      if ((object)pid == null)
        return false;

      return Name == pid.Domain
          && Version == pid.Version.ToVersion();
    }

    public bool Equals(IPlatform platform) => Equals(platform.Id);

    public bool Equals(PlatformStubs other)
    {
      if (other == null)
        return false;

      return Id == other.Id;
    }

    public override bool Equals(object obj)
    {
      if (obj is PlatformStubs ps)
        return Equals(ps);
      if (obj is PlatformIdentity pid)
        return Equals(pid);
      if (obj is IPlatform ipl)
        return Equals(ipl);

      // Any other type falls back to reference equality.
      return base.Equals(obj);
    }

    public override int GetHashCode() => Id.GetHashCode();

    public void Read(IReader reader)
    {
      Id      = reader.ReadString("id");
      Name    = reader.ReadString("name");
      Version = reader.ReadVersion("version");

      // If the "stubs" array is absent, the set keeps its initial empty value.
      if (reader.TryReadArray("stubs", out PlatformAssemblyStubs[] stubs))
        _stubs = new HashSet<PlatformAssemblyStubs>(stubs);
    }

    public void Write(IWriter writer)
    {
      writer.WriteString("id", Id);
      writer.WriteString("name", Name);
      writer.WriteVersion("version", Version);

      // The "stubs" key is written only when at least one assembly is recorded, which the matching
      // Read tolerates.
      if (Stubs.Any())
        writer.WriteArray("stubs", Stubs);
    }
  }
}
