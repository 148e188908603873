/*
 * Wraps a floating dock site node as a view model; Container casts it back, or gives null.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
  class FloatingDataViewModel : DataNodeViewModel
  {
    public FloatingDockSite? Container => this.Data as FloatingDockSite;

    public FloatingDataViewModel(FloatingDockSite data) : base(data)
    {
    }
  }
}
