// Stand-in for the CAD host's named-parameter bag that native code passes to named callbacks.
namespace Rhino.Runtime
{
  using System.Collections.Generic;
  public class NamedParametersEventArgs : System.EventArgs, System.IDisposable
  {
    /// <summary>
    /// Values live in this managed dictionary rather than in a native parameter list, and a later
    /// Set under the same name replaces the earlier value, whatever its type.
    /// </summary>
    readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
    public NamedParametersEventArgs() { }
    /// <summary>Every value set so far, by name (the host reads the results a callback set this way).</summary>
    public IEnumerable<KeyValuePair<string, object>> Values => m_values;
    bool TryGet<T>(string name, out T value)
    {
      if (m_values.TryGetValue(name, out var o) && o is T t) { value = t; return true; }
      value = default(T);
      return false;
    }
    public bool TryGetString(string name, out string value) => TryGet(name, out value);
    public bool TryGetBool(string name, out bool value) => TryGet(name, out value);
    public bool TryGetInt(string name, out int value) => TryGet(name, out value);
    public bool TryGetUnsignedInt(string name, out uint value) => TryGet(name, out value);
    public bool TryGetDouble(string name, out double value) => TryGet(name, out value);
    public bool TryGetGuid(string name, out System.Guid value) => TryGet(name, out value);
    public bool TryGetColor(string name, out System.Drawing.Color value) => TryGet(name, out value);
    public bool TryGetPoint2i(string name, out System.Drawing.Point value) => TryGet(name, out value);
    public bool TryGetPoint(string name, out Rhino.Geometry.Point3d value) => TryGet(name, out value);
    public bool TryGetWindowHandle(string name, out System.IntPtr value) => TryGet(name, out value);
    public void Set(string name, string value) => m_values[name] = value;
    public void Set(string name, bool value) => m_values[name] = value;
    public void Set(string name, int value) => m_values[name] = value;
    public void Set(string name, uint value) => m_values[name] = value;
    public void Set(string name, double value) => m_values[name] = value;
    public void Set(string name, System.Guid value) => m_values[name] = value;
    public void Set(string name, System.Drawing.Color value) => m_values[name] = value;
    public void Set(string name, System.Drawing.Point value) => m_values[name] = value;
    public void Set(string name, Rhino.Geometry.Point3d value) => m_values[name] = value;
    public void SetWindowHandle(string name, System.IntPtr value) => m_values[name] = value;
    public void Set(string name, System.Collections.Generic.IEnumerable<Rhino.DocObjects.HatchObject> value) => m_values[name] = value;
    public bool TryGetStrings(string name, out string[] value) => TryGet(name, out value);
    public bool TryGetGuids(string name, out System.Guid[] value) => TryGet(name, out value);
    public bool TryGetMeshParameters(string name, out Rhino.Geometry.MeshingParameters value) => TryGet(name, out value);
    public void Set(string name, System.Collections.Generic.IEnumerable<string> value) => m_values[name] = System.Linq.Enumerable.ToArray(value);
    public void Set(string name, System.Collections.Generic.IEnumerable<System.Guid> value) => m_values[name] = System.Linq.Enumerable.ToArray(value);
    public void Set(string name, Rhino.Geometry.MeshingParameters value) => m_values[name] = value;
    public bool TryGetInts(string name, out int[] value) => TryGet(name, out value);
    public bool TryGetUnsignedInts(string name, out uint[] value) => TryGet(name, out value);
    public void Set(string name, System.Collections.Generic.IEnumerable<int> value) => m_values[name] = System.Linq.Enumerable.ToArray(value);
    public void Set(string name, System.Collections.Generic.IEnumerable<uint> value) => m_values[name] = System.Linq.Enumerable.ToArray(value);
    public bool TryGetVector(string name, out Rhino.Geometry.Vector3d value) => TryGet(name, out value);
    public void Set(string name, Rhino.Geometry.Vector3d value) => m_values[name] = value;
    public bool TryGetWindowImageHandle(string name, out System.IntPtr value) => TryGet(name, out value);
    /// <summary>
    /// Does nothing here, so values stay readable after disposal, unlike the host's class, which
    /// deletes its native parameter list.
    /// </summary>
    public void Dispose() { }
    public bool TryGetPoints(string name, out Rhino.Geometry.Point3d[] value) => TryGet(name, out value);
    public bool TryGetHatchObjects(string name, out System.Collections.Generic.List<Rhino.DocObjects.HatchObject> value) { value = null; if (!m_values.TryGetValue(name, out var o) || !(o is System.Collections.Generic.IEnumerable<Rhino.DocObjects.HatchObject> list)) return false; value = new System.Collections.Generic.List<Rhino.DocObjects.HatchObject>(list); return true; }
  }
}
