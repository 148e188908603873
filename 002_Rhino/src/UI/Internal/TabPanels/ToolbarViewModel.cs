/*
 * Wraps a toolbar node as a view model; Bar casts it back, or gives null.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
  class ToolbarViewModel : DataNodeViewModel
  {
    public NewToolBar? Bar => this.Data as NewToolBar;

    public ToolbarViewModel(NewToolBar data) : base(data)
    {
    }
  }
}
