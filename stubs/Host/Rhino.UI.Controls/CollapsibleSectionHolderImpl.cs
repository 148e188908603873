// Stand-in for the CAD host's native side of a section holder: each holder gets a pointer the host hands back to callbacks.
namespace Rhino.UI.Controls
{
  using System;
  using System.Collections.Generic;
  public sealed class CollapsibleSectionHolderImpl
  {
    static readonly Dictionary<IntPtr, ICollapsibleSectionHolder> g_holders = new Dictionary<IntPtr, ICollapsibleSectionHolder>();
    static long g_next_pointer = 1;
    public CollapsibleSectionHolderImpl(ICollapsibleSectionHolder holder)
    {
      CppPointer = new IntPtr(g_next_pointer++);
      g_holders[CppPointer] = holder;
    }
    public IntPtr CppPointer { get; }
    public static ICollapsibleSectionHolder Find(IntPtr pointer) => g_holders.TryGetValue(pointer, out var holder) ? holder : null;
    public static IntPtr PointerOf(ICollapsibleSectionHolder holder) { foreach (var pair in g_holders) if (ReferenceEquals(pair.Value, holder)) return pair.Key; return IntPtr.Zero; }
  }
}
