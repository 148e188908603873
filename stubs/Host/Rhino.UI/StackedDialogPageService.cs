// Stand-in for the CAD host's page window service: hands out a window handle for a page control and keeps the control under it.
namespace Rhino.UI
{
  using System;
  using System.Collections.Generic;
  public class StackedDialogPageService
  {
    long m_next_handle;
    /// <summary>Page controls by the handle given out for them.</summary>
    public Dictionary<IntPtr, object> Pages { get; } = new Dictionary<IntPtr, object>();
    /// <summary>A new handle for the page; the host object handed back is the page itself.</summary>
    public IntPtr GetNativePageWindow(object pageObject, bool forceStandardWidth, bool isPanel, out object host)
    {
      host = pageObject;
      if (pageObject == null) return IntPtr.Zero;
      var handle = new IntPtr(++m_next_handle);
      Pages[handle] = pageObject;
      return handle;
    }
  }
}
