// Stand-in for the CAD host's native array of index pairs.
namespace Rhino.Runtime.InteropWrappers
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  /// <summary>
  /// Pointers here are GCHandles of this managed list, not the host's native array of index pairs.
  /// </summary>
  public class SimpleArray2dex : IDisposable
  {
    GCHandle m_handle;
    readonly List<IndexPair> m_values = new List<IndexPair>();
    public SimpleArray2dex() { m_handle = GCHandle.Alloc(this); }
    public IntPtr ConstPointer() => GCHandle.ToIntPtr(m_handle);
    public IntPtr NonConstPointer() => GCHandle.ToIntPtr(m_handle);
    public int Count => m_values.Count;
    public IndexPair[] ToArray() => m_values.ToArray();
    internal void Add(IndexPair pair) => m_values.Add(pair);
    internal static SimpleArray2dex FromPointer(IntPtr pointer) => pointer == IntPtr.Zero ? null : GCHandle.FromIntPtr(pointer).Target as SimpleArray2dex;
    public void Dispose() { if (m_handle.IsAllocated) m_handle.Free(); }
  }
}
