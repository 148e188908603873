// Stand-in for the CAD host's block instance object.
namespace Rhino.DocObjects
{
  public class InstanceObject : RhinoObject
  {
    public InstanceObject() { ObjectType = ObjectType.InstanceReference; }
    public InstanceDefinition InstanceDefinition { get; set; }
    public Rhino.Geometry.Transform InstanceXform { get; set; } = Rhino.Geometry.Transform.Identity;
    public RhinoObject SubObjectFromComponentIndex(Rhino.Geometry.ComponentIndex componentIndex) => InstanceDefinition?.GetObjects() is RhinoObject[] a && componentIndex.Index >= 0 && componentIndex.Index < a.Length ? a[componentIndex.Index] : null;
  }
}
