/*
 * A side command bar that shares its id with CommandSideDockBar and takes its side-bar content
 * from the dock site's side-bar state for this window.
 */
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  /// <summary>
  /// Side command bar implementation
  /// </summary>
  class CommandSideDockBarImpl : CommandGraphicalInterface
  {
    public override Guid DockBarId => CommandSideDockBar.DockBarId;

    public CommandSideDockBarImpl(uint windowRuntimeSerialNumber)
      : base(windowRuntimeSerialNumber)
    {
    }

    private Eto.Forms.Control? _sideBarContent;
    protected override Eto.Forms.Control CreateSideBarContent()
    {
      // A cached control is resized to the bar's current size on every request.
      if (_sideBarContent is object)
      {
        _sideBarContent.Size = Size;
        return _sideBarContent;
      }
      else
      {
        // A null anywhere in the chain returns null and caches nothing, so the next call tries
        // again.
        return _sideBarContent ??= TabPanelDockSites.FromRuntimeSerialNumber(WindowRuntimeSerialNumber)?.SideBarCollection?.StateFromWindowSerialNumber(WindowRuntimeSerialNumber)?.Control;
      }
    }
  }
}
