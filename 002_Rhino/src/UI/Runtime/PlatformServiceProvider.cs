using System.Runtime.InteropServices;

namespace Rhino.UI.Runtime
{
  /// <summary>
  /// Provides static access to single <see cref="IPlatformService"/> implementation.
  /// </summary>
  public static class PlatformServiceProvider
  {
    /// <summary>
    /// Gets the <see cref="IPlatformService"/> implementation, allows to set a custom one.
    /// </summary>
    public static IPlatformService Service { get; set; }

    /// <summary>
    /// Platform process architecture, "x86", "x64", "armv7l", "arm64", otherwise "unknown"
    /// </summary>
    public static string ProcessArchitecture
    {
      get
      {
        // Maps the runtime architecture to a fixed string; any value without a case, such as a
        // newer architecture, yields "unknown".
        string arch;
        switch (RuntimeInformation.ProcessArchitecture)
        {
          case Architecture.X86:
            arch = "x86";
            break;
          case Architecture.X64:
            arch = "x64";
            break;
          case Architecture.Arm64:
            arch = "arm64";
            break;
          case Architecture.Arm:
            arch = "armv7l";
            break;
          default:
            arch = "unknown";
            break;
        }
        return arch;
      }
    }
  }

  internal static class PlatformServiceProviderExtension
  {
    public static IPlatformServiceExtension Service{ get; set; }
  }
}
