// Stand-in for the CAD host's command-line integer option.
namespace Rhino.Input.Custom
{
  public class OptionInteger : System.IDisposable
  {
    public OptionInteger(int initialValue) { CurrentValue = initialValue; }
    /// <summary>
    /// Limits are ignored here, unlike RhinoCommon.
    /// </summary>
    public OptionInteger(int initialValue, int lowerLimit, int upperLimit) { CurrentValue = initialValue; }
    public OptionInteger(int initialValue, bool setLowerLimit, int limit) { CurrentValue = initialValue; }
    public int CurrentValue { get; set; }
    public void Dispose() { }
  }
}
