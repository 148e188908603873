// Stand-in for the CAD host's printed page definition.
namespace Rhino.FileIO
{
  public class PrintedPageDefinition
  {
    public string Description { get; set; } = string.Empty;
    public double Width { get; set; }
    public double Height { get; set; }
    public UnitSystem Units { get; set; } = UnitSystem.Inches;
  }
}
