// Stand-in for the CAD host's native double array wrapper: the pointer is a handle that the stand-in natives fill.
namespace Rhino.Runtime.InteropWrappers
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  public class SimpleArrayDouble : IDisposable
  {
    GCHandle m_handle;
    readonly List<double> m_values = new List<double>();
    public SimpleArrayDouble() { m_handle = GCHandle.Alloc(this); }
    public IntPtr ConstPointer() => GCHandle.ToIntPtr(m_handle);
    public IntPtr NonConstPointer() => GCHandle.ToIntPtr(m_handle);
    public int Count => m_values.Count;
    public void Add(double value) => m_values.Add(value);
    public double[] ToArray() => m_values.ToArray();
    internal static SimpleArrayDouble FromPointer(IntPtr pointer) => pointer == IntPtr.Zero ? null : GCHandle.FromIntPtr(pointer).Target as SimpleArrayDouble;
    public void Dispose()
    {
      if (m_handle.IsAllocated) m_handle.Free();
    }
  }
}
