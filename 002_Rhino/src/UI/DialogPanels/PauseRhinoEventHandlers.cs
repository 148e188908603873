using System;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// This class is used to *not* process Rhino events in a panel window while some long lived operation is taking place (say drag and drop).
  /// </summary>
  internal class PauseRhinoEventHandlers : IDisposable
  {
    /// <summary>
    /// The view model may be null; both the constructor and Dispose then do nothing, so the using
    /// block stays harmless.
    /// </summary>
    private readonly LayersPanelViewModel m_viewModel;

    public PauseRhinoEventHandlers(LayersPanelViewModel viewModel)
    {
      m_viewModel = viewModel;
      if (m_viewModel != null) {
        m_viewModel.ProcessRhinoEvents = false;
      }
    }

    /// <summary>
    /// Always sets the flag back to true rather than restoring an earlier value, so nested pauses
    /// resume events when the inner one ends.
    /// </summary>
    public void Dispose()
    {
      if (m_viewModel != null) {
        m_viewModel.ProcessRhinoEvents = true;
      }
    }
  }
}
