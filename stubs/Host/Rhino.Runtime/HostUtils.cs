// Stand-in for the CAD host's runtime utilities: platform flags, named callbacks kept by name, exception reports.
namespace Rhino.Runtime
{
  using System;
  using System.Collections.Generic;
  public static class HostUtils
  {
    static readonly Dictionary<string, EventHandler<NamedParametersEventArgs>> g_named_callbacks = new Dictionary<string, EventHandler<NamedParametersEventArgs>>();
    static readonly Dictionary<Type, object> g_platform_services = new Dictionary<Type, object>();

    public static bool RunningOnWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;
    public static bool RunningOnOSX => false;
    public static bool RunningOnLinux => !RunningOnWindows;
    public static bool RunningOnRhinoCore => false;
    public static bool RunningInRhino => true;
    public static bool RunningInNetCore => false;
    public static bool RunningInDarkMode { get; set; }
    public static bool IsPreRelease => false;
    /// <summary>Folder the host installs packaged plug-ins into.</summary>
    public static string AutoInstallPlugInFolder(bool currentUser) => System.IO.Path.Combine(Rhino.ApplicationSettings.FileSettings.GetDataFolder(currentUser), "Packages");

    /// <summary>The folder of the host's managed assemblies.</summary>
    public static string RhinoAssemblyDirectory => System.IO.Path.GetDirectoryName(typeof(HostUtils).Assembly.Location);
    public static System.Reflection.Assembly LoadAssemblyFrom(string path) => System.Reflection.Assembly.LoadFrom(path);
    /// <summary>Loads an assembly by name; null when this machine has none of that name.</summary>
    public static System.Reflection.Assembly LoadAssemblyFromName(System.Reflection.AssemblyName name) { try { return System.Reflection.Assembly.Load(name); } catch (System.IO.FileNotFoundException) { return null; } }
    /// <summary>The names that have a handler, in the order they were first registered.</summary>
    public static IEnumerable<string> NamedCallbackNames => g_named_callbacks.Keys;
    /// <summary>How many times a named callback was registered (a name registered again counts again).</summary>
    public static int NamedCallbackRegistrationCount { get; private set; }
    public static void RegisterNamedCallback(string name, EventHandler<NamedParametersEventArgs> callback)
    {
      NamedCallbackRegistrationCount++;
      g_named_callbacks[name] = callback;
    }

    /// <summary>Runs the handler registered under name; false when none is.</summary>
    public static bool ExecuteNamedCallback(string name, NamedParametersEventArgs args)
    {
      if (!g_named_callbacks.TryGetValue(name, out var callback) || callback == null)
        return false;
      callback(null, args);
      return true;
    }

    /// <summary>Exceptions reported by the library, newest last.</summary>
    public static List<Exception> ReportedExceptions { get; } = new List<Exception>();
    /// <summary>Start-up timing marks; the stand-in keeps none.</summary>
    public static void RecordInitInstanceTime(string description) { }
    public static void ExceptionReport(Exception ex) => ExceptionReport(null, ex);
    public static void ExceptionReport(string source, Exception ex)
    {
      ReportedExceptions.Add(ex);
      Console.Error.WriteLine((source == null ? "" : source + ": ") + ex);
    }
    public static void DebugString(string msg) => System.Diagnostics.Debug.WriteLine(msg);
    /// <summary>Objects the host disposes of when it shuts down.</summary>
    public static System.Collections.Generic.List<IDisposable> StaticDisposables { get; } = new System.Collections.Generic.List<IDisposable>();
    public static void RegisterStaticIDisposable(IDisposable disposable) => StaticDisposables.Add(disposable);
    public static void DebugString(string format, params object[] args) => System.Diagnostics.Debug.WriteLine(string.Format(format, args));
    public static void LogDebugEvent(string message) => System.Diagnostics.Debug.WriteLine(message);

    public static T GetPlatformService<T>() where T : class => g_platform_services.TryGetValue(typeof(T), out var s) ? (T)s : null;
    /// <summary>The printers the headless host knows: none.</summary>
    public static string[] GetPrinterNames() => new string[0];
    public static string[] GetPrinterFormNames(string printerName) => new string[0];
    public static bool GetPrinterFormSize(string printerName, string formName, out double widthMillimeters, out double heightMillimeters) { widthMillimeters = heightMillimeters = 0; return false; }
    public static bool GetPrinterFormMargins(string printerName, string formName, bool portrait, out double left, out double top, out double right, out double bottom) { left = top = right = bottom = 0; return false; }
    public static double GetPrinterDPI(string printerName, bool horizontal) => 0;
    public static void GetCurrentProcessInfo(out string processName, out System.Version processVersion) { var p = System.Diagnostics.Process.GetCurrentProcess(); processName = p.ProcessName; processVersion = new System.Version(8, 0); }
    public static string OperatingSystemInstallationType => "Client";
    public static string OperatingSystemProductName => System.Environment.OSVersion.Platform.ToString();
    public static string OperatingSystemVersion => System.Environment.OSVersion.Version.ToString();
  }
}
