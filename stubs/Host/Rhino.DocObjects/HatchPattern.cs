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
    /// <summary>Reads a pattern file (.pat): each "*Name, description" line starts a pattern; the stand-in keeps
    /// names and descriptions, not the line definitions. A file without such lines (a .3dm here) gives none.</summary>
    public static HatchPattern[] ReadFromFile(string filename, bool quiet) => !System.IO.File.Exists(filename) ? new HatchPattern[0] : System.Linq.Enumerable.ToArray(
      System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(System.IO.File.ReadAllLines(filename), l => l.StartsWith("*")),
        l => { var part = l.Substring(1).Split(new[] { ',' }, 2); return new HatchPattern { Name = part[0].Trim(), Description = part.Length > 1 ? part[1].Trim() : string.Empty }; }));
    /// <summary>Writes the patterns as a .pat file, one "*Name, description" line each.</summary>
    public static bool WriteToFile(string filename, System.Collections.Generic.IEnumerable<HatchPattern> patterns)
    {
      try { System.IO.File.WriteAllLines(filename, System.Linq.Enumerable.Select(patterns, p => "*" + p.Name + ", " + p.Description)); return true; }
      catch (System.Exception e) when (e is System.IO.IOException || e is System.UnauthorizedAccessException) { return false; }
    }
  }
}
