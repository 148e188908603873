using Xunit;
using System.IO;

// Eto keeps its application and widgets per thread: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rhino.Tests
{
  /// <summary>
  /// The one Eto application of the test run, on the headless platform: Eto refuses a second one.
  /// Tests that create widgets call <see cref="Ensure"/> first.
  /// </summary>
  public static class EtoApp
  {
    static readonly object s_lock = new object();
    static Eto.Forms.Application s_app;

    public static Eto.Forms.Application Ensure()
    {
      lock (s_lock)
      {
        if (s_app == null)
        {
          Eto.Headless.Platform.Output = TextWriter.Null;
          var platform = new Eto.Headless.Platform();
          // the host's platform layer installs the library's Eto styles and handlers before it
          // creates the application
          Rhino.UI.Runtime.EtoStyles.Apply(platform);
          s_app = Eto.Forms.Application.Instance ?? new Eto.Forms.Application(platform);
          // the host's platform layer hands the library its platform service
          if (Rhino.UI.Runtime.PlatformServiceProvider.Service == null)
            Rhino.UI.Runtime.PlatformServiceProvider.Service = new Rhino.HostPlatform.HeadlessPlatformService();
        }
        return s_app;
      }
    }
  }
}
