using System;
using Rhino.UI.Controls.NewContentControl;

namespace Rhino.UI.Controls.NewContentControlUI
{
  /// <summary>
  /// The view model of a new-content control hosted by the render development kit: it works
  /// through the data sources of the control's native controller.
  /// </summary>
  class RdkNewContentCtrlViewModel : NewContentCtrlViewModel
  {
    public RdkNewContentCtrlViewModel(IntPtr controller, Usage usage) : base(controller, usage)
    {
    }
  }
}
