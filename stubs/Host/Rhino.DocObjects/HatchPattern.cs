// Stand-in for the CAD host's hatch pattern.
namespace Rhino.DocObjects
{
  public class HatchPattern : ModelComponent
  {
  }
}
