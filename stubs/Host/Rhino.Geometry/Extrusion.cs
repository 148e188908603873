// Stand-in for the CAD host's extrusion.
namespace Rhino.Geometry
{
  public class Extrusion : GeometryBase
  {
    public Brep ToBrep() => new Brep(3);
  }
}
