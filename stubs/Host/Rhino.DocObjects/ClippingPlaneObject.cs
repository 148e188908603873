// Stand-in for the CAD host's document clipping plane object.
namespace Rhino.DocObjects
{
  public class ClippingPlaneObject : RhinoObject
  {
    public Rhino.Geometry.ClippingPlaneSurface ClippingPlaneGeometry => Geometry as Rhino.Geometry.ClippingPlaneSurface;
  }
}
