// Stand-in for the CAD host's document Brep object.
namespace Rhino.DocObjects
{
  public class BrepObject : RhinoObject
  {
    public Rhino.Geometry.Brep BrepGeometry => Geometry as Rhino.Geometry.Brep;
  }
}
