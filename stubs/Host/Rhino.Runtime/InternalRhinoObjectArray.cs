// Stand-in for the CAD host's native array of document objects.
namespace Rhino.Runtime
{
  /// <summary>
  /// The pointer is a GCHandle of this managed list, not the host's native array of objects.
  /// </summary>
  public class InternalRhinoObjectArray : System.IDisposable
  {
    System.Runtime.InteropServices.GCHandle m_handle;
    readonly System.Collections.Generic.List<Rhino.DocObjects.RhinoObject> m_objects = new System.Collections.Generic.List<Rhino.DocObjects.RhinoObject>();
    public InternalRhinoObjectArray(System.Collections.Generic.IEnumerable<Rhino.DocObjects.RhinoObject> objects) { m_handle = System.Runtime.InteropServices.GCHandle.Alloc(this); if (objects != null) m_objects.AddRange(objects); }
    public System.IntPtr NonConstPointer() => System.Runtime.InteropServices.GCHandle.ToIntPtr(m_handle);
    public Rhino.DocObjects.RhinoObject[] ToArray() => m_objects.ToArray();
    public void Dispose() { if (m_handle.IsAllocated) m_handle.Free(); }
  }
}
