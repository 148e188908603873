using System;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Native side of a collapsible section: a user interface with a controller. The host sets the
  /// controller on CppPointer; ViewModel is the managed controller behind it.
  /// </summary>
  class CollapsibleSectionImpl : IDisposable
  {
    private readonly UiWithController m_ui = new UiWithController();
    private ICollapsibleSection m_client;

    public CollapsibleSectionImpl(ICollapsibleSection client)
    {
      m_client = client;
    }

    public IntPtr CppPointer => m_ui.CppPointer;

    public void ReplaceClient(ICollapsibleSection client)
    {
      m_client = client;
    }

    public event EventHandler<DataSource.EventArgs> DataChanged
    {
      add { m_ui.DataChanged += value; }
      remove { m_ui.DataChanged -= value; }
    }

    public event EventHandler ViewModelActivated;

    public IRdkViewModel ViewModel => GenericController.FromCppPointer(UnsafeNativeMethods.CRdkCmnUiWithController_Controller(m_ui.CppPointer)) as IRdkViewModel;

    public void Dispose()
    {
      m_ui.Dispose();
    }
  }
}
