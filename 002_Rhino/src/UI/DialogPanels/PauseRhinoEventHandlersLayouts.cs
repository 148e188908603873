namespace Rhino.UI.DialogPanels;

/// <summary>
/// Use this in a using statement to pause and restart Rhino event handling for a layouts panel view model
/// </summary>
class PauseRhinoEventHandlersLayouts : IDisposable
{
  readonly LayoutsPanelViewModel m_viewModel;

  /// <summary>
  /// A null view model is allowed; both constructor and Dispose then do nothing.
  /// </summary>
  public PauseRhinoEventHandlersLayouts(LayoutsPanelViewModel viewModel)
  {
    m_viewModel = viewModel;
    if (null != m_viewModel)
    {
      m_viewModel.ProcessRhinoEvents = false;
    }
  }

  /// <summary>
  /// Sets ProcessRhinoEvents back to true unconditionally, so nesting two of these re-enables
  /// events when the inner one ends.
  /// </summary>
  public void Dispose()
  {
    if (null != m_viewModel)
    {
      m_viewModel.ProcessRhinoEvents = true;
    }
  }
}
