using System;

namespace Rhino.UI.Controls.BreadCrumbUI
{
  /// <summary>
  /// Native side of a bread crumb control: a user interface with a controller, and the view model
  /// that works through that controller's data sources.
  /// </summary>
  class BreadCrumbImpl : IDisposable
  {
    private readonly UiWithController m_ui = new UiWithController();

    public BreadCrumbImpl(IBreadCrumb breadCrumb)
    {
    }

    public IntPtr CppPointer => m_ui.CppPointer;

    public RdkBreadCrumbViewModel ViewModel { get; set; }

    public void Dispose()
    {
      m_ui.Dispose();
    }
  }
}
