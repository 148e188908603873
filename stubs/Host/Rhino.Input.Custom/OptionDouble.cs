// Stand-in for the CAD host's command-line number option.
namespace Rhino.Input.Custom
{
  public class OptionDouble : System.IDisposable
  {
    public OptionDouble(double initialValue) { CurrentValue = initialValue; }
    /// <summary>
    /// These limit arguments are ignored, unlike RhinoCommon.
    /// </summary>
    public OptionDouble(double initialValue, bool setLowerLimit, double limit) { CurrentValue = initialValue; }
    public OptionDouble(double initialValue, double lowerLimit, double upperLimit) { CurrentValue = initialValue; }
    public double CurrentValue { get; set; }
    public void Dispose() { }
  }
}
