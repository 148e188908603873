// Stand-in for the CAD host's command-line string option.
namespace Rhino.Input.Custom
{
  public class OptionString : System.IDisposable
  {
    public OptionString(string initialValue, bool allowEmpty) { CurrentValue = initialValue; AllowEmpty = allowEmpty; }
    public string CurrentValue { get; set; }
    public bool AllowEmpty { get; }
    public void Dispose() { }
  }
}
