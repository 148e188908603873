/*
 * Notified with the new ControlBarDockLocation when a dock site changes.
 */
namespace Rhino.UI.Internal.TabPanels
{
  interface ITabPanelDockSiteChanged
  {
    void DockSiteChanged(ControlBarDockLocation location);
  }
}
