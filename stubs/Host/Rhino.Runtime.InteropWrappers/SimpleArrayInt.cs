// Stand-in for the CAD host's native int array wrapper.
namespace Rhino.Runtime.InteropWrappers
{
  /// <summary>
  /// Pointers, m_ptr included, are GCHandles of this managed list, not a native array, and Dispose
  /// only frees the handle.
  /// </summary>
  public class SimpleArrayInt : System.IDisposable
  {
    System.Runtime.InteropServices.GCHandle m_handle;
    readonly System.Collections.Generic.List<int> m_values = new System.Collections.Generic.List<int>();
    public SimpleArrayInt() { m_handle = System.Runtime.InteropServices.GCHandle.Alloc(this); }
    public SimpleArrayInt(System.Collections.Generic.IEnumerable<int> values) : this() { m_values.AddRange(values); }
    public System.IntPtr ConstPointer() => System.Runtime.InteropServices.GCHandle.ToIntPtr(m_handle);
    public System.IntPtr NonConstPointer() => System.Runtime.InteropServices.GCHandle.ToIntPtr(m_handle);
    public int Count => m_values.Count;
    public void Add(int value) => m_values.Add(value);
    public int[] ToArray() => m_values.ToArray();
    internal static SimpleArrayInt FromPointer(System.IntPtr pointer) => pointer == System.IntPtr.Zero ? null : System.Runtime.InteropServices.GCHandle.FromIntPtr(pointer).Target as SimpleArrayInt;
    public void Dispose()
    {
      if (m_handle.IsAllocated) m_handle.Free();
    }
    /// <summary>The native pointer, as the library reads it from the field.</summary>
    public System.IntPtr m_ptr => NonConstPointer();
  }
}
