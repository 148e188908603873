// Stand-in for the CAD host's document hatch object.
namespace Rhino.DocObjects
{
  public class HatchObject : RhinoObject
  {
    public Rhino.Geometry.Hatch HatchGeometry => Geometry as Rhino.Geometry.Hatch;
  }
}
