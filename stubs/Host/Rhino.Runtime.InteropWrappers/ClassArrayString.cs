// Stand-in for the CAD host's native string array wrapper: the pointer is a handle that the stand-in natives fill.
namespace Rhino.Runtime.InteropWrappers
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  public class ClassArrayString : IDisposable
  {
    GCHandle m_handle;
    readonly List<string> m_values = new List<string>();
    public ClassArrayString() { m_handle = GCHandle.Alloc(this); }
    public IntPtr ConstPointer() => GCHandle.ToIntPtr(m_handle);
    public IntPtr NonConstPointer() => GCHandle.ToIntPtr(m_handle);
    public int Count => m_values.Count;
    public void Add(string s) => m_values.Add(s);
    public string[] ToArray() => m_values.ToArray();
    internal static ClassArrayString FromPointer(IntPtr pointer) => pointer == IntPtr.Zero ? null : GCHandle.FromIntPtr(pointer).Target as ClassArrayString;
    public void Dispose()
    {
      if (m_handle.IsAllocated) m_handle.Free();
    }
  }
}
