// Stand-in for the CAD host's document defaults of the construction plane grid.
namespace Rhino.DocObjects
{
  public class ConstructionPlaneGridDefaults
  {
    public bool ShowWorldAxes { get; set; } = true;
  }
}
