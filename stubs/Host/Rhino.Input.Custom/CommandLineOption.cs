// Stand-in for the CAD host's command-line option.
namespace Rhino.Input.Custom
{
  public class CommandLineOption
  {
    internal CommandLineOption(int index, string englishName) { Index = index; EnglishName = englishName; }
    public int Index { get; }
    public string EnglishName { get; }
    public int CurrentListOptionIndex { get; internal set; } = -1;
    public CommandLineOptionType OptionType { get; set; }
    public string LocalName { get; set; }
    public string StringOptionValue { get; set; }
    public string SimpleOptionValue { get; set; }
    public System.Drawing.Color ColorOptionValue { get; set; }
    public bool AllowAlpha { get; set; }
    public bool? CurrentToggleValue { get; set; }
    public string OffValue { get; set; } = "Off";
    public string OnValue { get; set; } = "On";
    public void ToggleValues(bool english, out string offValue, out string onValue) { offValue = OffValue; onValue = OnValue; }
    public string[] ListValues { get; set; } = new string[0];
    /// <summary>
    /// english is ignored here; the host picks English or localized values by it.
    /// </summary>
    public string[] ListOptions(bool english) => ListValues;
    public double CurrentNumericValue { get; set; } = RhinoMath.UnsetValue;
    public double NumericLowerLimit { get; set; } = RhinoMath.UnsetValue;
    public double NumericUpperLimit { get; set; } = RhinoMath.UnsetValue;
    public bool IsIntegerNumberValue { get; set; }
    public int NumericFormat { get; set; }
    public bool Varies { get; set; }
    public char AcceleratorChar { get; set; }
    public int AcceleratorIndex { get; set; } = -1;
  }
}
