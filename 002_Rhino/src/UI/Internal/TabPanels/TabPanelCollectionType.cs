/*
 * Collection bits where Anything is 6 and SideBar is 14, which includes both.
 */
using System;

namespace Rhino.UI.Internal.TabPanels
{
  [Flags]
  enum TabPanelCollectionType
  {
    Anything = TabPanel | ToolBar,
    TabPanel = 2,
    ToolBar = 4,
    SideBar = TabPanel | ToolBar | 8,
    DockBar = 16,
    Floating = 32,
  };
}
