/*
 * Five kinds of submenu popup, from tab containers to panel collections.
 */
namespace Rhino.UI.Internal.TabPanels.Controls
{
  enum SubMenuPopUpType
  {
    TabContainers,
    ToolBars,
    ToolBarButtons,
    Panels,
    PanelCollections,
  }
}
