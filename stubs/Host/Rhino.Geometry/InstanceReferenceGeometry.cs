// Stand-in for the CAD host's block instance geometry.
namespace Rhino.Geometry
{
  public class InstanceReferenceGeometry : GeometryBase
  {
    public InstanceReferenceGeometry(System.Guid instanceDefinitionId, Transform transform) { ParentIdefId = instanceDefinitionId; Xform = transform; }
    public System.Guid ParentIdefId { get; }
    public Transform Xform { get; }
  }
}
