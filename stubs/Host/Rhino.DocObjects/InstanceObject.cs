// Stand-in for the CAD host's block instance object.
namespace Rhino.DocObjects
{
  public class InstanceObject : RhinoObject
  {
  }
}
