// Stand-in for the CAD host's colour with a name.
namespace Rhino.UI
{
  public class NamedColor
  {
    public NamedColor(string name, System.Drawing.Color color) { Name = name; Color = color; }
    public string Name { get; }
    public System.Drawing.Color Color { get; }
  }
}
