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
    public string EnglishFamilyName { get; set; }
    public string FaceName { get; set; }
    public string FamilyPlusFaceName { get; set; }
    /// <summary>
    /// These always give null or empty arrays in this stub, unlike the host, which looks up its
    /// installed fonts.
    /// </summary>
    public static Rhino.DocObjects.Font FromQuartetProperties(string a0, bool a1, bool a2) {  return default; }
    public static Font[] InstalledFonts(string familyName) => new Font[0];
    public static Font[] InstalledFonts() => new Font[0];
    public static FontQuartet[] InstalledFontsAsQuartets() => new FontQuartet[0];
    public bool IsEngravingFont { get; set; }
    public bool IsInstalled { get; set; }
    public bool IsSingleStrokeFont { get; set; }
    public bool IsSymbolFont { get; set; }
    public bool Strikeout { get; set; }
    public string EnglishFaceName { get; set; } = "Regular";
  }
}
