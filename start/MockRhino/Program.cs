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
      var app = new Application(new Eto.Headless.Platform());
      var window = new MockRhinoInterface.MockRhino
      {
        SettingsFolder = args.Length > 0 ? args[0] : string.Empty,
      };
      app.Run(window);
    }
  }
}
