// Stand-in for the CAD host's object reference.
namespace Rhino.DocObjects
{
  public class ObjRef
  {
    public ObjRef(RhinoObject obj) { m_object = obj; }
    public ObjRef(RhinoDoc doc, System.Guid id) { m_object = doc?.Objects.Find(id); }
    readonly RhinoObject m_object;
    public RhinoObject Object() => m_object;
    public System.Guid ObjectId => m_object == null ? System.Guid.Empty : m_object.Id;
    public uint RuntimeSerialNumber => m_object == null ? 0 : m_object.RuntimeSerialNumber;
    public Rhino.Geometry.GeometryBase Geometry() => m_object?.Geometry;
  }
}
