// Stand-in for the CAD host's advanced settings (the library names them Rhino.Runtime.AdvancedSettings).
namespace Rhino.Runtime
{
  public class AdvancedSettings
  {
    public static bool DarkMode { get; set; }
    public static bool UseNewToolBarPopUps { get; set; }
    public static bool HideMacStatusBarPopUpTextOnMouseDown { get; set; }
  }
}
