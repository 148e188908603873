// Stand-in for the CAD host's named list of named colours.
namespace Rhino.UI
{
  public class NamedColorList : System.Collections.Generic.List<NamedColor>
  {
    public NamedColorList(string name) { Name = name; }
    public string Name { get; }
    /// <summary>The host's default named colours.</summary>
    public static NamedColorList Default { get; } = new NamedColorList("Default") { new NamedColor("Black", System.Drawing.Color.FromArgb(0, 0, 0)), new NamedColor("White", System.Drawing.Color.FromArgb(255, 255, 255)), new NamedColor("Red", System.Drawing.Color.FromArgb(255, 0, 0)), new NamedColor("Green", System.Drawing.Color.FromArgb(0, 255, 0)), new NamedColor("Blue", System.Drawing.Color.FromArgb(0, 0, 255)) };
  }
}
