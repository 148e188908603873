// Stand-in for the CAD host's native Guid array wrapper.
namespace Rhino.Runtime.InteropWrappers
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  /// <summary>
  /// Pointers are GCHandles of this managed list, not a native array, and the IntPtr constructor
  /// copies the list behind one.
  /// </summary>
  public class SimpleArrayGuid : IDisposable
  {
    GCHandle m_handle;
    readonly List<Guid> m_values = new List<Guid>();
    public SimpleArrayGuid() { m_handle = GCHandle.Alloc(this); }
    public SimpleArrayGuid(IEnumerable<Guid> values) : this() { if (values != null) m_values.AddRange(values); }
    /// <summary>Wraps an array handed over by native code.</summary>
    public SimpleArrayGuid(IntPtr pointer) : this() { var other = FromPointer(pointer); if (other != null) m_values.AddRange(other.m_values); }
    public IntPtr ConstPointer() => GCHandle.ToIntPtr(m_handle);
    public IntPtr NonConstPointer() => GCHandle.ToIntPtr(m_handle);
    public int Count => m_values.Count;
    public Guid this[int index] => m_values[index];
    public void Append(Guid id) => m_values.Add(id);
    public Guid[] ToArray() => m_values.ToArray();
    internal static SimpleArrayGuid FromPointer(IntPtr pointer) => pointer == IntPtr.Zero ? null : GCHandle.FromIntPtr(pointer).Target as SimpleArrayGuid;
    public void Dispose() { if (m_handle.IsAllocated) m_handle.Free(); }
  }
}
