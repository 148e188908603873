/*
 * Wraps a panel node as a view model, built directly or from a panel reference; Panel casts it
 * back.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
  class PanelViewModel : DataNodeViewModel
  {
    public PanelItem? Panel => this.Data as PanelItem;

    public PanelViewModel(PanelItem data) : base(data)
    {
    }
    /// <summary>
    /// Wraps whatever node GetReference returns, so Panel is null if that node is not a PanelItem.
    /// </summary>
    public PanelViewModel(ReferencedPanel panel) : base(panel.GetReference())
    {
    }
  }
}
