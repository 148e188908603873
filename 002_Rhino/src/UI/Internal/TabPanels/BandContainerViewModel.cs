/*
 * Wraps an orientated dock site node as a view model; Container casts it back, or gives null.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
  class BandContainerViewModel : DataNodeViewModel
  {
    public IOrientatedDockSite? Container => this.Data as IOrientatedDockSite;

    public BandContainerViewModel(IOrientatedDockSite data) : base(data)
    {
    }
  }
}
