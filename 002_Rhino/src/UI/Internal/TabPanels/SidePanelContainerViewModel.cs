/*
 * Wraps an orientated dock site node as a side panel container view model; BandContainer casts it
 * back.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
  class SidePanelContainerViewModel : DataNodeViewModel
  {
    public IOrientatedDockSite? BandContainer => this.Data as IOrientatedDockSite;

    public SidePanelContainerViewModel(IOrientatedDockSite data) : base(data)
    {
    }
  }
}
