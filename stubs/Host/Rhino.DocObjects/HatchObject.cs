// Stand-in for the CAD host's document hatch object.
namespace Rhino.DocObjects
{
  public class HatchObject : RhinoObject
  {
  }
}
