using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// The caption row above a floating dock bar's content: the bar's text, bound to the bar, which
  /// is dragged to move or dock the bar (see DockBarCaptionLabel). The state is the bar's in the
  /// window the caption is made for.
  /// </summary>
  internal class FloatingDockBarCaption : Panel
  {
    public FloatingDockBarCaption(TabPanelDockBar dockBar, TabPanelDockBarState state)
    {
      DataContext = dockBar;
      Content = new DockBarCaptionLabel(dockBar);
    }
  }
}
