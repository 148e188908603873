// Stand-in for the CAD host's command-line colour option.
namespace Rhino.Input.Custom
{
  public class OptionColor
  {
    public OptionColor(System.Drawing.Color initialValue) { InitialValue = CurrentValue = initialValue; }
    public System.Drawing.Color InitialValue { get; }
    public System.Drawing.Color CurrentValue { get; set; }
  }
}
