/*
 * Wraps a long band node as a view model and exposes it, typed, through Row.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
  class BandRowViewModel : DataNodeViewModel
  {
    public LongBandData? Row => this.Data as LongBandData;

    public BandRowViewModel(LongBandData data) : base(data)
    {
    }
  }
}
