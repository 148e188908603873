using System;
using Rhino.UI.Controls.DataSource;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Managed side of a native user interface that works through a controller: the controller is
  /// set natively on CppPointer, and DataChanged occurs when that controller's data change.
  /// </summary>
  class UiWithController : IDisposable
  {
    private IntPtr m_cpp;

    public UiWithController()
    {
      m_cpp = UnsafeNativeMethods.CRdkCmnUiWithController_New(OnNativeDataChanged);
    }

    public IntPtr CppPointer => m_cpp;

    public event EventHandler<DataSource.EventArgs> DataChanged;

    private void OnNativeDataChanged(ProviderIds id, IntPtr pEventInfo)
    {
      DataChanged?.Invoke(this, new EventInfoArgs(id, pEventInfo));
    }

    public void Dispose()
    {
      if (m_cpp != IntPtr.Zero)
      {
        UnsafeNativeMethods.CRdkCmnUiWithController_Delete(m_cpp);
        m_cpp = IntPtr.Zero;
      }
    }
  }
}
