// Stand-in for the CAD host's document light object.
namespace Rhino.DocObjects
{
  public class LightObject : RhinoObject
  {
  }
}
