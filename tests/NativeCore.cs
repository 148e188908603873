using System;
using System.Runtime.InteropServices;

namespace Rhino.Tests
{
  /// <summary>
  /// The calls back into the library that the native core stand-in (stubs/Native) offers and that
  /// several test classes make: the RUI hooks it keeps and a kept hook by name.
  /// </summary>
  static class NativeCore
  {
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    public static extern int RhcStandIn_CallRuiIntHook(int commandId, Guid uuid1, Guid uuid2, IntPtr stringPointer, int i);
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    public static extern Guid RhcStandIn_CallRuiGuidHook(int commandId, IntPtr stringPointer, Guid uuid1, Guid uuid2, Guid uuid3, int i);
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr RhcStandIn_GetHook(string name);
  }
}
