// Stand-in for the CAD host's font.
namespace Rhino.DocObjects
{
  public class Font
  {
    public Font(string familyName) { FamilyName = familyName; QuartetName = familyName; }
    public string FamilyName { get; }
    public string QuartetName { get; }
    public string Description => FamilyName;
    public bool Bold { get; set; }
    public bool Italic { get; set; }
    public bool Underlined { get; set; }
  }
}
