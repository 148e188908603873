using System;
using Rhino.UI.Controls.NewContentControl;

namespace Rhino.UI.Controls.NewContentControlUI
{
  /// <summary>
  /// Native side of a new-content control: a user interface with a controller, and the view model
  /// that works through that controller's data sources.
  /// </summary>
  class NewContentCtrlImpl : IDisposable
  {
    private readonly UiWithController m_ui = new UiWithController();

    public NewContentCtrlImpl(INewContentCtrl ctrl)
    {
      ViewModel = new RdkNewContentCtrlViewModel(m_ui.CppPointer, Usage.kAny);
    }

    public IntPtr CppPointer => m_ui.CppPointer;

    public RdkNewContentCtrlViewModel ViewModel { get; }

    public void Dispose()
    {
      ViewModel.Dispose();
      m_ui.Dispose();
    }
  }
}
