namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class ExpandedDockSiteHost
  {
  }
}
