// Stand-in for the CAD host's native unsigned int array wrapper.
namespace Rhino.Runtime.InteropWrappers
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  /// <summary>
  /// Pointers are GCHandles of this managed list, not a native array, and Dispose only frees the
  /// handle.
  /// </summary>
  public class SimpleArrayUint : IDisposable
  {
    GCHandle m_handle;
    readonly List<uint> m_values = new List<uint>();
    public SimpleArrayUint() { m_handle = GCHandle.Alloc(this); }
    public SimpleArrayUint(IEnumerable<uint> values) : this() { if (values != null) m_values.AddRange(values); }
    public IntPtr ConstPointer() => GCHandle.ToIntPtr(m_handle);
    public IntPtr NonConstPointer() => GCHandle.ToIntPtr(m_handle);
    public int Count => m_values.Count;
    public uint[] ToArray() => m_values.ToArray();
    internal static SimpleArrayUint FromPointer(IntPtr pointer) => pointer == IntPtr.Zero ? null : GCHandle.FromIntPtr(pointer).Target as SimpleArrayUint;
    public void Dispose() { if (m_handle.IsAllocated) m_handle.Free(); }
  }
}
