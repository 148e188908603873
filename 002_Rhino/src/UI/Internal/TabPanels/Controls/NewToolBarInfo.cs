/*
 * Carries the wizard's result: the created toolbar's controller and the source group file and
 * group ids of the chosen side-bar container, each Guid.Empty when no side-bar is given.
 */
using System;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal record NewToolBarInfo
  {
    private readonly Guid _empty = Guid.Empty;

    internal NewToolBarInfo(ToolBarController toolBar, TabPanelCollection? sidebar)
    {
      ToolBar = toolBar;
      SideBarFileId = sidebar?.SourceToolBarGroupFile ?? Guid.Empty;
      SideBarId = sidebar?.SourceToolBarGroup ?? Guid.Empty;

      // If a side-bar is given but either id is empty, SideBarCollectionId falls back to the
      // side-bar's DockBarId; otherwise it stays Guid.Empty.
      if(sidebar is not null && (SideBarFileId.IsEmpty() || SideBarId.IsEmpty()))
        _empty = sidebar.DockBarId;
    }

    internal ToolBarController ToolBar { get; }
    internal Guid SideBarFileId { get; }
    internal Guid SideBarId { get; }
    internal Guid SideBarCollectionId => _empty;
  }
}
