// Stand-in for the CAD host's document light object.
namespace Rhino.DocObjects
{
  public class LightObject : RhinoObject
  {
    public Rhino.Geometry.Light LightGeometry => Geometry as Rhino.Geometry.Light;
    public int Index { get; internal set; } = -1;
  }
}
