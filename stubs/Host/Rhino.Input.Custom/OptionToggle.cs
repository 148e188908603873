// Stand-in for the CAD host's command-line toggle option.
namespace Rhino.Input.Custom
{
  public class OptionToggle : System.IDisposable
  {
    /// <summary>
    /// Ignores off and on names, unlike RhinoCommon.
    /// </summary>
    public OptionToggle(bool initialValue, Rhino.UI.LocalizeStringPair offValue, Rhino.UI.LocalizeStringPair onValue) { CurrentValue = initialValue; }
    public bool CurrentValue { get; set; }
    public OptionToggle(bool initialValue, string offValue, string onValue) { CurrentValue = initialValue; }
    public void Dispose() { }
  }
}
