// Stand-in for the CAD host's native string wrapper: the pointer is a handle that the stand-in natives write through.
namespace Rhino.Runtime.InteropWrappers
{
  using System;
  using System.Runtime.InteropServices;
  public class StringHolder : IDisposable
  {
    GCHandle m_handle;
    string m_value = string.Empty;
    public StringHolder() { m_handle = GCHandle.Alloc(this); }
    /// <summary>A string the native core holds and hands over, as the native side would fill it.</summary>
    public StringHolder(string value) : this() { m_value = value ?? string.Empty; }
    public IntPtr ConstPointer() => GCHandle.ToIntPtr(m_handle);
    public IntPtr NonConstPointer() => GCHandle.ToIntPtr(m_handle);
    public override string ToString() => m_value;
    public static string GetString(IntPtr pStringHolder) => FromPointer(pStringHolder)?.m_value ?? string.Empty;
    internal static StringHolder FromPointer(IntPtr pointer) => pointer == IntPtr.Zero ? null : GCHandle.FromIntPtr(pointer).Target as StringHolder;
    /// <summary>What a native function writes into the string it is handed.</summary>
    internal static void Set(IntPtr pointer, string value)
    {
      var holder = FromPointer(pointer);
      if (holder != null) holder.m_value = value ?? string.Empty;
    }
    public void Dispose()
    {
      if (m_handle.IsAllocated) m_handle.Free();
    }
  }
}
