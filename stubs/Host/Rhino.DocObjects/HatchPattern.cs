// Stand-in for the CAD host's hatch pattern.
namespace Rhino.DocObjects
{
  public class HatchPattern : ModelComponent
  {
    /// <summary>Whether any object in the document uses the pattern.</summary>
    public bool InUse { get; set; }
    /// <summary>The stock patterns a new document gets.</summary>
    public static class Defaults
    {
      public static HatchPattern Solid => new HatchPattern { Name = "Solid" };
      public static HatchPattern Hatch1 => new HatchPattern { Name = "Hatch1" };
      public static HatchPattern Hatch2 => new HatchPattern { Name = "Hatch2" };
      public static HatchPattern Hatch3 => new HatchPattern { Name = "Hatch3" };
      public static HatchPattern Dash => new HatchPattern { Name = "Dash" };
      public static HatchPattern Grid => new HatchPattern { Name = "Grid" };
      public static HatchPattern Grid60 => new HatchPattern { Name = "Grid60" };
      public static HatchPattern Plus => new HatchPattern { Name = "Plus" };
      public static HatchPattern Squares => new HatchPattern { Name = "Squares" };
    }
    public bool IsValid => !string.IsNullOrEmpty(Name);
    /// <summary>Preview lines of the pattern in a width x height box (no geometry kernel here: none).</summary>
    public Rhino.Geometry.Line[] CreatePreviewGeometry(int width, int height, double angle) => new Rhino.Geometry.Line[0];
    public HatchPattern() { }
    public HatchPattern(HatchPattern other) { Id = other.Id; Name = other.Name; Description = other.Description; FillType = other.FillType; AlwaysModelDistances = other.AlwaysModelDistances; }
    public string Description { get; set; } = string.Empty;
    public HatchPatternFillType FillType { get; set; } = HatchPatternFillType.Lines;
    public bool AlwaysModelDistances { get; set; }
    public bool IsSystemComponent { get; set; }
    public static HatchPattern[] GetDefaultHatchPatterns() => new[] { Defaults.Solid, Defaults.Hatch1, Defaults.Hatch2, Defaults.Hatch3, Defaults.Dash, Defaults.Grid, Defaults.Grid60, Defaults.Plus, Defaults.Squares };
    /// <summary>The stand-in reads and writes no pattern files.</summary>
    public static HatchPattern[] ReadFromFile(string filename, bool quiet) => new HatchPattern[0];
    public static bool WriteToFile(string filename, System.Collections.Generic.IEnumerable<HatchPattern> patterns) => false;
  }
}
