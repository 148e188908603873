// Stand-in for the CAD host's construction plane of a viewport (its grid settings).
namespace Rhino.DocObjects
{
  public class ConstructionPlane
  {
    public double GridSpacing { get; set; } = 1.0;
    public double SnapSpacing { get; set; } = 1.0;
    public int GridLineCount { get; set; } = 70;
    public int ThickLineFrequency { get; set; } = 5;
    public string Name { get; set; } = "";
    internal ConstructionPlane Duplicate() => (ConstructionPlane)MemberwiseClone();
  }
}
