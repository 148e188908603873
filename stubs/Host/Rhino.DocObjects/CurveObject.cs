// Stand-in for the CAD host's document curve object.
namespace Rhino.DocObjects
{
  public class CurveObject : RhinoObject
  {
    public Rhino.Geometry.Curve CurveGeometry => Geometry as Rhino.Geometry.Curve;
  }
}
