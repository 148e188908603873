// Stand-in for the CAD host's native string wrapper.
namespace Rhino.Runtime.InteropWrappers
{
  using System;
  using System.Runtime.InteropServices;
  /// <summary>
  /// Pointers are GCHandles of this object rather than a native string, and Dispose only frees the
  /// handle.
  /// </summary>
  public class StringWrapper : IDisposable
  {
    GCHandle m_handle;
    internal string m_value = string.Empty;
    public StringWrapper() { m_handle = GCHandle.Alloc(this); }
    public StringWrapper(string value) : this() { m_value = value ?? string.Empty; }
    public IntPtr ConstPointer => GCHandle.ToIntPtr(m_handle);
    public IntPtr NonConstPointer => GCHandle.ToIntPtr(m_handle);
    public override string ToString() => m_value;
    public static string GetStringFromPointer(IntPtr pointer) => FromPointer(pointer)?.m_value ?? string.Empty;
    public static void SetStringOnPointer(IntPtr pointer, string value) { var w = FromPointer(pointer); if (w != null) w.m_value = value ?? string.Empty; }
    internal static StringWrapper FromPointer(IntPtr pointer) => pointer == IntPtr.Zero ? null : GCHandle.FromIntPtr(pointer).Target as StringWrapper;
    public void Dispose() { if (m_handle.IsAllocated) m_handle.Free(); }
  }
}
