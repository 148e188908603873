/*
 * Wraps a toolbar container node as a view model; Container casts the stored node back, or gives
 * null.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
  class ContainerViewModel : DataNodeViewModel
  {
    public IToolbarContainer? Container => this.Data as IToolbarContainer;

    public ContainerViewModel(IToolbarContainer data) : base(data)
    {
    }
  }
}
