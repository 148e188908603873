using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.Timers;

using Rhino.Runtime.Code.Platform;
using Rhino.Runtime.Code.Logging;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// Stubs builder for CPython.
  /// </summary>
  static class CPythonStubbler
  {
    /// <summary>
    /// Set only after the platform-specific setup finishes, so an activation that is still waiting
    /// on a platform can be retried.
    /// </summary>
    private static bool s_activated = false;
    private static string s_stubsRoot = null;
    /// <summary>
    /// Quiet-period timer: every assembly load restarts it, and it fires only after a full second
    /// without new loads.
    /// </summary>
    private static readonly System.Timers.Timer s_stubsTimer = new System.Timers.Timer(1000);
    /// <summary>
    /// Stays unset until the timer fires once; Yield callers block on it.
    /// </summary>
    private static readonly ManualResetEvent s_isInitd = new ManualResetEvent(false);

    private static CPythonRuntime s_runtime;
    private static Stubbler s_stubbler;

    /// <summary>
    /// The root directory where the stubs for this runtime are being stored.
    /// </summary>
    public static string StubsRoot
    {
      // Throws until a platform has been seen and the root path computed, because the folder
      // depends on the platform version.
      get
      {
        if (s_stubsRoot == null)
          throw new Exception("Stubbler is not yet activated");

        return s_stubsRoot;
      }
      private set
      {
        s_stubsRoot = value;
      }
    }

    /// <summary>
    /// Activate the stub generator. Currently the code invoker does support stubs
    /// and you just need to reference the site packages folder (which is added to the path).
    /// </summary>
    public static void ActivateStubbler(CPythonRuntime runtime)
    {
      // prevent possible multiple activations
      if (s_activated)
        return;

      s_runtime = runtime;

      // If a platform is already registered, set up right away; otherwise wait for the first
      // registration.
      var initPlatform = RhinoCode.Platforms.FirstOrDefault();
      if (initPlatform != null)
      {
        ActivateStubbler(initPlatform);
        return;
      }

      RhinoCode.Platforms.ItemRegistered += OnPlatformRegistered;
    }

    /// <summary>
    /// Yields until the stubbler has been initialized.
    /// </summary>
    public static Task<bool> Yield()
    {
      // Blocks a pool thread rather than the caller; the returned result is always true, since the
      // wait has no timeout.
      return Task.Run(() => s_isInitd.WaitOne());
    }

    private static void ActivateStubbler(IPlatform platform)
    {
      // Nothing to do without a runtime, because the stubs folder and configs both come from it.
      if (s_runtime == null)
        return;

      // A version of 8.1.3 in domain "x" gives "x-8.1.3"; when the build part is undefined (-1) it
      // gives "x-8.1".
      var version = platform.Id.Version.ToVersion();
      var stubsVersion = version.Build >= 0
        ? $"{platform.Id.Domain}-{version.Major}.{version.Minor}.{version.Build}"
        : $"{platform.Id.Domain}-{version.Major}.{version.Minor}";

      // ensure root stubs directory exists
      StubsRoot = Path.Combine(s_runtime.RuntimeDirectory, "site-stubs", stubsVersion);
      if (!Directory.Exists(StubsRoot))
        Directory.CreateDirectory(StubsRoot);

      // setup stubber
      s_stubbler = new Stubbler(StubsRoot, stubsVersion,
        new Regex[] {
          new Regex(@"^mscorlib"),
          new Regex(@"^System\..+"),
          new Regex(@"^Microsoft\..+"),
          new Regex(@"^Rhino.+")
        },
        new Regex[] { },
        s_runtime.Configs,
        RhinoCode.Logger
      );

      // kick start stubs generation for system types
      RhinoCode.Logger.Info("Building stubs for system types");
      // BuildStubsAsync is async void, so these calls start work and return without waiting; the
      // core library is queued first.
      s_stubbler.BuildStubsAsync(typeof(object).Assembly);

      // generate stubs for existing assemblies that are loaded
      RhinoCode.Logger.Info("Building stubs for all loaded assemblies");
      var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
      foreach (var assm in loadedAssemblies)
        s_stubbler.BuildStubsAsync(assm);

      // let the loader yield
      s_stubsTimer.Elapsed += OnAssemblyStubbed;
      // Starts the quiet-period countdown after the initial batch has been queued.
      s_stubsTimer.Start();

      // assign to a callback for assembly load event
      AppDomain.CurrentDomain.AssemblyLoad += AssemblyStubbler;
      // Set last, so the early return in the public overload only applies after hooks are
      // attached.
      s_activated = true;
    }

    private static void OnAssemblyStubbed(Object sender, ElapsedEventArgs e)
    {
      // One-shot: stopping here means later loads restart the timer, but the event is already set.
      s_stubsTimer.Stop();
      s_isInitd.Set();
    }

    private static void AssemblyStubbler(object sender, AssemblyLoadEventArgs args)
    {
      // Restarting the timer on each load pushes the initialized signal back until loading
      // settles.
      s_stubsTimer.Stop();
      s_stubbler.BuildStubsAsync(args.LoadedAssembly);
      s_stubsTimer.Start();
    }

    private static void OnPlatformRegistered(IPlatform platform)
    {
      // Unsubscribes first so that only the first registered platform drives setup.
      RhinoCode.Platforms.ItemRegistered -= OnPlatformRegistered;
      ActivateStubbler(platform);
    }
  }
}
