using System;
using Eto.Forms;

namespace MockRhinoStart
{
  internal static class Program
  {
    /// <summary>
    /// Usage: MockRhino.exe &lt;settings folder with *.rui and *.rhw files&gt;
    /// </summary>
    [STAThread]
    private static void Main(string[] args)
    {
      var platform = new Eto.Headless.Platform();
      // the host's platform layer installs the library's Eto styles and handlers before it creates
      // the application, and hands the library its platform service
      Rhino.UI.Runtime.EtoStyles.Apply(platform);
      var app = new Application(platform);
      Rhino.UI.Runtime.PlatformServiceProvider.Service = new Rhino.HostPlatform.HeadlessPlatformService();
      var window = new MockRhinoInterface.MockRhino
      {
        SettingsFolder = args.Length > 0 ? args[0] : string.Empty,
      };
      app.Run(window);
    }
  }
}
