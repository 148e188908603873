// Stand-in for the scripting platform's static services (RhinoCode): folders, logger, target, platforms and processes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Platform;

namespace Rhino.Runtime.Code
{
  public enum TargetOS { Windows, Mac, Linux, MacOS = Mac, macOS = Mac }

  /// <summary>Numbered as System.Runtime.InteropServices.Architecture, so the two convert by cast.</summary>
  public enum TargetArchitecture { None = -1, X86 = 0, X64 = 1, Arm = 2, Arm64 = 3 }

  public sealed class TargetFramework
  {
    public static TargetFramework Net48 { get; } = new TargetFramework("net48");
    public string Name { get; }
    public TargetFramework(string name) { Name = name; }
    public override string ToString() => Name;
  }

  public enum PythonStreamFD { STDIN = 0, STDOUT = 1, STDERR = 2 }

  public interface ILogger
  {
    void Info(string message);
    void Warn(string message);
    void Error(string message);
  }

  /// <summary>Keeps every line and writes errors to standard error.</summary>
  public sealed class PlatformLogger : ILogger
  {
    readonly List<string> _lines = new List<string>();
    public IEnumerable<string> Lines { get { lock (_lines) return _lines.ToArray(); } }
    public void Info(string message) { lock (_lines) _lines.Add("INFO " + message); }
    public void Warn(string message) { lock (_lines) _lines.Add("WARN " + message); }
    public void Error(string message) { lock (_lines) _lines.Add("ERROR " + message); Console.Error.WriteLine("ERROR " + message); }
  }

  public sealed class ProcessResult
  {
    public int ExitCode { get; }
    public string Output { get; }
    public string Error { get; }
    public ProcessResult(int exitCode, string output, string error) { ExitCode = exitCode; Output = output ?? string.Empty; Error = error ?? string.Empty; }
  }

  /// <summary>The platform's stage: a folder for staged scripts and caches, and unique ids.</summary>
  public sealed class CodeStage
  {
    public string Directory { get; set; }
    public string CreateUniqueId(string path)
    {
      var bytes = Guid.NewGuid().ToByteArray();
      return string.Concat(bytes.Take(4).Select(b => b.ToString("x2")));
    }
  }

  /// <summary>The registered platforms (the host, plugins ...).</summary>
  public sealed class PlatformRegistry : IEnumerable<IPlatform>
  {
    readonly List<IPlatform> _platforms = new List<IPlatform>();
    public event Action<IPlatform> ItemRegistered;
    public event Action<IPlatform> Registered;
    public Func<CodeReference, Exception, bool> ErrorInspector { get; set; }

    public void Register(IPlatform platform)
    {
      lock (_platforms) _platforms.Add(platform);
      ItemRegistered?.Invoke(platform);
      Registered?.Invoke(platform);
    }

    public IEnumerable<CompileReference> GetReferences(TargetFramework framework)
      => this.SelectMany(p => p.GetReferences(framework)).ToArray();

    public bool InspectError(CodeReference reference, Exception exception)
      => ErrorInspector?.Invoke(reference, exception) ?? false;

    public IEnumerator<IPlatform> GetEnumerator() { lock (_platforms) return _platforms.ToList().GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public static class RhinoCode
  {
    static string s_directory = Path.Combine(Path.GetTempPath(), "rhinocode");

    /// <summary>Folder that holds the deployed runtimes.</summary>
    public static string Directory
    {
      get { System.IO.Directory.CreateDirectory(s_directory); return s_directory; }
      set { s_directory = value; Stage.Directory = Path.Combine(value, "stage"); System.IO.Directory.CreateDirectory(Stage.Directory); }
    }

    public static ILogger Logger { get; set; } = new PlatformLogger();

    public static TargetOS TargetOS { get; } =
      RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? TargetOS.Windows :
      RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? TargetOS.Mac : TargetOS.Linux;

    public static TargetArchitecture TargetArchitecture { get; } = (TargetArchitecture)RuntimeInformation.ProcessArchitecture;

    public static PlatformRegistry Platforms { get; } = new PlatformRegistry();

    public static CodeStage Stage { get; } = new CodeStage { Directory = Path.Combine(Path.GetTempPath(), "rhinocode", "stage") };

    /// <summary>Set by a host that knows better; otherwise asks the machine whether any network is up.</summary>
    public static Func<bool> WebAccess { get; set; }

    public static bool IsWebAccessible() => WebAccess?.Invoke() ?? NetworkInterface.GetIsNetworkAvailable();

    public static TargetFramework GetPreferredTargetFramework() => TargetFramework.Net48;

    static ProcessStartInfo CreateStartInfo(string file, string args, Action<ProcessStartInfo> config)
    {
      var info = new ProcessStartInfo(file, args)
      {
        UseShellExecute = false,
        CreateNoWindow = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
        RedirectStandardInput = true,
        StandardOutputEncoding = Encoding.UTF8,
        StandardErrorEncoding = Encoding.UTF8,
      };
      config?.Invoke(info);
      return info;
    }

    public static Process RunBackgroundProcess(string file, string args, Action<ProcessStartInfo> config)
    {
      var p = new Process { StartInfo = CreateStartInfo(file, args, config) };
      p.Start();
      return p;
    }

    public static ProcessResult RunProcess(string file, string args, CancellationToken token, Action<ProcessStartInfo> config)
    {
      var output = new StringBuilder();
      var error = new StringBuilder();
      return RunProcess(file, args, token, l => output.AppendLine(l), (s, e) => { if (e.Data != null) error.AppendLine(e.Data); }, config, output, error);
    }

    public static ProcessResult RunProcess(string file, string args, CancellationToken token,
      Action<string> outputReceived, DataReceivedEventHandler errorReceived, Action<ProcessStartInfo> config)
      => RunProcess(file, args, token, outputReceived, errorReceived, config, null, null);

    static ProcessResult RunProcess(string file, string args, CancellationToken token,
      Action<string> outputReceived, DataReceivedEventHandler errorReceived, Action<ProcessStartInfo> config,
      StringBuilder output, StringBuilder error)
    {
      using (var p = new Process { StartInfo = CreateStartInfo(file, args, config) })
      {
        var outDone = new ManualResetEventSlim();
        var errDone = new ManualResetEventSlim();
        p.OutputDataReceived += (s, e) => { if (e.Data == null) outDone.Set(); else outputReceived?.Invoke(e.Data); };
        p.ErrorDataReceived += (s, e) => { if (e.Data == null) errDone.Set(); errorReceived?.Invoke(s, e); };
        p.Start();
        p.StandardInput.Close();
        p.BeginOutputReadLine();
        p.BeginErrorReadLine();
        using (token.Register(() => { try { if (!p.HasExited) p.Kill(); } catch { } }))
        {
          p.WaitForExit();
          outDone.Wait(5000);
          errDone.Wait(5000);
        }
        return new ProcessResult(p.ExitCode, output?.ToString(), error?.ToString());
      }
    }

    public static Task<ProcessResult> RunProcessAsync(string file, string args, CancellationToken token, Action<ProcessStartInfo> config)
      => Task.Run(() => RunProcess(file, args, token, config));
  }

  /// <summary>
  /// Cross-process access to a named resource under <see cref="RhinoCode.Directory"/>: one holder at
  /// a time (an exclusive lock file). isFirst is true for the first access while no live process
  /// (this one included) has accessed the resource before, as with a named mutex that each process
  /// keeps open; wasAbandoned tells that a holder died before it finished.
  /// </summary>
  public static class Access
  {
    public static void Run(string id, Action<bool, bool> action) => Run<object>(id, (f, a) => { action(f, a); return null; });

    public static T Run<T>(string id, Func<bool, bool, T> func)
    {
      var root = RhinoCode.Directory;
      var lockFile = Path.Combine(root, id + ".lock");
      var ownerFile = Path.Combine(root, id + ".owner");
      var busyFile = Path.Combine(root, id + ".busy");
      var me = Process.GetCurrentProcess().Id;
      using (var fs = Acquire(lockFile))
      {
        var isFirst = true;
        if (File.Exists(ownerFile) && int.TryParse(File.ReadAllText(ownerFile).Trim(), out var owner) && IsAlive(owner))
          isFirst = false;
        var wasAbandoned = File.Exists(busyFile) && !(int.TryParse(File.ReadAllText(busyFile).Trim(), out var holder) && (holder == me || IsAlive(holder)));
        if (isFirst) File.WriteAllText(ownerFile, me.ToString());
        File.WriteAllText(busyFile, me.ToString());
        try { return func(isFirst, wasAbandoned); }
        finally { File.Delete(busyFile); }
      }
    }

    static FileStream Acquire(string file)
    {
      while (true)
      {
        try { return new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
        catch (IOException) { Thread.Sleep(100); }
      }
    }

    static bool IsAlive(int pid)
    {
      try { return !Process.GetProcessById(pid).HasExited; }
      catch { return false; }
    }
  }
}
