// Stand-in for the CAD host's document clipping plane object.
namespace Rhino.DocObjects
{
  public class ClippingPlaneObject : RhinoObject
  {
  }
}
